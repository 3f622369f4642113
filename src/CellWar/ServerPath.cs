using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Picks server addresses by the current run mode.
    /// </summary>
    public class ServerPath
    {
        /// <summary>
        /// These addresses are empty here, so callers get an empty string unless they are set
        /// elsewhere.
        /// </summary>
        public static readonly string DebugGameServerPath = string.Empty;
        public static readonly string ReleaseGameServerPath = string.Empty;
        public static readonly string DebugBattleServerPath = string.Empty;
        public static readonly string ReleaseBattleServerPath = string.Empty;
        public const string sdkLoginServerPath = "https://auth.example/authentication";

        public static string GetLoginServerPath()
        {
            return sdkLoginServerPath;
        }

        /// <summary>
        /// Any mode other than Release falls back to the debug address.
        /// </summary>
        public static string GetGameServerPath()
        {
            if (AppSetting.Instance.AppRunModel == AppMode.Release)
            {
                return ReleaseGameServerPath;
            }
            return DebugGameServerPath;
        }

        /// <summary>
        /// Uses the same mode rule as the game server: only Release gets the release address.
        /// </summary>
        public static string GetFightServerPath()
        {
            if (AppSetting.Instance.AppRunModel == AppMode.Release)
            {
                return ReleaseBattleServerPath;
            }
            return DebugBattleServerPath;
        }
    }
}
