using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first panel reached from the window's content through frame, page and user control
        /// content; null when there is none.
        /// </summary>
        public static Panel GetRoot()
        {
            object node = Window.Current?.Content;
            while (!(node is Panel))
            {
                if (node is ContentControl content)
                {
                    node = content.Content;
                }
                else if (node is UserControl control)
                {
                    node = control.Content;
                }
                else
                {
                    return null;
                }
            }
            return (Panel)node;
        }

        /// <summary>
        /// Adds the child to, or with remove takes it from, a panel container; false for any other
        /// container.
        /// </summary>
        public static bool AddOrRemoveChild(object container, UIElement child, bool remove)
        {
            Panel panel = container as Panel;
            if (panel == null)
            {
                return false;
            }
            if (remove)
            {
                panel.Children.Remove(child);
            }
            else
            {
                panel.Children.Add(child);
            }
            return true;
        }
    }
}
