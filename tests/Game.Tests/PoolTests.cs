/*
 * MyPoolManager's pooling, tested outside a race. Each test first clears PoolManager.Pools so that
 * pools from earlier tests do not carry over, then registers a prefab built from layout text and
 * spawns from it. One test follows AutoDespawn's timer back into the pool; the other loads a scene
 * and asks for a pool that does not exist.
 */
using PathologicalGames;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // race: road items and effects come from MyPoolManager's pool and go back to it.
    public class PoolTests : GameTest
    {
        public PoolTests() { PoolManager.Pools.Clear(); }

        /// <summary>
        /// A GameObject with the given name and a BoxCollider, parsed from PrefabLayout text.
        /// </summary>
        static GameObject Prefab(string name)
        {
            return PrefabLayout.Parse(name + ": BoxCollider");
        }

        [Fact]
        public void SpawnedItemIsDespawnedByAutoDespawnAfterItsTime()
        {
            MonoSingleton<MyPoolManager>.instance.AddToPool(Prefab("daodan").transform);
            Transform item = MonoSingleton<MyPoolManager>.instance.Spawn("daodan");
            Assert.True(item.gameObject.activeInHierarchy);
            item.gameObject.AddComponent<AutoDespawn>().InitDuration(1f);

            // 0.9 s is still under the 1 s duration; the further 0.2 s passes it.
            Run(0.9f);
            Assert.True(item.gameObject.activeSelf);
            Run(0.2f);
            Assert.False(item.gameObject.activeSelf);
            // The timer is removed on despawn, so a reused item starts without it.
            Assert.Null(item.GetComponent<AutoDespawn>());
            // back in the pool, under MyPoolManager
            Assert.Same(MonoSingleton<MyPoolManager>.instance.transform, item.parent.parent);
        }

        [Fact]
        public void PoolKeepsAcrossSceneLoadsAndUnknownNamesGiveNothing()
        {
            EngineLoop.SceneBuilders["Map1"] = () => new GameObject("Track");
            MonoSingleton<MyPoolManager>.instance.AddToPool(Prefab("hurrican").transform);
            Application.LoadLevel("Map1");
            Run(0.1f);
            Assert.NotNull(GameObject.Find("Track"));
            Assert.NotNull(MonoSingleton<MyPoolManager>.instance.Spawn("hurrican"));
            // An unknown pool name gives null and logs the error text that the next line checks.
            Assert.Null(MonoSingleton<MyPoolManager>.instance.Spawn("hurrican", "NoSuchPool"));
            Assert.Contains("pool cannt find", Debug.Errors);
        }
    }
}
