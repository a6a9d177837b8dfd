namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// Where a host places an ad view (null: the app's root panel) and whether back closes it.
    /// </summary>
    public interface INavigationCommand
    {
        object ParentContainer { get; }
        bool CanHandleBackRequest { get; }
    }
}
