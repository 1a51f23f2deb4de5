// Stand-in for the Unity engine: cameras, canvases, renderers and the animator; nothing is drawn.
namespace UnityEngine
{
    using System.Collections.Generic;

    public class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera on an active object tagged "MainCamera", or null.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in FindObjectsOfType<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// A ray from the screen point, at the camera's depth, straight along the z axis: a
        /// screen point stands for the map point (x, y).
        /// </summary>
        public Ray ScreenPointToRay(Vector3 pos)
        {
            return new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0f, 0f, 1f));
        }
    }

    public class Canvas : Behaviour
    {
    }

    public class Renderer : Component
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
    }

    /// <summary>
    /// Keeps its points: SetVertexCount sets how many, SetPosition sets one.
    /// </summary>
    public class LineRenderer : Renderer
    {
        private List<Vector3> points = new List<Vector3>();

        public void SetVertexCount(int count)
        {
            var resized = new List<Vector3>(new Vector3[count]);
            for (int i = 0; i < count && i < points.Count; i++)
            {
                resized[i] = points[i];
            }
            points = resized;
        }

        public void SetPosition(int index, Vector3 position)
        {
            points[index] = position;
        }
    }

    /// <summary>
    /// Plays nothing; the last state asked for is kept in playedState.
    /// </summary>
    public class Animator : Behaviour
    {
        public string playedState { get; private set; }

        public void Play(string stateName)
        {
            playedState = stateName;
        }
    }
}
