using System;
using SeldaLor.Advertising.UI;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

/// <summary>
/// The app's page: an empty grid that the ad view covers, with back navigation closing the ad.
/// </summary>
public sealed class HostPage : Page, INavigationCommand
{
    public HostPage()
    {
        this.Content = new Grid();
    }

    public object ParentContainer => null;

    public bool CanHandleBackRequest => true;

    /// <summary>
    /// Shows the ad at the address given as the navigation parameter.
    /// </summary>
    protected override void OnNavigatedTo(NavigationEventArgs e)
    {
        GoogleAdView view = new GoogleAdView();
        view.LoadCommand(this, true);
        view.Show(new Uri((string)e.Parameter, UriKind.RelativeOrAbsolute));
    }
}
