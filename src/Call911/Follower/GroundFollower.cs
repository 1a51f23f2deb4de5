namespace Call911.Follower
{
    using System.Collections.Generic;
    using Call911.Managers;
    using Pathfinding;
    using UnityEngine;

    /// <summary>
    /// Drives on the roads of the loaded city: the A* route over the city's RoadGraph, then
    /// straight to the target (straight all the way when no road joins them).
    /// </summary>
    public class GroundFollower : BaseFollower
    {
        /// <summary>
        /// Marks the follower as a report's: it moves the report without drawing a route.
        /// </summary>
        public void setAttached()
        {
            attached = true;
        }

        protected override List<Vector3> findPath(Vector3 target)
        {
            ABPath route = ABPath.Construct(transform.position, target);
            route.nnConstraint.graphMask = 1 << (int)roads().graphIndex;
            AstarPath.StartPath(route);
            AstarPath.BlockUntilCalculated(route);
            List<Vector3> path = route.vectorPath;
            // A start or target lying on the road beyond its nearest node: that node is skipped
            // rather than driven to and back.
            if (path.Count > 1 && Vector2.Distance(transform.position, path[1]) < Vector2.Distance(path[0], path[1]))
            {
                path.RemoveAt(0);
            }
            if (path.Count > 1 && Vector2.Distance(target, path[path.Count - 2]) < Vector2.Distance(path[path.Count - 1], path[path.Count - 2]))
            {
                path.RemoveAt(path.Count - 1);
            }
            path.Add(target);
            return path;
        }

        /// <summary>
        /// The road graph of the current city: the one registered with AstarPath, or one scanned
        /// from the city's way nodes on first use.
        /// </summary>
        private static RoadGraph roads()
        {
            CityData city = GameManager.instance.cityData;
            foreach (NavGraph graph in AstarPath.active.graphs)
            {
                RoadGraph roadGraph = graph as RoadGraph;
                if (roadGraph != null && roadGraph.cityData == city)
                {
                    return roadGraph;
                }
            }
            RoadGraph scanned = new RoadGraph { cityData = city };
            scanned.Scan();
            return scanned;
        }
    }
}
