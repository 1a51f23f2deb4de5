// Stand-in for the A* Pathfinding Project plug-in (graph-based path search): graphs of point
// nodes, nearest-node queries, and paths (ABPath) found by a real A* search over the nodes'
// connections.
using System;
using System.Collections.Generic;
using Pathfinding;
using Priority_Queue;
using UnityEngine;

/// <summary>The plug-in's central object: settings, the scanned graphs and the path search. There is
/// no pathfinding thread: a path asked for waits in a queue until its caller blocks on it.</summary>
public class AstarPath
{
    public static AstarPath active = new AstarPath();

    public float maxNearestNodeDistanceSqr = 100f * 100f;
    public readonly List<NavGraph> graphs = new List<NavGraph>();

    private static readonly Queue<ABPath> queued = new Queue<ABPath>();

    public static void StartPath(ABPath path)
    {
        queued.Enqueue(path);
    }

    /// <summary>Calculates the queued paths, in order, up to this one.</summary>
    public static void BlockUntilCalculated(ABPath path)
    {
        while (queued.Contains(path))
        {
            Calculate(queued.Dequeue());
        }
    }

    /// <summary>
    /// Fills vectorPath with the cheapest path between the nodes nearest to the two points, as the
    /// positions of its nodes from start to end; it stays empty when no path joins them. Edge
    /// weights are Connection.cost; the heuristic is the straight-line distance in the same
    /// integer units (Int3.Precision per world unit).
    /// </summary>
    private static void Calculate(ABPath p)
    {
        List<Vector3> path = p.vectorPath;
        GraphNode start = Nearest(p.startPoint, p.nnConstraint);
        GraphNode end = Nearest(p.endPoint, p.nnConstraint);
        if (start == null || end == null)
        {
            return;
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
                return;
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
    }

    /// <summary>The nearest node meeting the constraint over the graphs in its mask.</summary>
    private static GraphNode Nearest(Vector3 point, NNConstraint constraint)
    {
        GraphNode best = null;
        for (int i = 0; i < active.graphs.Count; i++)
        {
            GraphNode node = (constraint.graphMask >> i & 1) == 0 ? null : active.graphs[i].GetNearest(point, constraint, null).constrainedNode;
            if (node != null && (best == null || (point - (Vector3)node.position).sqrMagnitude < (point - (Vector3)best.position).sqrMagnitude))
            {
                best = node;
            }
        }
        return best;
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

    /// <summary>Which nodes a nearest-node query may return: walkable ones of the graphs in
    /// graphMask (bit i for graph i), and by default only those within
    /// AstarPath.maxNearestNodeDistanceSqr.</summary>
    public class NNConstraint
    {
        public bool constrainDistance = true;
        public int graphMask = -1;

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

    /// <summary>A path asked for from one point to another; vectorPath is filled once it is
    /// calculated.</summary>
    public class ABPath
    {
        public Vector3 startPoint;
        public Vector3 endPoint;
        public NNConstraint nnConstraint = new NNConstraint();
        public List<Vector3> vectorPath = new List<Vector3>();

        public static ABPath Construct(Vector3 start, Vector3 end)
        {
            return new ABPath { startPoint = start, endPoint = end };
        }
    }

    public abstract class NavGraph
    {
        public AstarPath active = AstarPath.active;

        /// <summary>The graph's index in AstarPath.graphs, set when it is registered.</summary>
        public uint graphIndex;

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
                graphIndex = (uint)active.graphs.Count;
                active.graphs.Add(this);
            }
        }
    }
}
