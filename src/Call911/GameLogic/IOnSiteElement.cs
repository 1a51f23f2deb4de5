namespace Call911.GameLogic
{
    /// <summary>
    /// Marks what is shown in a report's on-site window.
    /// </summary>
    public interface IOnSiteElement
    {
    }
}
