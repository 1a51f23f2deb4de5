/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior.
 */
namespace Call911.Loaders {
    using UnityEngine;

    public class Loader : MonoBehaviour {

    }
}
