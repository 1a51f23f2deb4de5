namespace Call911.Loaders {
	using UnityEngine;
	using Pathfinding;
	using Pathfinding.Serialization.JsonFx;
	

	using Call911.GameLogic;
	using Call911.Managers;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Empty MonoBehaviour; it declares no fields or methods of its own.
	/// </summary>
	public class MapLoader : MonoBehaviour 
	{
	}
}
