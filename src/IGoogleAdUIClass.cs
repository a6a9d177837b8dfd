namespace SeldaLor.Advertising.UI
{
    /// <summary>
    /// Marks a control that shows an ad.
    /// </summary>
    public interface IGoogleAdUIClass
    {
    }
}
