namespace Call911.GameLogic
{
    /// <summary>
    /// How a career city is played: one city across chapters, the story campaign (ends on the
    /// number of duties) or the daily routine (ends on reputation).
    /// </summary>
    public enum CareerModes
    {
        SINGLECITY,
        CAMPAIGN,
        DAILYROUTINE
    }
}
