namespace Call911.GameLogic
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A person's picture tag; personType is the small image of the person's kind.
    /// </summary>
    public class DragableTagPoliceman : MonoBehaviour
    {
        public Image personType;
    }
}
