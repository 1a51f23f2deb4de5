namespace Call911.General
{
    /// <summary>
    /// Descriptive data of a map object.
    /// </summary>
    public interface IInfo
    {
        string Name { get; }
    }
}
