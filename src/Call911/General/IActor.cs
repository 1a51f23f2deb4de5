namespace Call911.General
{
    /// <summary>
    /// Anything on the map that can act or be acted on (a unit, a report).
    /// </summary>
    public interface IActor
    {
    }
}
