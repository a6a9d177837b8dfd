using System;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// The app: opens HostPage with the ad address given on the command line.
    /// </summary>
    public sealed class App : Application
    {
        public static void Main(string[] args)
        {
            Application.Start(() => new App(), args, Console.In, Console.Out);
        }

        protected override void OnLaunched(LaunchActivatedEventArgs e)
        {
            Frame rootFrame = new Frame();
            Window.Current.Content = rootFrame;
            rootFrame.Navigate(typeof(HostPage), e.Arguments);
            Window.Current.Activate();
        }
    }
}
