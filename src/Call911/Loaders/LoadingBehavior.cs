/*
 * Declares a MonoBehaviour with no members, so attaching it adds no behavior.
 */
namespace Call911.Loaders
{
    using UnityEngine;


    using Call911.GameLogic;
    using Call911.Managers;

	public class LoadingBehavior : MonoBehaviour {

    }

}
