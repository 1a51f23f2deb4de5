/*
 * Gives the game a single shared manager for game-level actions; starting a map does nothing yet,
 * and quitting closes the application.
 */
using UnityEngine;
using Call911.General;

using LocalizationEditor;	

namespace Call911.Managers {
public class GameLogicManager : Singleton<GameLogicManager> {
		public GameLogicManager () {}

		protected override void InitializeSingleton() {}

		public void StartGameOnMap(string mapName) {}

		// Cerrar el programa
		public void QuitGame() {
			Application.Quit();
		}

	}

}
