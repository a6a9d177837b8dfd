using Windows.UI.Xaml;
using Windows.UI.Xaml.Controls;

namespace SeldaLor.Utilities
{
    public static class VisualTreeExtensions
    {
        /// <summary>
        /// The first panel inside the window's frame, page and user control content, else null.
        /// </summary>
        public static Panel GetRoot()
        {
            object node = Window.Current?.Content;
            while (node is ContentControl || node is UserControl)
            {
                node = (node as ContentControl)?.Content ?? (node as UserControl)?.Content;
            }
            return node as Panel;
        }

        /// <summary>
        /// Adds the child to a panel container, or removes it; false for any other container.
        /// </summary>
        public static bool AddOrRemoveChild(object container, UIElement child, bool remove)
        {
            if (!(container is Panel panel))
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
