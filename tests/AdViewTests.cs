// Starts the app as App.Main does and checks each job of the ad view.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using SeldaLor.Advertising.UI;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Xunit;

public class AdViewTests : IDisposable
{
    /// <summary>
    /// The absolute file URI of ad.html beside the test binaries, so WebView.Navigate takes its
    /// file branch and reads the page from disk.
    /// </summary>
    private static readonly string Ad = new Uri(Path.Combine(AppContext.BaseDirectory, "ad.html")).AbsoluteUri;
    /// <summary>
    /// Each value raised through GoogleAdNotifier while this instance is subscribed, in the order
    /// raised.
    /// </summary>
    private readonly List<string> changes = new List<string>();

    /// <summary>
    /// xUnit makes a new instance per test, and the event is static, so subscribing here and
    /// unsubscribing in Dispose keeps one test's notifications out of another's list.
    /// </summary>
    public AdViewTests()
    {
        GoogleAdNotifier.GoogleADChanged += this.OnChanged;
    }

    private static Frame Frame => (Frame)Window.Current.Content;

    /// <summary>
    /// This reads the host grid's children, so the frame must still hold a page; after a GoBack
    /// that is not cancelled, Content is null and this throws.
    /// </summary>
    private static UIElementCollection Ads => ((Grid)((Page)Frame.Content).Content).Children;

    public void Dispose()
    {
        GoogleAdNotifier.GoogleADChanged -= this.OnChanged;
    }

    private void OnChanged(object sender, string value) => this.changes.Add(value);

    private static string Run(string address, string commands = "")
    {
        StringWriter output = new StringWriter();
        // Start runs the whole command script before returning, and the static Window.Current it
        // opens is what Frame and Ads read afterwards, so asserts see the state after the last
        // command.
        Application.Start(() => new App(), new[] { address }, new StringReader(commands), output);
        return output.ToString();
    }

    [Fact]
    public void LaunchShowsTheAdWithTheCloseButtonDisabled()
    {
        Run(Ad);
        Grid layout = (Grid)Frame.FindName("LayoutRoot");
        Assert.Equal(Visibility.Visible, Ads.Single().Visibility);
        Assert.Equal((600d, 400d), (layout.Width, layout.Height));
        Assert.False(((Button)Frame.FindName("closeButton")).IsEnabled);
    }

    [Fact]
    public void CloseButtonClosesTheAdOnlyAfterSixSeconds()
    {
        Run(Ad, "click closeButton");
        Button close = (Button)Frame.FindName("closeButton");
        WebView browser = (WebView)Frame.FindName("googleAdBrowser");
        Assert.Empty(this.changes);
        // The scripted click came while the button was disabled, and RaiseClick ignores a disabled
        // button, so no change was recorded until this wait.
        Thread.Sleep(6500);
        Assert.True(close.IsEnabled);
        close.RaiseClick();
        Assert.Empty(Ads);
        Assert.Equal("about:blank", browser.Source.AbsoluteUri);
        Assert.Equal(new[] { "" }, this.changes);
    }

    [Theory]
    [InlineData("notify other", 1)]
    [InlineData("notify CloseAdWindow", 0)]
    public void OnlyTheCloseNotifyClosesTheAd(string command, int left)
    {
        Run(Ad, command);
        Assert.Equal(left, Ads.Count);
    }

    [Fact]
    public void SystemBackClosesTheAdAndLeavesTheRequestUnhandled()
    {
        // Start writes back.Handled after raising BackRequested, so the output shows whether any
        // handler marked the request handled.
        Assert.Contains("back handled: False", Run(Ad, "back"));
        Assert.Empty(Ads);
    }

    [Fact]
    public void FrameGoBackFromHostPageIsCancelledAndClosesTheAd()
    {
        // GoBack raises Navigating, and only a cancelling handler keeps Content and
        // CurrentSourcePageType, which this assert checks.
        Run(Ad, "goback");
        Assert.Equal(typeof(HostPage), Frame.CurrentSourcePageType);
        Assert.Empty(Ads);
    }

    [Fact]
    public void AnAddressThatCannotLoadLeavesTheViewCollapsed()
    {
        Run("missing.html");
        Assert.Equal(Visibility.Collapsed, Ads.Single().Visibility);
    }

    [Fact]
    public void BackRequestAlreadyHandledLeavesTheAdOpen()
    {
        Run(Ad);
        // This is raised outside Start's command loop with Handled already true.
        SystemNavigationManager.GetForCurrentView().RaiseBackRequested(new BackRequestedEventArgs { Handled = true });
        Assert.Single(Ads);
    }

    [Fact]
    public void ClosedAdNoLongerAnswersNotifyOrBack()
    {
        // Repeated close notifies and the later back commands must add no second change, and with
        // nothing cancelling it the final goback empties the frame.
        Run(Ad, "notify CloseAdWindow\nnotify CloseAdWindow\nback\ngoback");
        Assert.Equal(new[] { "" }, this.changes);
        Assert.Null(Frame.CurrentSourcePageType);
    }
}
