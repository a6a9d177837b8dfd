// Stands in for the UWP runtime, which does not run here: only the members the project calls, and
// Application.Start, which takes commands from a text input in place of a user.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Windows.Graphics.Display
{
    public enum DisplayOrientations { None }
}

namespace Windows.UI.Core
{
    public class BackRequestedEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class SystemNavigationManager
    {
        public event EventHandler<BackRequestedEventArgs> BackRequested;

        public static SystemNavigationManager GetForCurrentView() => Windows.UI.Xaml.Window.Current.Navigation;

        public void RaiseBackRequested(BackRequestedEventArgs args) => this.BackRequested?.Invoke(this, args);
    }
}

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class LaunchActivatedEventArgs
    {
        public string Arguments { get; set; }
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        internal Dictionary<string, int> Attached { get; } = new Dictionary<string, int>();
        internal virtual IEnumerable<UIElement> Inner => new UIElement[0];

        internal IEnumerable<UIElement> Tree() => this.Inner.Where(e => e != null).SelectMany(e => e.Tree()).Prepend(this);
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public event EventHandler<RoutedEventArgs> Loaded;
        public event EventHandler<RoutedEventArgs> Unloaded;

        public object FindName(string name) => this.Tree().OfType<FrameworkElement>().FirstOrDefault(e => e.Name == name);

        internal void RaiseLoaded(bool loaded) => (loaded ? this.Loaded : this.Unloaded)?.Invoke(this, new RoutedEventArgs());
    }

    public class Window
    {
        public static Window Current { get; private set; }
        public object Content { get; set; }
        internal SystemNavigationManager Navigation { get; } = new SystemNavigationManager();

        /// <summary>
        /// The body is empty here, while UWP's Window.Activate brings the window to the foreground.
        /// </summary>
        public void Activate()
        {
        }

        internal static void Open() => Current = new Window();
    }

    public class Application
    {
        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        public static void Start(Func<Application> callback, string[] args, TextReader commands, TextWriter output)
        {
            Window.Open();
            callback().OnLaunched(new LaunchActivatedEventArgs { Arguments = string.Join(" ", args) });
            for (string line = ""; line != null; line = commands.ReadLine())
            {
                string[] words = (line + " ").Split(' ', 2);
                Frame frame = (Frame)Window.Current.Content;
                IEnumerable<UIElement> elements = frame.Tree();
                BackRequestedEventArgs back = new BackRequestedEventArgs();
                switch (words[0])
                {
                    case "click":
                        (frame.FindName(words[1].Trim()) as Button)?.RaiseClick();
                        break;
                    case "back":
                        SystemNavigationManager.GetForCurrentView().RaiseBackRequested(back);
                        output.WriteLine("back handled: " + back.Handled);
                        break;
                    case "goback":
                        frame.GoBack();
                        break;
                    case "notify":
                        elements.OfType<WebView>().FirstOrDefault()?.Notify(words[1].Trim());
                        break;
                }
                foreach (FrameworkElement e in elements)
                {
                    output.WriteLine("{0} {1} {2} enabled={3} {4}x{5} {6} {7}", e.GetType().Name, e.Name, e.Visibility,
                        (e as Control)?.IsEnabled, e.Width, e.Height, (e as WebView)?.Source, (e as WebView)?.Length);
                }
            }
        }

        public static void LoadComponent(object component, Uri resourceLocator)
        {
            string path = Path.Combine(AppContext.BaseDirectory, resourceLocator.AbsolutePath.TrimStart('/'));
            ((UserControl)component).Content = Build(XElement.Load(path).Elements().Single());
        }

        private static UIElement Build(XElement node)
        {
            Type type = typeof(Grid).Assembly.GetType("Windows.UI.Xaml.Controls." + node.Name.LocalName);
            UIElement element = (UIElement)Activator.CreateInstance(type);
            foreach (XAttribute attribute in node.Attributes())
            {
                var property = type.GetProperty(attribute.Name.LocalName);
                property?.SetValue(element, Convert.ChangeType(attribute.Value, property.PropertyType));
            }
            foreach (XElement child in node.Elements())
            {
                ((Panel)element).Children.Add(Build(child));
            }
            return element;
        }
    }
}

namespace Windows.UI.Xaml.Controls
{
    public class Control : FrameworkElement
    {
        public bool IsEnabled { get; set; } = true;
    }

