/*
 * Shows a web ad in a control that places itself over the app's root content and enables its close
 * button six seconds after construction. An optional LoadCommand call picks the host container and
 * whether back navigation closes the ad. Show then sizes the control, adds it to the container
 * hidden and starts navigation, and a completed navigation makes it visible. The close button, a
 * "CloseAdWindow" script notify, or a handled back navigation all lead to Close, which detaches it
 * and notifies GoogleAdNotifier.
 */
using SeldaLor.Advertising.UI;
using SeldaLor.Utilities;
using System;
using System.Threading.Tasks;
using Windows.Graphics.Display;
using Windows.UI.Core;
using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace SeldaLor.Advertising.UI
{
    internal sealed partial class GoogleAdView : UserControl, IGoogleAdUIClass
    {
        /// <summary>
        /// Set only by LoadCommand; while false, OnNavigating and OnBackRequested return at once
        /// and back navigation leaves the ad open.
        /// </summary>
        private bool _HandleBackRequest;
        /// <summary>
        /// Container the control is added to; null means Show looks up the visual root itself.
        /// </summary>
        private Object _PopupContainer;
        internal int Window_Width;
        internal int Window_Height;
        private DisplayOrientations _LastDisplayOrientations;

        internal event EventHandler<System.ComponentModel.CancelEventArgs> Closed;

        public GoogleAdView()
        {
            // Default size that Show applies unless a caller changes these fields first.
            Window_Width = 600;
            Window_Height = 400;
            this.InitializeComponent();
            this.Loaded += OnLoaded;
            this.Unloaded += OnUnloaded;
            this.googleAdBrowser.NavigationCompleted += OnNavigationCompleted;
            this.googleAdBrowser.ScriptNotify += OnScriptNotify;
            // Not awaited: the constructor returns at once and the button is enabled about six
            // seconds later.
            EnableCloseButtonLater();
        }
        private async void EnableCloseButtonLater()
        {
            await Task.Delay(6000);
            this.closeButton.IsEnabled = true;
        }
        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            // Back handlers stay attached only while the control is in the visual tree; Close also
            // detaches them.
            RegisterNavigationEvent();
        }
        private void OnUnloaded(object sender, RoutedEventArgs e)
        {
            UnregisterNavigationEvent();
        }
        private void RegisterNavigationEvent()
        {
            if (Windows.UI.Xaml.Window.Current != null)
            {
                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null)
                {
                    rootFrame.Navigating += OnNavigating;
                }
            }
            SystemNavigationManager systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested += OnBackRequested;
        }
        private void UnregisterNavigationEvent()
        {
            if (Windows.UI.Xaml.Window.Current != null)
            {
                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null)
                {
                    rootFrame.Navigating -= OnNavigating;
                }
            }
            SystemNavigationManager systemNavigationManager = SystemNavigationManager.GetForCurrentView();
            systemNavigationManager.BackRequested -= OnBackRequested;
        }
        internal bool Show(Uri uri)
        {
            // The size is applied only when both values are positive; otherwise the layout root
            // keeps its own size.
            if (Window_Width > 0 && Window_Height > 0)
            {
                LayoutRoot.Width = Window_Width;
                this.LayoutRoot.Height = Window_Height;
            }
            if (_PopupContainer == null)
            {
                _PopupContainer = VisualTreeExtensions.GetRoot();
            }
            if (_PopupContainer != null)
            {
                // A large row/column span and z-index let the control cover sibling content in a
                // Grid parent and sit above it.
                Grid.SetRowSpan(this, 32766);
                Grid.SetColumnSpan(this, 32766);
                Canvas.SetZIndex(this, 32766);
                // The false flag is used here to add and true in Close to remove; on failure the
                // container is cleared so the next Show looks it up again.
                if (VisualTreeExtensions.AddOrRemoveChild(_PopupContainer, this, false))
                {
                    // Stays hidden until OnNavigationCompleted, so a blank page is not shown while
                    // the ad loads.
                    this.Visibility = Visibility.Collapsed;
                    this.Navigate(uri);
                    return true;
                }
                _PopupContainer = null;
                return false;
            }
            return false;
        }

        /// <summary>
        /// Call before Show to pick a container; without withContainer the current one is kept.
        /// </summary>
        internal void LoadCommand(INavigationCommand command, bool withContainer)
        {
            if (withContainer)
            {
                if (command.ParentContainer == null)
                {
                    _PopupContainer = VisualTreeExtensions.GetRoot();
                }
                else
                {
                    _PopupContainer = command.ParentContainer;
                }
            }
            _HandleBackRequest = command.CanHandleBackRequest;
        }
        internal void Close()
        {
            UnregisterNavigationEvent();
            if (_PopupContainer != null)
            {
                VisualTreeExtensions.AddOrRemoveChild(_PopupContainer, this, true);
                _PopupContainer = null;
            }
            this.googleAdBrowser.NavigationCompleted -= OnNavigationCompleted;
            this.googleAdBrowser.ScriptNotify -= OnScriptNotify;
            // Blanking the page after detaching the handlers stops the old ad without making the
            // control visible again.
            this.googleAdBrowser.Navigate(new Uri("about:blank"));
            GoogleAdNotifier.GoogleADChangedEvent("");
        }

        internal void Navigate(Uri uri)
        {
            try
            {
                // Navigation errors are swallowed, so a bad URI leaves the control collapsed.
                this.googleAdBrowser.Navigate(uri);
            }
            catch { }
        }


        void OnNavigationCompleted(WebView sender, WebViewNavigationCompletedEventArgs args)
        {
            this.Visibility = Visibility.Visible;
        }

        private void OnScriptNotify(object sender, NotifyEventArgs e)
        {
            string value = e.Value;
            // Only this exact string from the page's script closes the ad; other messages are
            // ignored.
            if (value != null && value.Equals("CloseAdWindow"))
            {
                Close();
            }
        }
        private void OnNavigating(object sender, NavigatingCancelEventArgs e)
        {
            if (!_HandleBackRequest)
            {
                return;
            }
            if (e.NavigationMode == NavigationMode.Back)
            {
                // Cancel starts true, so the back navigation is blocked when no root Frame exists.
                System.ComponentModel.CancelEventArgs args = new System.ComponentModel.CancelEventArgs(true);
                Frame rootFrame = Windows.UI.Xaml.Window.Current.Content as Frame;
                if (rootFrame != null)
                {

                    // If the page type's full name equals HostPage's, the navigation
                    // is cancelled; any other page lets it proceed. Close runs in both cases.
                    if (rootFrame.CurrentSourcePageType.FullName == typeof(HostPage).FullName)
                    {
                        args = new System.ComponentModel.CancelEventArgs(true);
                    }
                    else
                    {
                        args = new System.ComponentModel.CancelEventArgs();
                    }
                }
                Close();
                e.Cancel = args.Cancel;
            }
        }
        void OnBackRequested(object sender, BackRequestedEventArgs args)
        {
            if (!_HandleBackRequest)
            {
                return;
            }
            if (!args.Handled)
            {
                // Handled is set false, so the back request stays unhandled for other listeners
                // after the ad closes.
                Close();
                args.Handled = false;
            }
        }

        private void close_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }
    }
}
