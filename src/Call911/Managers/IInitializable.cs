namespace Call911.Managers
{
    /// <summary>
    /// A component set up by its creator (GameManager, GUIGameManager) once the object exists.
    /// </summary>
    public interface IInitializable
    {
        void Initialize();
    }
}
