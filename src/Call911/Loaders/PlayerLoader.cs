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
	/// Empty MonoBehaviour; it declares no fields or methods of its own beyond the base class.
	/// </summary>
	public class PlayerLoader : MonoBehaviour {
		
	}
}
