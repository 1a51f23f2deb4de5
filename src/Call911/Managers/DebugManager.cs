/*
 * Declares a singleton manager whose initialization step is empty and that holds no state.
 */
using UnityEngine;

using Call911.General;
using Call911.GameLogic;


namespace Call911.Managers
{
    public class DebugManager : Singleton<DebugManager>
    {
        public DebugManager()
        {

        }
       
        protected override void InitializeSingleton()
        {

        }

    }
}
