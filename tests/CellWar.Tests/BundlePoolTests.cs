/*
 * Builds a throwaway bundle folder under the temp directory holding one prefab written as JSON,
 * then points the application paths at that folder. It rebuilds the BundleManager singleton in
 * editor-load mode and fills a pool of two "Hit" instances. It then checks that those instances
 * stay alive and keep their in-use or pooled state across a scene load.
 */
using System.IO;
using BelriLix;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

namespace CellWar.Tests
{
    public class BundlePoolTests
    {
        /// <summary>
        /// BundleManager loads a prefab from a bundle folder (read the way it reads them in
        /// the editor layout), and a PoolManager pool hands its instances out and takes them back
        /// across a scene load.
        /// </summary>
        [Fact]
        public void PoolOfBundlePrefabLivesAcrossSceneLoad()
        {
            PlayerLoop.Reset();
            string root = Path.Combine(Path.GetTempPath(), "cellwar-b6-" + Path.GetRandomFileName());
            // The part of the path after Standalone, "prefab/fx", is the bundle name that
            // CreatePool is given below.
            string bundle = Path.Combine(root, "Resource/Assets/AssetBundle/Standalone/prefab/fx");
            Directory.CreateDirectory(bundle);
            File.WriteAllText(Path.Combine(bundle, "Hit.prefab"),
                "{ \"name\": \"Hit\", \"children\": [ { \"name\": \"Spark\", \"components\": [ { \"type\": \"UnityEngine.SphereCollider\", \"fields\": { \"radius\": 2 } } ] } ] }");
            Application.SetPaths(Path.Combine(root, "Game/Assets"), Path.Combine(root, "save"), null);

            // Despose and ReleasePool clear static state that an earlier test may have left
            // behind.
            Singleton<BundleManager>.Despose();
            BundleManager bundles = Singleton<BundleManager>.Instance;
            bundles.IsLoadInEditor = true;
            bundles.Init();
            PoolManager.ReleasePool();
            PoolManager.Init(0f, 0f, true);
            PoolManager.CreatePool("prefab/fx", "Hit", 2);

            SceneManager.LoadScene("MainScene");
            PlayerLoop.Frame(0.02f);

            GameObject first = PoolManager.TakeOut("Hit");
            GameObject second = PoolManager.TakeOut("Hit");
            Assert.True(first != null && second != null && first != second);
            Assert.True(first.activeInHierarchy);
            Assert.Equal(2f, first.transform.Find("Spark").GetComponent<SphereCollider>().radius);

            PoolManager.TakeIn(first);
            Assert.False(first.activeSelf);
            // An instance that is taken back in is parented under an object named after its asset.
            Assert.Equal("Hit", first.transform.parent.name);

            SceneManager.LoadScene("BattleScene");
            PlayerLoop.Frame(0.02f);
            Assert.True(first != null && second != null);
            Assert.True(PoolManager.HasUsed(second));
            // After the load, second is still out and first is back in the pool.
            Assert.False(PoolManager.HasUsed(first));

            PoolManager.TakeIn(second);
            // With both instances back in the pool, the next TakeOut returns first, the one that
            // was taken in earlier.
            Assert.True(PoolManager.TakeOut("Hit") == first);
            PoolManager.ReleasePool();
            Directory.Delete(root, true);
        }
    }
}
