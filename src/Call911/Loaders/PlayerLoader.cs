using UnityEngine;
using UnityEngine.UI;
using Pathfinding.Serialization.JsonFx;
using System.Xml.Serialization;
using Call911.Assets;
using Call911.Follower;
using Call911.GameLogic;
using Call911.Managers;
using LocalizationEditor;
using Priority_Queue;

namespace Call911.Loaders {
	/// <summary>
	/// Makes the player's data folders that the game saves into, reads and clears (the console's
	/// resetcamp and clearall list them), when the menu wakes.
	/// </summary>
	public class PlayerLoader : MonoBehaviour {

		void Awake()
		{
			foreach (string folder in new[] { "Career", "Stories", "FreeGames", "Maps", "OneCity" })
			{
				System.IO.Directory.CreateDirectory(System.IO.Path.Combine(Application.persistentDataPath, folder));
			}
		}
	}
}
