/*
 * Static path constants for asset bundles: an Android APK streaming-assets URL, three platform
 * folder names, and per-platform debug bundle folders built from those names.
 */
using UnityEngine;

namespace CellWar
{
    public class AssetPath
    {
        // platform sub folder
        public static readonly string StreamingAssetsPath  = "jar:file://" + UnityEngine.Application.dataPath + "!/assets";
        public static readonly string Standalone = "Standalone";
        public static readonly string Android = "Android";
        public static readonly string IOS = "IOS";

        /// <summary>
        /// For example, DebugABAndroidPath is "AssetBundle/Android/".
        /// </summary>
        public static readonly string DebugABStandalonePath = "AssetBundle/" + Standalone + "/";
        public static readonly string DebugABAndroidPath = "AssetBundle/" + Android + "/";
        public static readonly string DebugABIOSPath = "AssetBundle/" + IOS + "/";

        //打包时AssetDatabase操作资源的路径头
        public static readonly string ABDesPath = "AssetBundleDes/";
    }
}
