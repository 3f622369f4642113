// Stand-in for the Unity engine (UnityEngine): Application, Screen, SystemInfo, QualitySettings,
// SleepTimeout, RuntimePlatform.
//
// The host sets the paths with Application.SetPaths(dataPath, persistentDataPath,
// streamingAssetsPath) and the screen size with Screen.SetResolution(width, height, fullscreen);
// it reads Application.isQuitRequested after the game called Application.Quit().
// Application.platform is the standalone player of the machine's system (never Android/iOS), so
// the game reads its Standalone bundles.
using System;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;

namespace UnityEngine
{
    public enum RuntimePlatform
    {
        OSXEditor = 0,
        OSXPlayer = 1,
        WindowsPlayer = 2,
        WindowsEditor = 7,
        IPhonePlayer = 8,
        Android = 11,
        LinuxPlayer = 13,
        LinuxEditor = 16
    }

    public static class Application
    {
        private static string s_dataPath = Path.Combine(AppContext.BaseDirectory, "Assets").Replace('\\', '/');
        private static string s_persistentDataPath = Path.Combine(Path.GetTempPath(), "unity-standin", "persistent").Replace('\\', '/');
        private static string s_streamingAssetsPath = s_dataPath + "/StreamingAssets";

        /// <summary>Host entry: where the game's Assets folder, its save folder and StreamingAssets are.</summary>
        public static void SetPaths(string dataPath, string persistentDataPath, string streamingAssetsPath)
        {
            s_dataPath = Norm(dataPath);
            s_persistentDataPath = Norm(persistentDataPath);
            s_streamingAssetsPath = streamingAssetsPath != null ? Norm(streamingAssetsPath) : s_dataPath + "/StreamingAssets";
            PlayerPrefs.ResetMemory();
        }

        private static string Norm(string p)
        {
            return Path.GetFullPath(p).Replace('\\', '/').TrimEnd('/');
        }

        public static string dataPath { get { return s_dataPath; } }

        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(s_persistentDataPath);
                return s_persistentDataPath;
            }
        }

        public static string streamingAssetsPath { get { return s_streamingAssetsPath; } }

        public static RuntimePlatform platform
        {
            get
            {
                if (RuntimeInformation.IsOSPlatform(OSPlatform.Windows))
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (RuntimeInformation.IsOSPlatform(OSPlatform.OSX))
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static bool isEditor { get { return false; } }

        public static bool isMobilePlatform { get { return false; } }

        public static int targetFrameRate { get; set; } = -1;

        public static bool runInBackground { get; set; }

        /// <summary>Set by Quit; the host reads it and ends the program.</summary>
        public static bool isQuitRequested { get; private set; }

        public static void Quit()
        {
            isQuitRequested = true;
        }

        internal static void ResetState()
        {
            isQuitRequested = false;
            targetFrameRate = -1;
            runInBackground = false;
            QualitySettings.vSyncCount = 1;
            Screen.sleepTimeout = SleepTimeout.SystemSetting;
            Debug.ResetLogger();
        }
    }

    public static class Screen
    {
        private static int s_width = 1280;
        private static int s_height = 720;

        public static int width { get { return s_width; } }

        public static int height { get { return s_height; } }

        public static bool fullScreen { get; set; }

        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;

        /// <summary>Host entry as well: the size the cameras and the game see.</summary>
        public static void SetResolution(int width, int height, bool fullscreen)
        {
            s_width = width;
            s_height = height;
            fullScreen = fullscreen;
        }
    }

    public static class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public static class QualitySettings
    {
        public static int vSyncCount { get; set; } = 1;
    }

    public static class SystemInfo
    {
        /// <summary>Stable per machine and user: a hash of the machine and user names.</summary>
        public static string deviceUniqueIdentifier
        {
            get
            {
                byte[] h = SHA1.HashData(Encoding.UTF8.GetBytes(Environment.MachineName + "/" + Environment.UserName));
                return Convert.ToHexString(h).ToLowerInvariant();
            }
        }

        public static string deviceName { get { return Environment.MachineName; } }

        public static string deviceModel { get { return RuntimeInformation.OSArchitecture.ToString(); } }

        public static string operatingSystem { get { return RuntimeInformation.OSDescription; } }
    }
}
