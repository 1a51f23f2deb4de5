// Stand-in for the A* Pathfinding Project plug-in (graph-based path search): graphs of point
// nodes, nearest-node queries, and a real A* search over the nodes' connections.
using System;
using System.Collections.Generic;
using Pathfinding;
using Priority_Queue;
using UnityEngine;

/// <summary>The plug-in's central object: settings and the scanned graphs, plus the path search.</summary>
public class AstarPath
{
    public static AstarPath active = new AstarPath();

    public float maxNearestNodeDistanceSqr = 100f * 100f;
    public readonly List<NavGraph> graphs = new List<NavGraph>();

    /// <summary>
    /// The cheapest path on the graph between the nodes nearest to the two points (any distance
    /// away), as the positions of its nodes from start to end; empty when no path joins them.
    /// Edge weights are Connection.cost; the heuristic is the straight-line distance in the same
    /// integer units (Int3.Precision per world unit).
    /// </summary>
    public static List<Vector3> FindPath(NavGraph graph, Vector3 from, Vector3 to)
    {
        var path = new List<Vector3>();
        var constraint = new NNConstraint { constrainDistance = false };
        GraphNode start = graph.GetNearest(from, constraint, null).constrainedNode;
        GraphNode end = graph.GetNearest(to, constraint, null).constrainedNode;
        if (start == null || end == null)
        {
            return path;
        }
        Vector3 goal = (Vector3)end.position;
        var open = new SimplePriorityQueue<GraphNode, float>();
        var costSoFar = new Dictionary<GraphNode, float> { [start] = 0f };
        var cameFrom = new Dictionary<GraphNode, GraphNode>();
        var closed = new HashSet<GraphNode>();
        open.Enqueue(start, 0f);
        while (open.Count > 0)
        {
            GraphNode node = open.Dequeue();
            if (node == end)
            {
                for (GraphNode n = end; n != null; n = cameFrom.GetValueOrDefault(n))
                {
                    path.Add((Vector3)n.position);
                }
                path.Reverse();
                return path;
            }
            closed.Add(node);
            var point = node as PointNode;
            if (point == null || point.connections == null)
            {
                continue;
            }
            foreach (Connection c in point.connections)
            {
                if (c.node == null || !c.node.Walkable || closed.Contains(c.node))
                {
                    continue;
                }
                float cost = costSoFar[node] + c.cost;
                if (costSoFar.TryGetValue(c.node, out float known) && known <= cost)
                {
                    continue;
                }
                costSoFar[c.node] = cost;
                cameFrom[c.node] = node;
                float estimate = cost + Vector3.Distance((Vector3)c.node.position, goal) * Int3.Precision;
                if (!open.TryUpdatePriority(c.node, estimate))
                {
                    open.Enqueue(c.node, estimate);
                }
            }
        }
        return path;
    }
}

namespace Pathfinding.Serialization.JsonFx
{
    /// <summary>Marks a class whose fields are serialized only when opted in.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class JsonOptInAttribute : Attribute
    {
    }
}

namespace Pathfinding
{
    /// <summary>An integer position: Precision units per world unit.</summary>
    public readonly struct Int3
    {
        public const int Precision = 1000;

        public readonly int x;
        public readonly int y;
        public readonly int z;

        public Int3(int x, int y, int z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static explicit operator Vector3(Int3 p)
        {
            return new Vector3(p.x, p.y, p.z) / Precision;
        }
    }

    public class GraphNode
    {
        public Int3 position;
        public bool Walkable;

        public GraphNode(AstarPath astar)
        {
        }
    }

    /// <summary>A link to a node; cost is in Int3 units (Precision per world unit of travel).</summary>
    public struct Connection
    {
        public GraphNode node;
        public uint cost;
    }

    public class PointNode : GraphNode
    {
        public Connection[] connections;

        public PointNode(AstarPath astar) : base(astar)
        {
        }

        public void SetPosition(Int3 value)
        {
            position = value;
        }
    }

    public struct Progress
    {
        public readonly float progress;
        public readonly string description;

        public Progress(float progress, string description)
        {
            this.progress = progress;
            this.description = description;
        }
    }

    /// <summary>Which nodes a nearest-node query may return: walkable ones, and by default only
    /// those within AstarPath.maxNearestNodeDistanceSqr.</summary>
    public class NNConstraint
    {
        public bool constrainDistance = true;

        public virtual bool Suitable(GraphNode node)
        {
            return node.Walkable;
        }
    }

    /// <summary>The answer of a nearest-node query: the closest node, and the closest one meeting
    /// the constraint.</summary>
    public struct NNInfoInternal
    {
        public GraphNode node;
        public GraphNode constrainedNode;
        public Vector3 constClampedPosition;

        public NNInfoInternal(GraphNode node)
        {
            this.node = node;
            constrainedNode = null;
            constClampedPosition = Vector3.zero;
        }
    }

    public abstract class NavGraph
    {
        public AstarPath active = AstarPath.active;

        public abstract void GetNodes(Action<GraphNode> action);

        public abstract IEnumerable<Progress> ScanInternal();

        public virtual NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint, GraphNode hint)
        {
            return GetNearestForce(position, constraint);
        }

        public abstract NNInfoInternal GetNearestForce(Vector3 position, NNConstraint constraint);

        /// <summary>Builds the graph (runs ScanInternal to the end) and registers it with active.</summary>
        public void Scan()
        {
            foreach (Progress step in ScanInternal())
            {
            }
            if (!active.graphs.Contains(this))
            {
                active.graphs.Add(this);
            }
        }
    }
}
