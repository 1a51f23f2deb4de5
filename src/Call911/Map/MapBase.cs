namespace Call911.Map
{
    using UnityEngine;

    /// <summary>
    /// The city map object: the nodes that hold units, reports, drawn routes and other objects.
    /// </summary>
    public class MapBase : MonoBehaviour
    {
        public Transform PathsNode;
        public Transform OtherNode;
        public Transform PoliceNode;
        public Transform ReportNode;
    }
}
