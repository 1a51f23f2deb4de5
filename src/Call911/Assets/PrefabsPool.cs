/*
 * Keeps inactive prefab instances grouped by name, one stack per name, so they can be reused
 * instead of instantiated again. On Awake it reads each pooled item in DatabaseToInitialize's sets
 * and fills that item's stack to its InitialPool size through SetAmount. AddToPool pushes by name
 * and GetFromPool pops by name, and the name stacks themselves are recycled through a SimplePool.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Call911.General;

namespace Call911.Assets
{
    public class PrefabsPool : MonoBehaviour
    {

        public PrefabsDatabase DatabaseToInitialize;

        /// <summary>
        /// A key is present only while its stack holds objects, because GetFromPool removes the key
        /// as soon as its stack empties.
        /// </summary>
        public readonly Dictionary<string, Stack<GameObject>> objects =
                new Dictionary<string, Stack<GameObject>>();

        SimplePool<Stack<GameObject>> stackPool =
            new SimplePool<Stack<GameObject>>();
        void Awake()
        {
            StartLoading();
        }
        public void StartLoading(params object[] args)
        {
            // Without a database nothing is preloaded, but AddToPool and GetFromPool still work on
            // the empty dictionary.
            if (DatabaseToInitialize == null)
            {
                Debug.LogError("Pool not initialized, but still usable");
                return;
            }

            foreach(PrefabsSet set in DatabaseToInitialize.PrefabsSources)
            {
                foreach(PrefabSetItem p in set.Prefabs)
                {
                    if(p.IsPooled)
                        SetAmount(p.Prefab, p.InitialPool);
                }
            }
        }

        public void SetAmount(GameObject obj, int amount)
        {
            try
            {
                if (!obj)
                    return;
                int stored = GetObjectCount(obj.name);
                // For example, stored 3 and amount 5 creates two new instances, while stored 5 and
                // amount 2 pops and destroys three.
                if (stored < amount)
                {
                    for (int i = 0; i < amount - stored; i++)
                    {
                        GameObject go = GameObject.Instantiate(obj);
                        // Renaming drops Unity's clone suffix so the instance is stored under the
                        // prefab's key.
                        go.name = obj.name;
                        go.SetActive(false);
                        AddToPool(go);
                    }
                }
                else
                {
                    for (int i = 0; i < stored - amount; i++)
                    {
                        GameObject o = GetFromPool(obj.name);
                        Destroy(o);
                    }
                }
            }
            catch (Exception e)
            {
                Debug.LogError("Missing object with amount " + amount);
                Debug.LogException(e, this);
            }
        }

        public void AddToPool(GameObject obj)
        {
            if (objects.ContainsKey(obj.name))
                objects[obj.name].Push(obj);
            else
            {
                Stack<GameObject> newStack = stackPool.GetObject();
                newStack.Push(obj);
                objects.Add(obj.name, newStack);
            }

            // Pooled objects are reparented under the pool's own GameObject.
            obj.transform.SetParent(transform);
        }

        public GameObject GetFromPool(string prefabName)
        {
            // An unknown name returns null rather than throwing.
            if (objects.ContainsKey(prefabName))
            {
                GameObject go = objects[prefabName].Pop();
                if (objects[prefabName].Count == 0)
                {
                    // The emptied stack goes back to stackPool for reuse by the next new name.
                    stackPool.ReturnObject(objects[prefabName]);
                    objects.Remove(prefabName);
                }
                return go;
            }
            else
             return null;
        }

        public int GetObjectCount(string prefabName)
        {
            if (objects.ContainsKey(prefabName))
                return objects[prefabName].Count;
            else
                return 0;
        }
    }

    [System.Serializable]
    public class PrefabSetItem
    {
        public GameObject Prefab;
        public bool IsPooled;
        public int InitialPool;
        public int MaxPool;

        public string Name
        {
            get
            {
                if (Prefab != null)
                    return Prefab.name + (IsPooled ? string.Format(" (Pooled : initial {0}, max {1})", InitialPool, MaxPool) : string.Empty);

                return "EMPTY";
            }
        }
        public PrefabSetItem(GameObject prefab)
        {
            Prefab = prefab;
        }

    }

    public class PrefabsSet: MonoBehaviour
    {
        public List<PrefabSetItem> Prefabs = new List<PrefabSetItem>();

    }
}
