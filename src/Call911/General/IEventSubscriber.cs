namespace Call911.General
{
    using Call911.Managers;

    /// <summary>
    /// A component that listens to the game events; GameManager subscribes it when the object is
    /// created.
    /// </summary>
    public interface IEventSubscriber
    {
        void SubscribeToEvents(GameEvents events);
    }
}
