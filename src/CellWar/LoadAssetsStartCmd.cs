/*
 * Shows the loading screen when the context starts. It reads the loadassets bundle from the
 * persistent bundle folder and instantiates that bundle's LoadAssetsView prefab under the context
 * root, adding a LoadAssetsView component. If the bundle file is absent, it first decompresses the
 * platform's zipped copy from streaming assets into that folder, in a coroutine run on AppSetting.
 * The same load then happens in the completion callback.
 */
using BelriLix;
using MonoEngine;
using MonoEngine.FileTool;
using System;
using System.IO;
using UnityEngine;

namespace CellWar
{
    public class LoadAssetsStartCmd : CmdBase
    {
        public LoadAssetsStartCmd()
        {
        }

        public override void Execute()
        {
            string path = Application.persistentDataPath + "/" + AssetPath.ABDesPath + "loadassets";
            if (File.Exists(path))
            {
                AssetBundle ab =  AssetBundle.LoadFromFile(path);
                GameObject go = GameObject.Instantiate(ab.LoadAsset<GameObject>("LoadAssetsView"));
                go.transform.SetParent(ContextView.transform, false);
                // Strips Unity's "(Clone)" suffix so the object keeps the prefab's name.
                go.name = go.name.Replace("(Clone)", string.Empty);
                go.AddComponent<LoadAssetsView>();
            }
            else
            {
                string assetPath = Application.streamingAssetsPath + "/AssetBundleZip/" + AppSetting.Instance.platform + "/loadassets.zip";
                string abDesPath = Application.persistentDataPath + "/" + AssetPath.ABDesPath;
                // The destination folder has to exist before decompression writes into it.
                if (!Directory.Exists(abDesPath))
                {
                    Directory.CreateDirectory(abDesPath);
                }
                if (File.Exists(assetPath))
                {
                    AppSetting.Instance.StartCoroutine(FileHelper.GZipDecompressAsyn(assetPath, abDesPath, null, () =>
                     {
                         // Loads the original path again, so this relies on the archive extracting
                         // a file named loadassets into abDesPath.
                         AssetBundle ab = AssetBundle.LoadFromFile(path);
                         var obj = ab.LoadAsset<GameObject>("LoadAssetsView");
                         GameObject go = GameObject.Instantiate(obj);
                         go.transform.SetParent(ContextView.transform, false);
                         go.name = go.name.Replace("(Clone)", string.Empty);
                         go.AddComponent<LoadAssetsView>();
                     })); 
                }
            }
        }
    }
}
