namespace Player
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using Call911.GUI;
    using UnityEngine;
    using UnityEngine.UI;
    using Object = UnityEngine.Object;

    /// <summary>
    /// The start: opens the game on the Menu scene and plays the host actions read from standard
    /// input, one a line, running a few frames after each. The game's log is the output. Random
    /// numbers start from a fixed seed, so a session replays alike.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Game time run after each action: a few frames.
        /// </summary>
        private const float Settle = 0.2f;

        public static void Main()
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            UnityEngine.Random.InitState(1);
            Scenes.SceneBuilder.RegisterScenes();
            EngineHost.StartScene("Menu");
            EngineHost.RunSeconds(Settle);
            string line;
            while (!EngineHost.quitRequested && (line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0 || line.StartsWith("#"))
                {
                    continue;
                }
                Console.WriteLine("> " + line);
                try
                {
                    Act(line);
                }
                catch (Exception e)
                {
                    Console.WriteLine("! " + e.Message);
                }
                EngineHost.RunSeconds(Settle);
            }
        }

        /// <summary>
        /// click PATH, drag FROM TO, type PATH TEXT, key NAME, mouse X Y [left|right], wait
        /// SECONDS, screen. A path with spaces is written in double quotes.
        /// </summary>
        private static void Act(string line)
        {
            string verb = Next(ref line);
            switch (verb)
            {
                case "click":
                    Report(EngineHost.Click(Find(Next(ref line))), "nothing there takes a click");
                    break;
                case "drag":
                    Report(EngineHost.Drag(Find(Next(ref line)), Find(Next(ref line))), "nothing there can be dragged");
                    break;
                case "type":
                    Report(EngineHost.SetInput(Find(Next(ref line)), line), "no input field there");
                    break;
                case "key":
                    EngineHost.PressKey((KeyCode)Enum.Parse(typeof(KeyCode), Next(ref line), true));
                    EngineHost.Frame();
                    break;
                case "mouse":
                    EngineHost.SetMouse(new Vector3(float.Parse(Next(ref line), CultureInfo.InvariantCulture), float.Parse(Next(ref line), CultureInfo.InvariantCulture), 0f));
                    if (line.Length > 0)
                    {
                        string button = Next(ref line);
                        if (button != "left" && button != "right")
                        {
                            Console.WriteLine("! unknown button " + button);
                            break;
                        }
                        EngineHost.PressMouse(button == "left" ? 0 : 1);
                        EngineHost.Frame();
                    }
                    break;
                case "wait":
                    EngineHost.RunSeconds(float.Parse(Next(ref line), CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    Screen();
                    break;
                default:
                    Console.WriteLine("! unknown action " + verb);
                    break;
            }
        }

        private static void Report(bool done, string otherwise)
        {
            if (!done)
            {
                Console.WriteLine("! " + otherwise);
            }
        }

        /// <summary>
        /// Takes the first word, or a double-quoted run, off the line.
        /// </summary>
        private static string Next(ref string line)
        {
            line = line.TrimStart();
            int end = line.StartsWith("\"") ? line.IndexOf('"', 1) : line.IndexOf(' ');
            string word = end < 0 ? line.Trim('"') : line.Substring(0, end + (line.StartsWith("\"") ? 1 : 0)).Trim('"');
            line = end < 0 ? string.Empty : line.Substring(end + 1).TrimStart();
            return word;
        }

        /// <summary>
        /// The active object at a path of names from a scene root; "Name[2]" is the third active
        /// child of that name.
        /// </summary>
        private static GameObject Find(string path)
        {
            GameObject found = null;
            foreach (string part in path.Split('/'))
            {
                int bracket = part.IndexOf('[');
                string name = bracket < 0 ? part : part.Substring(0, bracket);
                int index = bracket < 0 ? 0 : int.Parse(part.Substring(bracket + 1).TrimEnd(']'));
                IEnumerable<GameObject> candidates = found == null
                    ? Object.FindObjectsOfType<Transform>().Where(t => t.parent == null).Select(t => t.gameObject)
                    : found.transform.Cast<Transform>().Select(t => t.gameObject);
                found = candidates.Where(go => go.name == name && go.activeInHierarchy).ElementAtOrDefault(index);
                if (found == null)
                {
                    throw new ArgumentException("no active object at " + path);
                }
            }
            return found;
        }

        /// <summary>
        /// Every active text with its path, then the open windows.
        /// </summary>
        private static void Screen()
        {
            foreach (Text text in Object.FindObjectsOfType<Text>().Where(t => t.enabled && !string.IsNullOrEmpty(t.text)))
            {
                Console.WriteLine(PathOf(text.transform) + ": " + text.text.Replace("\n", " | "));
            }
            IEnumerable<Transform> windows = Object.FindObjectsOfType<BaseWindow>().Select(w => w.transform)
                .Concat(Object.FindObjectsOfType<Canvas>().Select(c => c.transform));
            Console.WriteLine("windows: " + string.Join(", ", windows.Select(PathOf).Distinct()));
        }

        private static string PathOf(Transform t)
        {
            return t.parent == null ? t.name : PathOf(t.parent) + "/" + t.name;
        }
    }
}
