namespace Call911.GameLogic
{
    /// <summary>
    /// File names (without .xml) of the two saves a single-city run keeps in OneCity/&lt;cityId&gt;/.
    /// </summary>
    public class OneCitySaves
    {
        public const string lastduty = "lastduty";
        public const string checkpoint = "checkpoint";
    }
}
