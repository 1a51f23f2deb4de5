namespace Call911.Loaders {
	using UnityEngine;
	using Pathfinding;
	using Pathfinding.Serialization.JsonFx;
	

	using Call911.GameLogic;
	using Call911.Managers;
	using UnityEngine.SceneManagement;

	/// <summary>
	/// Opens the chosen city when the Game scene wakes, before GameManager.Start: the map into
	/// CityData, the level from its save for this city and mode or else from LevelDataGenerator,
	/// then the old-save check and the level's buildings. It sits last in the scene, so every
	/// other Awake has run.
	/// </summary>
	public class MapLoader : MonoBehaviour 
	{
		void Awake()
		{
			GameManager game = GameManager.instance;
			game.cityData.LoadMapOpt();
			// The map's collider, which the pointer's rays hit, covers the city.
			BoxCollider ground = game.cityData.GetComponent<BoxCollider>();
			ground.size = game.latLonToVect(game.cityData.ymax, game.cityData.xmax);
			ground.center = ground.size / 2f;
			game.levelData = LevelData.LoadXML();
			if (game.levelData == null)
			{
				// A hand-built level holds back the search reports through the report generator,
				// whose constructor reads the level: a blank level stands in while it is made.
				game.levelData = new LevelData();
				game.reportGenerator = new ReportsGenerator();
				game.levelData = LevelDataGenerator.getLevelData();
			}
			game.checkIfOldSave();
			game.createObjects();
		}
	}
}
