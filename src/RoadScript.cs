/*
 * Base road line on a LineRenderer. setRoadSize sets the vertex count and stores the size that
 * SetLastPosition uses, and index 0 also moves lineEnding.
 */
using UnityEngine;

public class RoadScript : MonoBehaviour {

    public LineRenderer line;
    protected int size;
    public Transform lineEnding;

    public virtual void setRoadSize(int size)
    {
        this.size = size;
        line.SetVertexCount(size);
    }
    public virtual void SetLastPosition(Vector3 pos)
    {
        line.SetPosition(size -1, pos);
    }

    public virtual void SetPosition(int idx, Vector3 pos)
    {
        if (idx==0)
        lineEnding.position = pos;
        line.SetPosition(idx, pos);
    }
}
