// Stand-in for the Unity engine: colliders and the trigger step; raycasts hit nothing.
namespace UnityEngine
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public Vector3 center;

        protected virtual Vector3 Size
        {
            get { return Vector3.zero; }
        }

        public Bounds bounds
        {
            get { return new Bounds(transform.position + center, Size); }
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        protected override Vector3 Size
        {
            get { return size; }
        }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        protected override Vector3 Size
        {
            get { return Vector3.one * (radius * 2f); }
        }
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        protected virtual Vector2 Size
        {
            get { return Vector2.zero; }
        }

        public Bounds bounds
        {
            get { return new Bounds((Vector3)((Vector2)transform.position + offset), Size); }
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        protected override Vector2 Size
        {
            get { return size; }
        }
    }

    public class Collision
    {
        public GameObject gameObject { get; internal set; }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; set; }
    }

    public static class Physics
    {
        /// <summary>
        /// Nothing is hit: the stand-in has no physics scene.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            return false;
        }
    }

    public static partial class EngineHost
    {
        private static readonly HashSet<Tuple<Component, Component>> touching = new HashSet<Tuple<Component, Component>>();

        /// <summary>
        /// Each frame, enabled colliders on active objects whose bounds overlap, one of them a
        /// trigger, get OnTriggerEnter, OnTriggerStay and OnTriggerExit (the 2D ones the 2D
        /// messages), as the physics step sends them.
        /// </summary>
        private static void TriggerStep()
        {
            var all = roots.ToList().SelectMany(r => r.GetComponentsInChildren(typeof(Component), false)).ToList();
            var boxes = all.OfType<Collider>().Where(c => c.enabled).Select(c => Tuple.Create((Component)c, c.bounds, c.isTrigger, ""))
                .Concat(all.OfType<Collider2D>().Where(c => c.enabled).Select(c => Tuple.Create((Component)c, c.bounds, c.isTrigger, "2D")))
                .ToList();
            var now = new HashSet<Tuple<Component, Component>>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    var a = boxes[i];
                    var b = boxes[j];
                    if (a.Item4 == b.Item4 && (a.Item3 || b.Item3) && a.Item1.gameObject != b.Item1.gameObject && a.Item2.Intersects(b.Item2))
                    {
                        now.Add(Tuple.Create(a.Item1, b.Item1));
                    }
                }
            }
            foreach (var pair in now)
            {
                string message = touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter";
                SendPair(pair, message);
            }
            foreach (var pair in touching.Where(p => !now.Contains(p)).ToList())
            {
                if (!pair.Item1.destroyed && !pair.Item2.destroyed)
                {
                    SendPair(pair, "OnTriggerExit");
                }
            }
            touching.Clear();
            touching.UnionWith(now);
        }

        private static void SendPair(Tuple<Component, Component> pair, string message)
        {
            string suffix = pair.Item1 is Collider2D ? "2D" : "";
            foreach (MonoBehaviour mb in pair.Item1.GetComponents<MonoBehaviour>())
            {
                Send(mb, message + suffix, pair.Item2);
            }
            foreach (MonoBehaviour mb in pair.Item2.GetComponents<MonoBehaviour>())
            {
                Send(mb, message + suffix, pair.Item1);
            }
        }
    }
}
