// Stand-in for the Unity engine: objects, game objects, components and their lifecycle.
namespace UnityEngine
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reflection;

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }

    /// <summary>
    /// A destroyed object compares equal to null, as in Unity.
    /// </summary>
    public class Object
    {
        internal bool destroyed;
        private string objectName;

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public int GetInstanceID()
        {
            // Unity keeps instance IDs unique among live objects, but RuntimeHelpers.GetHashCode
            // makes no such promise, so two objects can share an ID here, and GetHashCode below
            // inherits that.
            return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);
        }

        private static bool IsNull(Object o)
        {
            return (object)o == null || o.destroyed;
        }

        public static bool operator ==(Object x, Object y)
        {
            if (IsNull(x) || IsNull(y))
            {
                return IsNull(x) && IsNull(y);
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return !IsNull(exists);
        }

        public override bool Equals(object other)
        {
            // A destroyed object passed as other equals only itself here, while Unity's Equals
            // treats any two destroyed objects as equal, as operator == above does.
            return other == null ? destroyed : ReferenceEquals(this, other);
        }

        public override int GetHashCode()
        {
            return GetInstanceID();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Takes effect at the end of the frame.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!IsNull(obj))
            {
                EngineHost.pendingDestroy.Add(obj);
            }
        }

        public static void Destroy(Object obj, float t)
        {
            if (t <= 0f)
            {
                Destroy(obj);
                return;
            }
            float at = Time.time + t;
            EngineHost.delayedDestroy.Add(new KeyValuePair<float, Object>(at, obj));
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsNull(obj))
            {
                return;
            }
            GameObject go = obj as GameObject;
            Component c = obj as Component;
            if (go != null)
            {
                go.DestroyTree(true);
            }
            else if (c != null && !(c is Transform))
            {
                c.gameObject.RemoveComponent(c);
            }
            else
            {
                // A Transform lands in this branch and is only marked destroyed while its game
                // object keeps it, whereas Unity refuses to destroy a Transform and logs an error.
                obj.destroyed = true;
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
            if (go != null)
            {
                go.transform.root.gameObject.keepOnLoad = true;
            }
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original, null);
        }

        /// <summary>
        /// Copies the whole hierarchy; references inside it point at the copies.
        /// </summary>
        public static Object Instantiate(Object original, Transform parent)
        {
            Component comp = original as Component;
            GameObject source = comp != null ? comp.gameObject : original as GameObject;
            if (source == null)
            {
                // A null original reaches this call and throws NullReferenceException, whereas
                // Unity's Instantiate throws ArgumentException.
                Object copy = (Object)original.MemberwiseClone();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject clone = Cloner.CopyTree(source, map);
            clone.name = source.name + "(Clone)";
            foreach (Object o in map.Values.ToList())
            {
                if (o is Component)
                {
                    Cloner.Remap(o, map);
                }
            }
            clone.transform.SetParent(parent, false);
            if (parent == null)
            {
                EngineHost.AddRoot(clone);
            }
            clone.Activated();
            return comp != null ? map[comp] : clone;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject root in EngineHost.roots.ToList())
            {
                if (type == typeof(GameObject))
                {
                    found.AddRange(root.transform.Descendants().Where(t => t.gameObject.activeInHierarchy).Select(t => t.gameObject));
                }
                else
                {
                    found.AddRange(root.GetComponentsInChildren(type, false));
                }
            }
            return found.ToArray();
        }

        internal object CloneShallow()
        {
            return MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool keepOnLoad;
        private Transform ownTransform;

        /// <summary>
        /// This is a plain field that accepts any string, whereas Unity throws when a tag that is
        /// not defined is assigned.
        /// </summary>
        public string tag = "Untagged";

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name) : this(name, new Type[0])
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            ownTransform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            ownTransform.owner = this;
            this.components.Add(ownTransform);
            EngineHost.AddRoot(this);
            foreach (Type t in components)
            {
                if (t != typeof(RectTransform) && t != typeof(Transform))
                {
                    AddComponent(t);
                }
            }
        }

        internal GameObject(bool bare)
        {
        }

        public Transform transform
        {
            get { return ownTransform; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return active; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed)
                {
                    return false;
                }
                for (Transform t = ownTransform; t != null; t = t.parent)
                {
                    if (!t.gameObject.active)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (value == active || destroyed)
            {
                return;
            }
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy)
            {
                Activated();
            }
            else if (was && !activeInHierarchy)
            {
                Deactivated();
            }
        }

        public static GameObject Find(string name)
        {
            string[] path = name.TrimStart('/').Split('/');
            foreach (GameObject root in EngineHost.roots.ToList())
            {
                IEnumerable<Transform> candidates = path.Length > 1 || name.StartsWith("/")
                    ? new[] { root.transform }
                    : root.transform.Descendants();
                foreach (Transform t in candidates)
                {
                    if (t.gameObject.name != path[0] || !t.gameObject.activeInHierarchy)
                    {
                        continue;
                    }
                    Transform found = path.Length > 1 ? t.Find(string.Join("/", path.Skip(1))) : t;
                    if (found != null && found.gameObject.activeInHierarchy)
                    {
                        return found.gameObject;
                    }
                }
            }
            return null;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            if (type == typeof(RectTransform))
            {
                return ToRectTransform();
            }
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            if (activeInHierarchy)
            {
                EngineHost.Awaken(c);
            }
            return c;
        }

        private RectTransform ToRectTransform()
        {
            RectTransform rect = ownTransform as RectTransform;
            if (rect != null)
            {
                return rect;
            }
            rect = new RectTransform();
            rect.CopyFrom(ownTransform);
            components[0] = rect;
            ownTransform.destroyed = true;
            ownTransform = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        public Component[] GetComponents(Type type)
        {
            return components.Where(c => type.IsInstanceOfType(c)).ToArray();
        }

        public T GetComponentInChildren<T>()
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return GetComponentsInChildren<T>(false);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            return GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
        }

        public Component[] GetComponentsInChildren(Type type, bool includeInactive)
        {
            return ownTransform.Descendants()
                .Where(t => includeInactive || t.gameObject.activeInHierarchy)
                .SelectMany(t => t.gameObject.components.Where(c => type.IsInstanceOfType(c)))
                .ToArray();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = ownTransform; t != null; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null && t.gameObject.activeInHierarchy)
                {
                    return c;
                }
            }
            return default(T);
        }

        internal void SetTransform(Transform t)
        {
            ownTransform = t;
            t.owner = this;
            components.Insert(0, t);
        }

        /// <summary>
        /// Called once the object has just become active in the hierarchy: Awake and OnEnable go to
        /// every component below it that is now active.
        /// </summary>
        internal void Activated()
        {
            if (!activeInHierarchy)
            {
                return;
            }
            foreach (Transform t in ownTransform.Descendants().ToList())
            {
                if (!t.gameObject.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in t.gameObject.components.ToList())
                {
                    EngineHost.Awaken(c);
                }
            }
        }

        /// <summary>
        /// OnDisable goes to every enabled behaviour below it; their coroutines stop.
        /// </summary>
        internal void Deactivated()
        {
            foreach (Transform t in ownTransform.Descendants().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    EngineHost.Disable(c as Behaviour);
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        mb.StopAllCoroutines();
                    }
                }
            }
        }

        internal void RemoveComponent(Component c)
        {
            if (activeInHierarchy)
            {
                EngineHost.Disable(c as Behaviour);
            }
            if (c.awoken)
            {
                EngineHost.Send(c, "OnDestroy");
            }
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                mb.StopAllCoroutines();
            }
            components.Remove(c);
            c.destroyed = true;
        }

        internal void DestroyTree(bool detach)
        {
            if (destroyed)
            {
                return;
            }
            if (activeInHierarchy)
            {
                Deactivated();
            }
            foreach (Transform t in ownTransform.Descendants().ToList())
            {
                foreach (Component c in t.gameObject.components.ToList())
                {
                    if (c.awoken)
                    {
                        EngineHost.Send(c, "OnDestroy");
                    }
                    c.destroyed = true;
                }
                t.gameObject.destroyed = true;
            }
            if (detach)
            {
                if (ownTransform.parent != null)
                {
                    ownTransform.parent.children.Remove(ownTransform);
                }
                EngineHost.roots.Remove(this);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken;
        internal bool started;
        internal bool enableSent;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public override string name
        {
            get { return owner.name; }
            set { owner.name = value; }
        }

        public string tag
        {
            get { return owner.tag; }
            set { owner.tag = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public Component GetComponent(Type type) { return owner.GetComponent(type); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }
        public Component[] GetComponents(Type type) { return owner.GetComponents(type); }
        public T GetComponentInChildren<T>() { return owner.GetComponentInChildren<T>(); }
        public T GetComponentInChildren<T>(bool includeInactive) { return owner.GetComponentInChildren<T>(includeInactive); }
        public T[] GetComponentsInChildren<T>() { return owner.GetComponentsInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive) { return owner.GetComponentsInChildren<T>(includeInactive); }
        public Component[] GetComponentsInChildren(Type t, bool includeInactive) { return owner.GetComponentsInChildren(t, includeInactive); }
        public T GetComponentInParent<T>() { return owner.GetComponentInParent<T>(); }
    }

    public class Behaviour : Component
    {
        private bool isEnabled = true;

        /// <summary>
        /// Turning it on or off sends OnEnable or OnDisable while the object is active.
        /// </summary>
        public bool enabled
        {
            get { return isEnabled; }
            set
            {
                if (isEnabled == value)
                {
                    return;
                }
                isEnabled = value;
                if (owner == null || !owner.activeInHierarchy || !awoken)
                {
                    return;
                }
                if (value)
                {
                    EngineHost.Enable(this);
                }
                else
                {
                    EngineHost.Disable(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return isEnabled && owner != null && owner.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        /// <summary>
        /// Runs the routine at once up to its first yield, then each frame after Update.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            Coroutine co = new Coroutine(this, routine);
            if (gameObject == null || !gameObject.activeInHierarchy)
            {
                // Unity logs this kind of error and returns null, but this stub returns a
                // Coroutine that is already marked done.
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                co.done = true;
                return co;
            }
            coroutines.Add(co);
            EngineHost.coroutines.Add(co);
            co.Step();
            return co;
        }

        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = EngineHost.FindMethod(GetType(), methodName);
            return StartCoroutine((IEnumerator)m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { null }));
        }

        public void StopCoroutine(IEnumerator routine)
        {
            foreach (Coroutine co in coroutines.Where(c => c.routine == routine).ToList())
            {
                co.Stop();
            }
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine co in coroutines.ToList())
            {
                co.Stop();
            }
        }
    }

    /// <summary>
    /// Copies a hierarchy for Instantiate.
    /// </summary>
    internal static class Cloner
    {
        internal static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            GameObject copy = new GameObject(true);
            copy.name = source.name;
            copy.tag = source.tag;
            copy.active = source.active;
            map[source] = copy;
            foreach (Component c in source.components)
            {
                // MemberwiseClone copies every field, including private non-serialized ones, while
                // Unity's Instantiate copies only serialized fields and leaves the rest at their
                // initial values.
                Component cc = (Component)c.CloneShallow();
                cc.awoken = cc.started = cc.enableSent = false;
                cc.destroyed = false;
                cc.owner = copy;
                map[c] = cc;
                Transform t = cc as Transform;
                if (t != null)
                {
                    t.parentTransform = null;
                    t.children = new List<Transform>();
                    copy.SetTransform(t);
                    continue;
                }
                MonoBehaviour mb = cc as MonoBehaviour;
                if (mb != null)
                {
                    typeof(MonoBehaviour).GetField("coroutines", BindingFlags.Instance | BindingFlags.NonPublic)
                        .SetValue(mb, new List<Coroutine>());
                }
                copy.components.Add(cc);
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Points the copy's fields at the copies: object references, lists and arrays of them, and
        /// the engine's own field objects (such as events), which are copied rather than shared.
        /// </summary>
        internal static void Remap(object target, Dictionary<Object, Object> map)
        {
            for (Type type = target.GetType(); type != null && type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo f in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object v = f.GetValue(target);
                    object nv = MapValue(v, map);
                    if (!ReferenceEquals(v, nv))
                    {
                        f.SetValue(target, nv);
                    }
                }
            }
        }

        private static object MapValue(object v, Dictionary<Object, Object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType || v is Delegate)
            {
                return v;
            }
            Object o = v as Object;
            if (o != null)
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : v;
            }
            Array array = v as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(copy.GetValue(i), map), i);
                }
                return copy;
            }
            IList list = v as IList;
            if (list != null && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }
            if (v.GetType().Assembly == typeof(Object).Assembly)
            {
                object copy = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(v, null);
                Remap(copy, map);
                return copy;
            }
            // Any other object, such as an instance of a plain serializable class, stays shared by
            // the original and the copy, whereas Unity's Instantiate gives the copy its own.
            return v;
        }
    }
}
