// Stands in for the UWP runtime, which does not run here: only the members the project calls, plus
// Application.Start, which reads commands from a text input in place of a user's touches.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Xml.Linq;
using Windows.ApplicationModel.Activation;
using Windows.UI.Core;
using Windows.UI.Xaml.Controls;
using Windows.UI.Xaml.Navigation;

namespace Windows.ApplicationModel.Activation
{
    public class LaunchActivatedEventArgs
    {
        public string Arguments { get; set; }
    }
}

namespace Windows.Graphics.Display
{
    public enum DisplayOrientations { None, Landscape, Portrait }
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

        public static SystemNavigationManager GetForCurrentView()
        {
            return Windows.UI.Xaml.Window.Current.NavigationManager;
        }

        /// <summary>
        /// Stands in for the system back button.
        /// </summary>
        public void RaiseBackRequested(BackRequestedEventArgs args)
        {
            this.BackRequested?.Invoke(this, args);
        }
    }
}

namespace Windows.UI.Xaml
{
    public enum Visibility { Visible, Collapsed }

    public class RoutedEventArgs : EventArgs
    {
    }

    public class UIElement
    {
        public Visibility Visibility { get; set; }
        internal Dictionary<string, int> Attached { get; } = new Dictionary<string, int>();

        /// <summary>
        /// The elements directly inside this one.
        /// </summary>
        internal virtual IEnumerable<UIElement> Inner => Enumerable.Empty<UIElement>();

        internal IEnumerable<UIElement> Tree()
        {
            return this.Inner.Where(child => child != null).SelectMany(child => child.Tree()).Prepend(this);
        }
    }

    public class FrameworkElement : UIElement
    {
        public string Name { get; set; }
        public double Width { get; set; } = double.NaN;
        public double Height { get; set; } = double.NaN;
        public event EventHandler<RoutedEventArgs> Loaded;
        public event EventHandler<RoutedEventArgs> Unloaded;

        public object FindName(string name)
        {
            return this.Tree().OfType<FrameworkElement>().FirstOrDefault(element => element.Name == name);
        }

        internal void RaiseLoaded(bool loaded)
        {
            (loaded ? this.Loaded : this.Unloaded)?.Invoke(this, new RoutedEventArgs());
        }
    }

    public class Window
    {
        public static Window Current { get; internal set; }
        public object Content { get; set; }
        internal SystemNavigationManager NavigationManager { get; } = new SystemNavigationManager();

        public void Activate()
        {
        }
    }

    public class Application
    {
        protected virtual void OnLaunched(LaunchActivatedEventArgs args)
        {
        }

        /// <summary>
        /// Creates the window and the app, launches it with the arguments, then runs each command
        /// line of the input and prints the window's elements at start and after each command.
        /// </summary>
        public static void Start(Func<Application> callback, string[] args, TextReader commands, TextWriter output)
        {
            Window.Current = new Window();
            callback().OnLaunched(new LaunchActivatedEventArgs { Arguments = string.Join(" ", args) });
            for (string line = ""; line != null; line = commands.ReadLine())
            {
                string[] words = line.Split(' ', 2);
                UIElement root = Window.Current.Content as UIElement;
                IEnumerable<UIElement> elements = root?.Tree() ?? Enumerable.Empty<UIElement>();
                string text = words.Length > 1 ? words[1] : "";
                switch (words[0])
                {
                    case "click":
                        elements.OfType<Button>().FirstOrDefault(button => button.Name == text)?.RaiseClick();
                        break;
                    case "back":
                        BackRequestedEventArgs back = new BackRequestedEventArgs();
                        SystemNavigationManager.GetForCurrentView().RaiseBackRequested(back);
                        output.WriteLine("back handled: " + back.Handled);
                        break;
                    case "goback":
                        (root as Frame)?.GoBack();
                        break;
                    case "notify":
                        elements.OfType<WebView>().FirstOrDefault()?.Notify(text);
                        break;
                }
                foreach (UIElement element in elements)
                {
                    FrameworkElement named = element as FrameworkElement;
                    WebView web = element as WebView;
                    output.WriteLine("{0} {1} {2} {3} {4}x{5} {6} {7}", element.GetType().Name, named?.Name,
                        element.Visibility, (element as Control)?.IsEnabled == false ? "disabled" : "enabled",
                        named?.Width, named?.Height, web?.Source, web?.Length);
                }
                output.WriteLine();
            }
        }

