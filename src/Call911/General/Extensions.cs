/*
 * Helpers for Unity objects: a null test that also catches destroyed Unity objects through their
 * Equals, a cached component lookup, loops that run an action on each matching component of an
 * object or its children, and a division that gives 0 for a divisor of 0 or less.
 */
namespace Call911.General
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using UnityEngine;

    public static class Extensions
    {
        public static bool IsNull<T>(this T obj) where T : class
        {
            return obj == null || obj.Equals(null);
        }

        /// <summary>
        /// Returns the cached reference when it is not null; otherwise it stores and returns the
        /// result of GetComponent.
        /// </summary>
        public static T GetReference<T>(this GameObject go, ref T reference)
        {
            return reference != null ? reference : (reference = go.GetComponent<T>());
        }

        /// <summary>
        /// GetComponentsInChildren includes the object's own components as well as its children's.
        /// The Cast and null filter allow interface types for T, and includeDisabled adds inactive
        /// children.
        /// </summary>
        public static void PerformActionOnChildren<T>(this GameObject parent, Action<T> action, bool includeDisabled = false)
            where T : class
        {
            IEnumerable<T> components =
                parent.GetComponentsInChildren(typeof (T), includeDisabled).Cast<T>().Where(obj => obj != null);
            foreach (T obj in components)
            {
                action.Invoke(obj);
            }
        }

        public static void PerformActionOnComponents<T>(this GameObject go, Action<T> action) where T : class
        {
            IEnumerable<T> components = go.GetComponents(typeof (T)).Cast<T>().Where(obj => obj != null);
            foreach (T obj in components)
            {
                action.Invoke(obj);
            }
        }

        public static void PerformActionOnChildren<T>(this Component parent, Action<T> action, bool includeDisabled = false)
            where T : class
        {
            IEnumerable<T> components =
                parent.GetComponentsInChildren(typeof (T), includeDisabled).Cast<T>().Where(obj => obj != null);
            foreach (T obj in components)
            {
                action.Invoke(obj);
            }
        }

        /// <summary>
        /// Visits only the direct children of the transform, not deeper descendants.
        /// </summary>
        public static void PerformActionOnChildren(this Component parent, Action<GameObject> action, bool includeDisabled = false)
        {
            foreach (Transform child in parent.transform)
            {
                action.Invoke(child.gameObject);
            }
        }

        /// <summary>
        /// Unlike the GameObject overload, an exception from the lookup or the action is logged,
        /// which ends the loop instead of propagating.
        /// </summary>
        public static void PerformActionOnComponents<T>(this Component component, Action<T> action) where T : class
        {
            try
            {
                IEnumerable<T> components = component.GetComponents(typeof (T)).Cast<T>().Where(obj => obj != null);
                foreach (T obj in components)
                {
                    action.Invoke(obj);
                }
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        /// <summary>
        /// A divisor of 0 or less gives 0; for example, 5 divided by 2 is 2.5, and 5 divided by -2
        /// is 0.
        /// </summary>
        public static float SafeDiv(this float a, float b)
        {
            return b > 0 ? a/b : 0;
        }
    }
}
