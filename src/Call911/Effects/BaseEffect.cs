/*
 * Parents an effect object to a target at its local origin, and hands it back to the shared
 * PrefabsDatabase to despawn.
 */
using UnityEngine;
using Call911.Assets;
using Call911.General;

namespace Call911.Effects
{
    public class BaseEffect : MonoBehaviour
    {
        public void AttachEffect(GameObject go)
        {
            if (go)
            {
                transform.parent = go.transform;
                transform.localPosition = Vector3.zero;
            }
        }

        public void DetachEffect()
        {
            Singleton<PrefabsDatabase>.instance.Despawn(gameObject);
        }


    }
}
