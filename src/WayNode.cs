using System.Collections.Generic;

/// <summary>
/// A road node of the city map. Its id is its index in CityData.wayNodes and in the road graph.
/// </summary>
public class WayNode
{
    public int id;
    public double lon;
    public float lat;
    public List<WayNeighbour> neighbours = new List<WayNeighbour>();
}
