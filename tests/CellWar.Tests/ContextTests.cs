using System;
using System.IO;
using BelriLix;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace CellWar.Tests
{
    public class ContextTests
    {
        /// <summary>
        /// At boot AppSetting opens the loading screen through ContextManager: its start command
        /// unpacks the shipped loadassets archive and loads LoadAssetsView under the bottom
        /// canvas, where LoadAssetsMediator joins it to the progress signals. When the boot step
        /// ends the screen is closed and its end command releases the LoadAssetsView bundle.
        /// </summary>
        [Fact]
        public void LoadingScreenOpensUnderItsCanvasAndItsEndCommandRunsOnClose()
        {
            GameRun.Quit();
            string root = Path.Combine(Path.GetTempPath(), "cellwar-context-" + Guid.NewGuid().ToString("N"));
            string zips = Path.Combine(root, "Assets", "StreamingAssets", "AssetBundleZip", "Standalone");
            Directory.CreateDirectory(zips);
            File.Copy(Path.Combine(GameRun.Repo(), "src", "Game", "Assets", "StreamingAssets", "AssetBundleZip", "Standalone", "loadassets.zip"),
                Path.Combine(zips, "loadassets.zip"));
            Application.SetPaths(Path.Combine(root, "Assets"), Path.Combine(root, "persistent"), null);
            Screen.SetResolution(1280, 720, false);

            // Something else holds the bundle the end command releases.
            Singleton<BundleManager>.Instance.Init();
            GameObject held = Singleton<BundleManager>.Instance.LoadAsset<GameObject>("LoadAssetsView", "LoadAssetsView");

            new GameObject("EventSystem").AddComponent<EventSystem>();
            new GameObject("AppSetting").AddComponent<AppSetting>();
            Transform canvas = Singleton<ContextManager>.Instance.BottomUICanvas;
            Transform view = null;
            for (int i = 0; i < 10 && view == null; i++)
            {
                PlayerLoop.Frame(0.03f);
                view = canvas.Find("LoadAssetsEntry/LoadAssetsView");
            }

            Assert.NotNull(view);
            Assert.NotNull(view.GetComponent<LoadAssetsMediator>());
            LoadAssetsSignal signal = Singleton<LoadAssetsSignal>.Instance;
            signal.InitProgress.Dispatch(string.Empty, 2);
            signal.UpdateProgress.Dispatch(1, 2);
            Assert.Equal("25%", view.Find("Progress/ProgressText").GetComponent<Text>().text);
            Assert.True(held != null);

            for (int i = 0; i < 10 && canvas.Find("LoadAssetsEntry") != null; i++)
            {
                PlayerLoop.Frame(0.03f);
            }

            Assert.Null(canvas.Find("LoadAssetsEntry"));
            Assert.True(held == null);
            Directory.Delete(root, true);
        }
    }
}
