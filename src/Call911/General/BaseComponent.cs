/*
 * Gives a component cached access to another component of type T on the same GameObject, fetched
 * with GetComponent when first read and again whenever the cache is null.
 */
namespace Call911.General
{
    using UnityEngine;

    public abstract class BaseComponent<T> : MonoBehaviour where T : MonoBehaviour
    {
        private T baseObject;

        protected BaseComponent() {}

        public T BaseObject
        {
            get
            {
                return this.baseObject != null ? this.baseObject : (this.baseObject = base.gameObject.GetComponent<T>());
            }
        }
    }
}
