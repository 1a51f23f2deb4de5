/*
 * Custom A* pathfinding graph built from city data. Scanning makes one PointNode per way node,
 * indexed by the way node's id. It links each node to its valid neighbours with their costs and
 * places it from longitude and latitude. Nearest-node queries scan every node linearly, preferring
 * ones that meet the constraint.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Pathfinding.Serialization.JsonFx;
using Pathfinding; 

[JsonOptIn]
public class RoadGraph : NavGraph {

    /// <summary>
    /// Indexed by way node id; nodeCount equals the array length after a scan.
    /// </summary>
    public PointNode[] nodes;
    public int nodeCount;

    public CityData cityData;

    public override void GetNodes (Action<GraphNode> action) {
    }


    public override IEnumerable<Progress> ScanInternal()
    {
        // Without assigned city data the scan loads the map itself.
        if (cityData == null)
        {
            Debug.LogError("No city data! should fail!");
            cityData = new CityData();
            cityData.LoadMapOpt();
        }

        nodes = new PointNode[cityData.wayNodes.Length];
        nodeCount = cityData.wayNodes.Length;

        // All nodes exist before linking, so a connection can point at a node whose way node has
        // not been visited yet.
        for (int i=0;i<nodeCount;i++)
        {
            if (nodes[i] == null)
            nodes[i] = new PointNode(active);
        }

        foreach(WayNode wn in cityData.wayNodes)
        {
            if (wn == null)
            {
                Debug.Log("null waynode? ");
                continue;
            }

            // The id indexes the array directly, so it must be below nodeCount.
            PointNode pn = nodes[wn.id];
            int numConnections = 0;

            // A null list is logged and taken as empty, so the node stays without links.
            if (wn.neighbours == null)
            {
                Debug.Log("null neighbours? " + wn.id);
                wn.neighbours = new List<WayNeighbour>();
            }
            // First pass counts valid links so the connection array has no empty slots; like the
            // second pass it skips null neighbours.
            foreach (var n in wn.neighbours)
            {
                if (n == null || n.to == null)
                {
                    Debug.Log("null to? ");
                    continue;
                }
                  // A neighbour id at or beyond nodeCount has no node, so it is counted out here
                  // and skipped again below.
                  if (n.to.id < nodeCount)
                      numConnections++;
                  else
                  {
                      Debug.Log("incorrect to id!! " + n.to.id);
                  }
            }


            Connection[] connections = new Connection[numConnections];
            uint[] connectionCosts = new uint[numConnections];

            var i = 0;
            foreach (var neighbour in wn.neighbours)
            {
                if (neighbour == null)
                {
                    Debug.Log("null neighbour? ");
                    continue;
                }
                if (neighbour.to == null)
                {
                    Debug.Log("null to? ");
                    continue;
                }
                 // i advances only on accepted links, so it fills exactly the numConnections slots
                 // counted above.
                 if (neighbour.to.id < nodeCount)
                 {
                     connections[i].node = nodes[neighbour.to.id];
                     connections[i].cost = neighbour.cost;
                     i++;
                 }
                 else
                 {
                     Debug.Log("incorrecto to id!! " + neighbour.to.id );
                }

            }
            pn.connections = connections;
            pn.Walkable = true;
            // Offsets from the map minimum are scaled by each axis factor and then by 1000, the
            // Int3 fixed-point scale. For example, lon minus xmin of 0.02 with a lonFactor of 50
            // gives 1 world unit, stored as x = 1000. z is always 0.
            pn.SetPosition(new Int3((int)((wn.lon - cityData.xmin) * cityData.lonFactor * 1000f), (int)((wn.lat - cityData.ymin) * cityData.latFactor * 1000f), 0));

        }
        
        // The only progress report comes after all nodes are built, so the whole scan runs in the
        // first enumeration step.
        yield return new Progress(1f, "done");
        Debug.Log("Done creating Road Graph! ");
    }
   

    public override NNInfoInternal GetNearest(Vector3 position, NNConstraint constraint, GraphNode hint)
    {
        // The hint is ignored; every query does the full scan.
        return GetNearestForce(position, constraint);
    }

    public override NNInfoInternal GetNearestForce(Vector3 position, NNConstraint constraint)
    {
        // Before any scan there are no nodes, and an empty result is returned.
        if (nodes == null)
           return new NNInfoInternal();

        //Get the square distance for the search.
        //Will only find nodes closer than the current closest node
        float maxDistSqr = constraint != null && constraint.constrainDistance ? AstarPath.active.maxNearestNodeDistanceSqr : float.PositiveInfinity;

        float minDist = float.PositiveInfinity;
        GraphNode minNode = null;
        float minConstDist = float.PositiveInfinity;
        GraphNode minConstNode = null;
        for (int i = 0; i < nodeCount; i++)
        {
            PointNode node = nodes[i];
            if (node == null) { continue; } 

            // Squared distances keep the same ordering without square roots.
            float dist = (position-(Vector3)node.position).sqrMagnitude;

            if (dist < minDist)
            {
                minDist = dist;
                minNode = node;
            }

            // With no constraint every node qualifies, so the constrained node is the closest one.
            if (dist < minConstDist && dist < maxDistSqr && (constraint == null || constraint.Suitable(node)))
            {
                minConstDist = dist;
                minConstNode = node;
            }
        }

        NNInfoInternal nnInfo = new NNInfoInternal (minNode);
        nnInfo.constrainedNode = minConstNode;

        // With no node passing the constraint, the overall closest node is reported as the
        // constrained one, so a non-empty graph always yields a node.
        if (minConstNode != null)
        { 
            nnInfo.constClampedPosition = (Vector3)minConstNode.position;
        }
        else if (minNode != null)
        { 
            nnInfo.constrainedNode = minNode;
            nnInfo.constClampedPosition  = (Vector3)minNode.position; 
        }
        return nnInfo;
    }

}