        /// <summary>
        /// Builds the elements of the XAML file that the address names inside the component.
        /// </summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            XElement root = XElement.Load(Path.Combine(AppContext.BaseDirectory, resourceLocator.AbsolutePath.TrimStart('/')));
            ((UserControl)component).Content = Build(root.Elements().Single());
        }

        private static UIElement Build(XElement node)
        {
            Type type = typeof(Button).Assembly.GetType("Windows.UI.Xaml.Controls." + node.Name.LocalName);
            FrameworkElement element = (FrameworkElement)Activator.CreateInstance(type);
            foreach (XAttribute attribute in node.Attributes().Where(attribute => !attribute.IsNamespaceDeclaration))
            {
                var property = type.GetProperty(attribute.Name.LocalName);
                if (property != null && property.CanWrite)
                {
                    property.SetValue(element, Convert.ChangeType(attribute.Value, property.PropertyType));
                }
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

        internal void NavigatedTo(NavigationEventArgs e)
        {
            this.OnNavigatedTo(e);
        }
    }

    public class Frame : ContentControl
    {
        public Type CurrentSourcePageType { get; private set; }
        public event EventHandler<NavigatingCancelEventArgs> Navigating;

        public bool Navigate(Type sourcePageType, object parameter)
        {
            Page page = (Page)Activator.CreateInstance(sourcePageType);
            this.Content = page;
            this.CurrentSourcePageType = sourcePageType;
            page.NavigatedTo(new NavigationEventArgs { Parameter = parameter });
            return true;
        }

        /// <summary>
        /// Asks the Navigating listeners first; unless one cancels, the frame leaves its page.
        /// </summary>
        public void GoBack()
        {
            NavigatingCancelEventArgs args = new NavigatingCancelEventArgs { NavigationMode = NavigationMode.Back };
            this.Navigating?.Invoke(this, args);
            if (!args.Cancel)
            {
                this.Content = null;
                this.CurrentSourcePageType = null;
            }
        }
    }

    public class UIElementCollection : Collection<UIElement>
    {
        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            (item as FrameworkElement)?.RaiseLoaded(true);
        }

        protected override void RemoveItem(int index)
        {
            UIElement item = this[index];
            base.RemoveItem(index);
            (item as FrameworkElement)?.RaiseLoaded(false);
        }
    }

    public class Panel : FrameworkElement
    {
        public UIElementCollection Children { get; } = new UIElementCollection();
        internal override IEnumerable<UIElement> Inner => this.Children;
    }

    public class Grid : Panel
    {
        public static void SetRowSpan(FrameworkElement element, int value)
        {
            element.Attached["Grid.RowSpan"] = value;
        }

        public static void SetColumnSpan(FrameworkElement element, int value)
        {
            element.Attached["Grid.ColumnSpan"] = value;
        }
    }

    public static class Canvas
    {
        public static void SetZIndex(UIElement element, int value)
        {
            element.Attached["Canvas.ZIndex"] = value;
        }
    }

    public class Button : Control
    {
        public event EventHandler<RoutedEventArgs> Click;

        /// <summary>
        /// Stands in for a user's click, which a disabled button ignores.
        /// </summary>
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
        private static readonly HttpClient Http = new HttpClient();
        public Uri Source { get; private set; }
        public int Length { get; private set; }
        public event Action<WebView, WebViewNavigationCompletedEventArgs> NavigationCompleted;
        public event EventHandler<NotifyEventArgs> ScriptNotify;

        /// <summary>
        /// Loads the page; an address it cannot load throws.
        /// </summary>
        public void Navigate(Uri source)
        {
            byte[] page = source.Scheme switch
            {
                "file" => File.ReadAllBytes(source.LocalPath),
                "http" or "https" => Http.GetByteArrayAsync(source).Result,
                _ when source.AbsoluteUri == "about:blank" => new byte[0],
                _ => throw new ArgumentException("Cannot load " + source),
            };
            this.Source = source;
            this.Length = page.Length;
            this.NavigationCompleted?.Invoke(this, new WebViewNavigationCompletedEventArgs());
        }

        /// <summary>
        /// Stands in for the page's window.external.notify(value).
        /// </summary>
        public void Notify(string value)
        {
            this.ScriptNotify?.Invoke(this, new NotifyEventArgs { Value = value });
        }
    }
}

namespace Windows.UI.Xaml.Navigation
{
    public enum NavigationMode { New, Back }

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
