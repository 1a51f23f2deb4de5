// Stand-in for the Vectrosity plug-in (line drawing): the line keeps its points; drawing only
// counts the draws.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public List<Vector2> points2 = new List<Vector2>();

        public int drawCount { get; private set; }

        public void Draw()
        {
            drawCount++;
        }
    }

    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine = new VectorLine();
    }
}
