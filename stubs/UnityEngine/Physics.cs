// Stand-in for the Unity engine: colliders, the trigger step, raycasts and the pointer's OnMouseOver.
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

        /// <summary>
        /// Center and size follow the transform's position and scale.
        /// </summary>
        public Bounds bounds
        {
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds(transform.position + Vector3.Scale(center, scale), Vector3.Scale(Size, scale));
            }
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
            get
            {
                Vector3 scale = transform.lossyScale;
                return new Bounds((Vector3)((Vector2)transform.position + (Vector2)Vector3.Scale(offset, scale)), Vector3.Scale(Size, scale));
            }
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
        /// Hits the nearest enabled collider of an active object that the ray meets (its bounds
        /// box), and gives the point where the ray meets it; a miss leaves hitInfo empty.
        /// </summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            Collider hit = Nearest(ray, out float distance);
            hitInfo = hit == null ? new RaycastHit() : new RaycastHit { point = ray.origin + ray.direction * distance };
            return hit != null;
        }

        internal static Collider Nearest(Ray ray, out float nearest)
        {
            Collider hit = null;
            nearest = 0f;
            foreach (Collider c in EngineHost.roots.ToList().SelectMany(r => r.GetComponentsInChildren<Collider>(false)))
            {
                float distance;
                if (c.enabled && Meets(ray, c.bounds, out distance) && (hit == null || distance < nearest))
                {
                    hit = c;
                    nearest = distance;
                }
            }
            return hit;
        }

        /// <summary>
        /// Where the ray, from its origin on, first meets the box: the slab test on each axis.
        /// </summary>
        internal static bool Meets(Ray ray, Bounds box, out float distance)
        {
            float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] min = { box.min.x, box.min.y, box.min.z };
            float[] max = { box.max.x, box.max.y, box.max.z };
            float leave = float.PositiveInfinity;
            distance = 0f;
            for (int axis = 0; axis < 3; axis++)
            {
                if (direction[axis] == 0f)
                {
                    if (origin[axis] < min[axis] || origin[axis] > max[axis])
                    {
                        return false;
                    }
                    continue;
                }
                float near = (min[axis] - origin[axis]) / direction[axis];
                float far = (max[axis] - origin[axis]) / direction[axis];
                distance = Math.Max(distance, Math.Min(near, far));
                leave = Math.Min(leave, Math.Max(near, far));
            }
            return distance <= leave;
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

        /// <summary>
        /// Each frame the collider that the pointer's ray from the main camera hits first gets
        /// OnMouseOver, and so does the 2D collider it hits first, as Unity casts for both.
        /// </summary>
        private static void MouseStep()
        {
            Camera camera = Camera.main;
            if (camera == null)
            {
                return;
            }
            Ray ray = camera.ScreenPointToRay(Input.mousePosition);
            Collider2D under2D = roots.ToList().SelectMany(r => r.GetComponentsInChildren<Collider2D>(false))
                .Where(c => c.enabled && Physics.Meets(ray, c.bounds, out _)).OrderBy(c => c.transform.position.z).FirstOrDefault();
            foreach (Component under in new Component[] { Physics.Nearest(ray, out _), under2D }.Where(c => c != null))
            {
                foreach (MonoBehaviour mb in under.GetComponents<MonoBehaviour>())
                {
                    Send(mb, "OnMouseOver");
                }
            }
        }

        /// <summary>
        /// A drag has carried the dragged object onto the drop target: their 2D colliders that
        /// overlap there, one a trigger, get OnTriggerEnter2D, as the physics step sends it when
        /// the one comes over the other. Nothing is laid out here, so where they rested before
        /// does not count.
        /// </summary>
        internal static void Carried(GameObject dragged, GameObject target)
        {
            foreach (Collider2D a in dragged.GetComponentsInChildren<Collider2D>())
            {
                foreach (Collider2D b in target.GetComponentsInChildren<Collider2D>())
                {
                    if (a.enabled && b.enabled && (a.isTrigger || b.isTrigger) && a.bounds.Intersects(b.bounds))
                    {
                        SendPair(Tuple.Create((Component)a, (Component)b), "OnTriggerEnter");
                        if (!touching.Contains(Tuple.Create((Component)b, (Component)a)))
                        {
                            touching.Add(Tuple.Create((Component)a, (Component)b));
                        }
                    }
                }
            }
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
