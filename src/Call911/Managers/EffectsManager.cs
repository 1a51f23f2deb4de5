/*
 * Declares a singleton manager with an empty initialization step; it holds no state and defines no
 * behaviour of its own.
 */
using UnityEngine;

using Call911.General;
using Call911.Managers;

using TouchScript.Gestures;

using Call911.GameLogic;
using Call911.GUI;

namespace Call911.Managers
{
    public class EffectsManager : Singleton<EffectsManager>
    {
        public EffectsManager()
        {

        }

        protected override void InitializeSingleton()
        {

        }
    }
}
