namespace Call911.General
{
    /// <summary>
    /// The logic that drives a map object, with the name of its current state.
    /// </summary>
    public interface IBehaviour
    {
        void StartLogic();

        void StopLogic();

        string getStateName();
    }
}
