namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// What a host tells an ad view before Show: where to place it and whether back closes it.
    /// </summary>
    public interface INavigationCommand
    {
        /// <summary>
        /// Container the ad view is added to; null means the app's root panel.
        /// </summary>
        object ParentContainer { get; }

        bool CanHandleBackRequest { get; }
    }
}
