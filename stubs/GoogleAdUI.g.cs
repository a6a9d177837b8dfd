// Stands in for the XAML compiler's output for GoogleAdUI.xaml: its named fields and InitializeComponent.
using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Advertising.UI
{
    internal sealed partial class GoogleAdView
    {
        private Grid LayoutRoot;
        private WebView googleAdBrowser;
        private Button closeButton;

        private void InitializeComponent()
        {
            Application.LoadComponent(this, new Uri("ms-appx:///GoogleAdUI.xaml"));
            this.LayoutRoot = (Grid)this.FindName("LayoutRoot");
            this.googleAdBrowser = (WebView)this.FindName("googleAdBrowser");
            this.closeButton = (Button)this.FindName("closeButton");
            this.closeButton.Click += this.close_Click;
        }
    }
}
