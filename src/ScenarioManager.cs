/*
 * Singleton component whose only content is the static flag canShowUnlockedCity.
 */
using UnityEngine;
using Call911.GameLogic;
using Random = System.Random;
using Call911.General;

public class ScenarioManager : Call911.General.Singleton<ScenarioManager> {

    public static bool canShowUnlockedCity;

}
