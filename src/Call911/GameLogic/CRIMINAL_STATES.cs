namespace Call911.GameLogic
{
    /// <summary>
    /// The state of an EventCriminal: calm until a fight starts, then fighting; in chains once
    /// arrested and waiting for a vehicle to take them to prison.
    /// </summary>
    public enum CRIMINAL_STATES
    {
        STATE_CALM,
        STATE_FIGHTING,
        STATE_INCHAINS
    }
}
