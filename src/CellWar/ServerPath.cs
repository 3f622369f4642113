using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// Picks server addresses by the current run mode.
    /// </summary>
    public class ServerPath
    {
        /// <summary>
        /// Each address comes from the shipped settings file Resources/serverpath.json under its
        /// field name; an address the file does not name keeps the value written here.
        /// </summary>
        public static readonly string DebugGameServerPath = Setting("DebugGameServerPath", string.Empty);
        public static readonly string ReleaseGameServerPath = Setting("ReleaseGameServerPath", string.Empty);
        public static readonly string DebugBattleServerPath = Setting("DebugBattleServerPath", string.Empty);
        public static readonly string ReleaseBattleServerPath = Setting("ReleaseBattleServerPath", string.Empty);
        public const string sdkLoginServerPath = "https://auth.example/authentication";
        private static LitJson.JsonData m_setting;

        /// <summary>
        /// Reads the settings file once, on the first address asked for.
        /// </summary>
        private static string Setting(string key, string value)
        {
            if (m_setting == null)
            {
                TextAsset file = Resources.Load<TextAsset>("serverpath");
                m_setting = file != null ? LitJson.JsonMapper.ToObject(file.text) : new LitJson.JsonData();
            }
            return m_setting.ContainsKey(key) ? (string)m_setting[key] : value;
        }

        public static string GetLoginServerPath()
        {
            return Setting("sdkLoginServerPath", sdkLoginServerPath);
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
