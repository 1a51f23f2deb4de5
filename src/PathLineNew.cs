/*
 * Road line drawn with Vectrosity 2D points instead of a LineRenderer. setRoadSize grows or trims
 * the point list to the requested size. SetPosition stores x and y, and index 0 also moves
 * lineEnding. Each change redraws the line.
 */
using UnityEngine;
using Vectrosity;
using System.Linq;

public class PathLineNew : RoadScript {

    public VectorObject2D newline;

	void Start () {
	}

    public override void setRoadSize(int size)
    {
        this.size = size;

        // With 3 points and size 5, two zero points are appended. With 5 points and size 2, the
        // last three are removed. A size of -1 leaves the list unchanged.
        if (newline.vectorLine.points2.Count < size) // add splits 
        {
            for (int i = newline.vectorLine.points2.Count; i < size; i++)
            {
                newline.vectorLine.points2.Add(new   Vector2());
            }
        } 
        else if (newline.vectorLine.points2.Count > size && size>-1) // delete splits
        {
            newline.vectorLine.points2.RemoveRange(size, newline.vectorLine.points2.Count-size);
        }

        newline.vectorLine.Draw();
    }
    public override void SetLastPosition(Vector3 pos)
    {
        SetPosition(size - 1, pos);
    }

    public override void SetPosition(int idx, Vector3 pos)
    {
        if (idx == 0)
            lineEnding.position = pos;

        // With size 0, SetLastPosition passes -1, so no point is written but the line still
        // redraws. The z coordinate is dropped.
        if (idx > -1)
            newline.vectorLine.points2[idx] = new Vector2(pos.x, pos.y);

        newline.vectorLine.Draw();
    }
}
