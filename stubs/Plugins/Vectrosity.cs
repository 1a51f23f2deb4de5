// Stand-in for the Vectrosity plug-in (line drawing): the line keeps its points; drawing draws
// nothing.
using System.Collections.Generic;
using UnityEngine;

namespace Vectrosity
{
    public class VectorLine
    {
        public List<Vector2> points2 = new List<Vector2>();

        public void Draw()
        {
        }
    }

    public class VectorObject2D : MonoBehaviour
    {
        public VectorLine vectorLine = new VectorLine();
    }
}
