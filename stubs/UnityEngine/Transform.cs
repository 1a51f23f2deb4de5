// Stand-in for the Unity engine: the object tree (Transform, RectTransform).
namespace UnityEngine
{
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Positions add up along the parents, each scaled by the scale of the parents above it;
    /// rotation is not kept.
    /// </summary>
    public class Transform : Component, IEnumerable
    {
        internal Transform parentTransform;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }
        public Vector3 localScale { get; set; } = Vector3.one;

        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(localPosition, parentTransform.lossyScale); }
            set
            {
                if (parentTransform == null)
                {
                    localPosition = value;
                    return;
                }
                Vector3 offset = value - parentTransform.position;
                Vector3 scale = parentTransform.lossyScale;
                localPosition = new Vector3(offset.x / scale.x, offset.y / scale.y, offset.z / scale.z);
            }
        }

        /// <summary>
        /// The scale in the world: the local scales multiplied along the parents.
        /// </summary>
        internal Vector3 lossyScale
        {
            get { return parentTransform == null ? localScale : Vector3.Scale(localScale, parentTransform.lossyScale); }
        }

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return parentTransform == null ? this : parentTransform.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public void SetParent(Transform parent)
        {
            SetParent(parent, true);
        }

        /// <summary>
        /// Moving under an inactive parent disables, and under an active one enables, as in Unity.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent == parentTransform)
            {
                return;
            }
            Vector3 world = position;
            bool was = gameObject.activeInHierarchy;
            if (parentTransform != null)
            {
                parentTransform.children.Remove(this);
            }
            else
            {
                EngineHost.roots.Remove(gameObject);
            }
            parentTransform = parent;
            if (parent != null)
            {
                parent.children.Add(this);
            }
            else
            {
                EngineHost.AddRoot(gameObject);
            }
            if (worldPositionStays)
            {
                position = world;
            }
            bool now = gameObject.activeInHierarchy;
            if (!was && now)
            {
                gameObject.Activated();
            }
            else if (was && !now)
            {
                gameObject.Deactivated();
            }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        /// <summary>
        /// A path of child names separated by '/'; inactive children are found too.
        /// </summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (string part in n.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null)
                {
                    return null;
                }
            }
            return t;
        }

        public Transform FindChild(string n)
        {
            return Find(n);
        }

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.parentTransform)
            {
                if (t == parent)
                {
                    return true;
                }
            }
            return false;
        }

        public int GetSiblingIndex()
        {
            // For an object without a parent this returns 0, whereas Unity returns its place among
            // the scene's root objects.
            return parentTransform == null ? 0 : parentTransform.children.IndexOf(this);
        }

        public void SetSiblingIndex(int index)
        {
            if (parentTransform == null)
            {
                // On an object without a parent this does nothing, whereas Unity moves it among
                // the scene's root objects.
                return;
            }
            List<Transform> list = parentTransform.children;
            list.Remove(this);
            list.Insert(Mathf.Clamp(index, 0, list.Count), this);
        }

        public void SetAsFirstSibling()
        {
            SetSiblingIndex(0);
        }

        public void SetAsLastSibling()
        {
            SetSiblingIndex(int.MaxValue);
        }

        public IEnumerator GetEnumerator()
        {
            return children.ToList().GetEnumerator();
        }

        /// <summary>
        /// This transform and everything below it, depth first.
        /// </summary>
        internal IEnumerable<Transform> Descendants()
        {
            yield return this;
            foreach (Transform c in children.ToList())
            {
                foreach (Transform d in c.Descendants())
                {
                    yield return d;
                }
            }
        }

        internal void CopyFrom(Transform other)
        {
            owner = other.owner;
            parentTransform = other.parentTransform;
            children = other.children;
            foreach (Transform c in children)
            {
                c.parentTransform = this;
            }
            if (parentTransform != null)
            {
                parentTransform.children[parentTransform.children.IndexOf(other)] = this;
            }
            localPosition = other.localPosition;
            localScale = other.localScale;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get; set; }
        public Vector2 sizeDelta { get; set; }
        public Vector2 anchorMin { get; set; }
        public Vector2 anchorMax { get; set; }
        public Vector2 pivot { get; set; }
        /// <summary>
        /// offsetMin and offsetMax are stored on their own here. In Unity they are computed from
        /// the anchors, pivot, anchoredPosition and sizeDelta, and setting them changes the last
        /// two.
        /// </summary>
        public Vector2 offsetMin { get; set; }
        public Vector2 offsetMax { get; set; }

        /// <summary>
        /// The size is sizeDelta: nothing is laid out here.
        /// </summary>
        public Rect rect
        {
            // x and y are always 0 here. In Unity they are minus the pivot times the size, so a
            // centred pivot gives minus half the width and height.
            get { return new Rect(0, 0, sizeDelta.x, sizeDelta.y); }
        }
    }
}