    public class ContentControl : Control
    {
        public object Content { get; set; }
        internal override IEnumerable<UIElement> Inner => new[] { this.Content as UIElement };
    }

    public class UserControl : Control
    {
        public UIElement Content { get; set; }
        internal override IEnumerable<UIElement> Inner => new[] { this.Content };
    }

    public class Page : UserControl
    {
        protected virtual void OnNavigatedTo(NavigationEventArgs e)
        {
        }

        internal void NavigatedTo(NavigationEventArgs e) => this.OnNavigatedTo(e);
    }

    public class Frame : ContentControl
    {
        public Type CurrentSourcePageType { get; private set; }
        public event EventHandler<NavigatingCancelEventArgs> Navigating;

        /// <summary>
        /// Creates the page and calls OnNavigatedTo at once, without raising Navigating or keeping
        /// a back stack as UWP's Frame does.
        /// </summary>
        public bool Navigate(Type sourcePageType, object parameter)
        {
            Page page = (Page)Activator.CreateInstance(sourcePageType);
            this.Content = page;
            this.CurrentSourcePageType = sourcePageType;
            page.NavigatedTo(new NavigationEventArgs { Parameter = parameter });
            return true;
        }

        public void GoBack()
        {
            NavigatingCancelEventArgs args = new NavigatingCancelEventArgs { NavigationMode = NavigationMode.Back };
            this.Navigating?.Invoke(this, args);
            if (!args.Cancel)
            {
                // Empties the frame instead of returning to a previous page as UWP's GoBack does,
                // since this stub keeps no back stack.
                this.Content = this.CurrentSourcePageType = null;
            }
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        /// <summary>
        /// Loaded and Unloaded are raised right at insertion and removal here, where UWP raises
        /// them later, once the element joins or leaves the live visual tree.
        /// </summary>
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            (item as FrameworkElement)?.RaiseLoaded(true);
        }

        protected override void RemoveItem(int index)
        {
            FrameworkElement item = this[index] as FrameworkElement;
            base.RemoveItem(index);
            item?.RaiseLoaded(false);
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
        internal override IEnumerable<UIElement> Inner => this.Children;
    }

    public class Grid : Panel
    {
        public static void SetRowSpan(UIElement element, int value) => element.Attached["Grid.RowSpan"] = value;

        public static void SetColumnSpan(UIElement element, int value) => element.Attached["Grid.ColumnSpan"] = value;
    }

    public static class Canvas
    {
        public static void SetZIndex(UIElement element, int value) => element.Attached["Canvas.ZIndex"] = value;
    }

    public class Button : Control
    {
        public event EventHandler<RoutedEventArgs> Click;

        public void RaiseClick()
        {
            if (this.IsEnabled)
            {
                this.Click?.Invoke(this, new RoutedEventArgs());
            }
        }
    }

    public class NotifyEventArgs : EventArgs
    {
        public string Value { get; set; }
    }

    public class WebViewNavigationCompletedEventArgs : EventArgs
    {
    }

    public class WebView : FrameworkElement
    {
        public Uri Source { get; private set; }
        public int Length { get; private set; }
        public event Action<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<NotifyEventArgs> ScriptNotify;

        public void Navigate(Uri source)
        {
            // The page is loaded synchronously, NavigationCompleted is raised before Navigate
            // returns, and a page that cannot load throws; UWP's WebView navigates asynchronously
            // and reports failure through IsSuccess in the event arguments.
            byte[] page = source.Scheme switch
            {
                "file" => File.ReadAllBytes(source.LocalPath),
                "http" or "https" => new HttpClient().GetByteArrayAsync(source).Result,
                _ when source.AbsoluteUri == "about:blank" => new byte[0],
                _ => throw new ArgumentException("Cannot load " + source),
            };
            this.Source = source;
            this.Length = page.Length;
            this.NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs());
        }

        // Stands in for the page's window.external.notify(value).
        public void Notify(string value) => this.ScriptNotify?.Invoke(this, new NotifyEventArgs { Value = value });
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { Back }

    public class NavigationEventArgs : EventArgs
    {
        public object Parameter { get; set; }
    }

    public class NavigatingCancelEventArgs : EventArgs
    {
        public NavigationMode NavigationMode { get; set; }
        public bool Cancel { get; set; }
    }
}
