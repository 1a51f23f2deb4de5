/*
 * Exercises engine-level helpers through a hosted engine: the MainCamera singleton and its drift
 * toward a destination, NiceDictionary's add, overwrite and missing-key rules, and child traversal
 * and destroyed-object checks on GameObjects. Each test builds its own objects and advances frames
 * or seconds through EngineHost so that deferred work runs.
 */
using System.Collections.Generic;
using Assets.Scripts.General;
using Call911.General;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class GeneralTests : EngineTest
    {
        [Fact]
        public void LaterSingletonReplacesTheOlderAndDestroysItsObject()
        {
            GameObject first = new GameObject("first");
            first.AddComponent<MainCamera>();
            GameObject second = new GameObject("second");
            MainCamera newer = second.AddComponent<MainCamera>();

            Assert.Same(newer, MainCamera.instance);
            // Unity overloads == so a destroyed object compares equal to null; the second camera's
            // arrival destroyed the first one's GameObject.
            Assert.True(first == null);
            // A third camera takes over the instance, and destroying it immediately leaves the
            // instance null.
            Object.DestroyImmediate(new GameObject("third").AddComponent<MainCamera>().gameObject);
            Assert.Null(MainCamera.instance);
        }

        [Fact]
        public void MenuCameraDriftsTowardItsDestinationWithinItsBox()
        {
            MainCamera camera = new GameObject("camera").AddComponent<MainCamera>();
            camera.transform.position = new Vector3(0, 1, -40);
            camera.dest = new Vector3(5, 1, -40);

            // Traced: x starts at 0 and is 0.5 after half a second, then is 1 after two more
            // seconds instead of nearer 5, so the movement stops at a limit of 1 on x.
            EngineHost.RunSeconds(0.5f);
            Assert.Equal(0.5f, camera.transform.position.x, 2);
            EngineHost.RunSeconds(2f);
            Assert.Equal(1f, camera.transform.position.x, 2);
        }

        [Fact]
        public void NiceDictionaryKeepsTheFirstValueAndNamesAMissingKey()
        {
            var dictionary = new NiceDictionary<string, int>();
            dictionary.Add("a", 1);
            // A duplicate Add keeps the first value without throwing; only the indexer overwrites.
            dictionary.Add("a", 2);
            Assert.Equal(1, dictionary["a"]);
            dictionary["a"] = 3;
            Assert.Equal(3, dictionary["a"]);

            var missing = Assert.Throws<NiceKeyNotFoundException<string>>(() => dictionary["b"]);
            Assert.Equal("b", missing.Key);
        }

        [Fact]
        public void DestroyedComponentsCountAsNullAndInactiveChildrenAreSkipped()
        {
            GameObject parent = new GameObject("parent");
            GameObject child = new GameObject("child");
            child.transform.SetParent(parent.transform);
            MainCamera camera = child.AddComponent<MainCamera>();
            child.SetActive(false);

            var found = new List<MainCamera>();
            parent.PerformActionOnChildren<MainCamera>(found.Add);
            Assert.Empty(found);
            parent.PerformActionOnChildren<MainCamera>(found.Add, true);
            Assert.Single(found);

            // Object.Destroy is deferred, so the component still exists until a frame runs.
            Object.Destroy(camera);
            Assert.False(camera.IsNull());
            EngineHost.Frame();
            Assert.True(camera.IsNull());
        }
    }
}
