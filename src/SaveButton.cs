/*
 * Registers saveGame on the Button of this GameObject when it wakes; each click writes the current
 * level data through LevelData.SaveXML.
 */
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.UI;

using Call911.GameLogic;
using Call911.Managers;

public class SaveButton : MonoBehaviour
{
	
	void Awake()
	{
		gameObject.GetComponent<Button>().onClick.AddListener(saveGame);
	}

	public void saveGame()
	{		
		GameManager.instance.levelData.SaveXML();
	}
}
