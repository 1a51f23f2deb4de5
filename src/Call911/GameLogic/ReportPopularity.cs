namespace Call911.GameLogic
{
    /// <summary>
    /// A level's weight for one report type; ReportsGenerator.setPopularities applies it.
    /// </summary>
    public class ReportPopularity
    {
        public string id;
        public int pop;
    }
}
