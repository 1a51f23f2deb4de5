/*
 * On Awake, writes the level's total tickets given into the Text under Statistics/Tickets/Value,
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using Call911.Managers;
using Call911.General;

public class StatisticsPanel : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        var path = transform.Find("Statistics/Tickets/Value");
        path.GetComponentInChildren<Text>().text = GameManager.instance
           .levelData.statistics.ticketsGivenTotal.ToString();
    }

}
