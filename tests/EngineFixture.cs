using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Tests
{
    /// <summary>
    /// Each test starts on an empty engine, with its own data folder and a fixed seed.
    /// </summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string dataFolder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

        protected EngineTest()
        {
            EngineHost.Reset();
            Application.persistentDataPath = dataFolder;
            UnityEngine.Random.InitState(1);
            // A city card's click leaves the career flags set for whatever opens a level next.
            Call911.GameLogic.LevelData.isCareer = false;
            Call911.GameLogic.LevelData.careerMode = Call911.GameLogic.CareerModes.CAMPAIGN;
            Preferences.currentScenario = null;
        }

        /// <summary>
        /// The city's map, as if it had been downloaded from the content server.
        /// </summary>
        protected void copyMap(string cityId)
        {
            Directory.CreateDirectory(dataFolder + "/Maps");
            File.Copy(Application.dataPath + "/MapServer/" + cityId + ".xml", dataFolder + "/Maps/" + cityId + ".xml", true);
        }

        /// <summary>
        /// The object at the path below root, made empty where it is missing.
        /// </summary>
        protected static GameObject child(GameObject root, string path)
        {
            Transform parent = root.transform;
            foreach (string name in path.Split('/'))
            {
                Transform found = parent.Find(name);
                if (found == null)
                {
                    found = new GameObject(name).transform;
                    found.SetParent(parent, false);
                }
                parent = found;
            }
            return parent.gameObject;
        }

        /// <summary>
        /// Types the command into the developer console and gives its last answer line.
        /// </summary>
        protected static string console(string command)
        {
            EngineHost.PressKey(KeyCode.BackQuote);
            EngineHost.Frame();
            EngineHost.SetInput(GameObject.Find("Console/Canvas/ConsolePanel/InputPanel/InputField"), command);
            EngineHost.Click(GameObject.Find("Console/Canvas/ConsolePanel/InputPanel/Button"));
            string answer = GameObject.Find("Console/Canvas/ConsolePanel/TextField/Image/Message").GetComponent<Text>().text;
            EngineHost.PressKey(KeyCode.BackQuote);
            EngineHost.Frame();
            return answer.Split('\n').Last();
        }

        public void Dispose()
        {
            EngineHost.Reset();
            if (Directory.Exists(dataFolder))
            {
                Directory.Delete(dataFolder, true);
            }
        }
    }
}
