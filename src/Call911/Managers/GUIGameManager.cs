/*
 * On its own initialization, this singleton calls Initialize on every IInitializable component
 * found among its children, and in Start it moves itself to the world origin.
 */
using UnityEngine;

using Call911.General;
using Call911.GameLogic;
using Call911.Managers;


namespace Call911.Managers {
	public class GUIGameManager : Singleton<GUIGameManager> {
	
		public GUIGameManager() {

		}

        void Start()
        {
            transform.position = Vector3.zero;
        }

		protected override void InitializeSingleton() {
		
			var initializables = GetComponentsInChildren<IInitializable>();
			foreach (var item in initializables) {
				item.Initialize();
			}

		}

	}
}
