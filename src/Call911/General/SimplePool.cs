using System;
using System.Collections.Generic;

namespace Call911.General
{
    /// <summary>
    /// A simple class for a pool of variables of type T, which should have an empty constructor.  Get a variable from the pool with GetObject(), and return with ReturnObject() to add back to the pool (provides a small speedup).  This is a class, so it will pass values by reference unlike a struct.
    /// </summary>
    public class SimplePool<T> where T : class, new()
    {
        /// <summary>
        /// We will store the objects in an internal stack.
        /// </summary>
        private Stack<T> objects = new Stack<T>();

        /// <summary>
        /// Since they are classes, we need a clear function to clear them when returned to the pool.  Pass it in as a delegate which will reference a function to do this (thus the Action<T> type).
        /// </summary>
        private Action<T> clearDelegate = null;

        /// <summary>
        /// Constructor for the pool of variables, which can optionally be passed a ClearFunction which will be called before an object is returned to the pool (e.g. a function that closes all the references in the object)
        /// </summary>
        /// <param name="clearFunction">Pass in an optional function to clear each object as they are returned to the pool.</param>
        public SimplePool(Action<T> clearFunction = null)
        {
            this.clearDelegate = clearFunction;
        }

        /// <summary>
        /// Get a reference to an object of type T not currently being used.
        /// </summary>
        /// <returns>A variable of type T neither in the pool nor in use in the program</returns>
        public T GetObject()
        {
            // The most recently returned object is reused first. A new one is made only when the
            // pool is empty.
            if (objects.Count > 0)
                return objects.Pop();
            else
                return new T();
        }

        /// <summary>
        /// The pool never shrinks - so don't be afraid to return as many objects to the pool as you want.
        /// </summary>
        /// <param name="obj">The object to be returned to the pool.</param>
        public void ReturnObject(T obj)
        {
            // Clearing happens on return, not on get. Without a delegate, a returned object keeps
            // its contents.
            if (clearDelegate != null)
                clearDelegate(obj);
            // Duplicates are not checked, so returning the same object twice makes it handed out
            // twice.
            objects.Push(obj);
        }
    }
}
