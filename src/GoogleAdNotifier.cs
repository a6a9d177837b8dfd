using System;

namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// Tells the app when the shown ad changes; an empty value means the ad was closed.
    /// </summary>
    public static class GoogleAdNotifier
    {
        public static event EventHandler<string> GoogleADChanged;

        public static void GoogleADChangedEvent(string value)
        {
            GoogleADChanged?.Invoke(null, value);
        }
    }
}
