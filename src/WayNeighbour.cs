/// <summary>
/// A road link from a node: the node it leads to and its length in the road graph's scale (1000 per
/// world unit).
/// </summary>
public class WayNeighbour
{
    public WayNode to;
    public uint cost;
}
