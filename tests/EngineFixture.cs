using System;
using System.IO;
using UnityEngine;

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
