/*
 * Wraps Dictionary so that key errors carry the key. The indexer rethrows lookup and store
 * failures as exceptions that hold the key and print it first in ToString. Add logs a duplicate
 * key with a stack trace and keeps the first value instead of throwing. These members hide the
 * base ones rather than override them. They apply only when the variable's static type is
 * NiceDictionary; through a Dictionary or IDictionary reference the base behaviour applies.
 */
using System;
using System.Collections.Generic;
using Call911.General;
using UnityEngine;

namespace Assets.Scripts.General
{
    public class NiceKeyNotFoundException<TKey> : KeyNotFoundException
    {
        public TKey Key { get; private set; }

        public NiceKeyNotFoundException(TKey key, string message)
            : base(message)
        {
            this.Key = key;
        }

        /// <summary>
        /// Only this three-argument constructor logs the key to the console, and it is the one the
        /// dictionary's indexer uses; checkKey makes an empty key visible.
        /// </summary>
        public NiceKeyNotFoundException(TKey key, string message, Exception innerException)
            : base(message, innerException)
        {
            Debug.LogError("Key/ID Not Found: '" + Utils.checkKey(key.ToString()) + "'");
            this.Key = key;
        }

        public override string ToString()
        {
            return this.Key + " - " + base.ToString();
        }
    }

    public class NiceArgumentException<TKey> : ArgumentException
    {
        public TKey Key { get; private set; }

        public NiceArgumentException(TKey key, string message)
            : base(message)
        {
            this.Key = key;
        }

        public NiceArgumentException(TKey key, string message, Exception innerException)
            : base(message, innerException)
        {
            Debug.LogError("Argument Exception (Key/ID problem): '" + Utils.checkKey(key.ToString()) + "'");
            this.Key = key;
        }

        public override string ToString()
        {
            return this.Key + " - " + base.ToString();
        }
    }

    public class NiceDictionary<TKey, TVal> : Dictionary<TKey, TVal>
    {
        public NiceDictionary()
        {
        }

        public new TVal this[TKey key]
        {
            get
            {
                try
                {
                    return base[key];
                }
                catch (KeyNotFoundException e)
                {
                    // The new exception wraps e.InnerException, not e itself.
                    throw new NiceKeyNotFoundException<TKey>(key, e.Message, e.InnerException);
                }
            }
            set
            {
                try
                {
                    base[key] = value;
                }
                catch (KeyNotFoundException e)
                {
                    throw new NiceKeyNotFoundException<TKey>(key, e.Message, e.InnerException);
                }
                catch (ArgumentException e)
                {
                    throw new NiceArgumentException<TKey>(key, e.Message, e.InnerException);
                }
            }
        }

        /// <summary>
        /// On a repeated key the stored value stays unchanged and the new value is dropped after
        /// the error is logged.
        /// </summary>
        public new void Add(TKey key, TVal value)
        {
            if (!base.ContainsKey(key))
            {
                base.Add(key, value);
            }
            else
            {
                Debug.LogError("Key/ID already exists error: '" + Utils.checkKey(key.ToString()) + "' \n" +
                               StackTraceUtility.ExtractStackTrace());
            }
        }
    }
}
