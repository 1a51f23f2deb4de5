namespace Call911.GameLogic
{
    using System.Collections.Generic;

    /// <summary>
    /// A named street of the city map: its road nodes in order.
    /// </summary>
    public class Way
    {
        public string name;
        public List<WayNode> nodes = new List<WayNode>();
    }
}
