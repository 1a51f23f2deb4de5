// Stand-in for Unity Standard Assets' Image Effects (camera post-processing): the blur effect,
// which is only switched on and off.
using UnityEngine;

namespace UnityStandardAssets.ImageEffects
{
    public class Blur : MonoBehaviour
    {
    }
}
