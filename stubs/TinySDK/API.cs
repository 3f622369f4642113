// Stand-in for TinySDK, the sign-in SDK: sign-in answers for the local user on a later frame;
// notices, tracking, role reports and the floating ball only log.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace TinySDK
{
    public enum TNNotice
    {
        BANNER,
        VIDEO,
        CUSTOM_PANEL
    }

    public enum TNGameEv
    {
        ENTER_GAME
    }

    public enum TNRet
    {
        SUCCESS,
        FAILED
    }

    public static class API
    {
        private static readonly List<KeyValuePair<int, Action>> s_pending = new List<KeyValuePair<int, Action>>();
        private static bool s_hooked;

        public static void Init(Action onLogout)
        {
            Debug.Log("TinySDK Init");
        }

        public static Hashtable GetConfig()
        {
            Hashtable config = new Hashtable();
            config["game_id"] = "1";
            config["pt_id"] = "1";
            config["refer"] = "local";
            config["sdk_version"] = "1.0";
            return config;
        }

        /// <summary>
        /// Signs in, on a later frame, the user named by the CELLWAR_USER environment variable,
        /// or else the machine's user.
        /// </summary>
        public static void SDKLogin(Action<Hashtable> onSuccess, Action<int, string> onFail)
        {
            Debug.Log("TinySDK SDKLogin");
            Later(() => onSuccess(User()));
        }

        public static void SDKSwitch(Action<Hashtable> onSuccess, Action<int, string> onFail)
        {
            Debug.Log("TinySDK SDKSwitch");
            Later(() => onSuccess(User()));
        }

        public static void ShowNoticeWithoutCB(TNNotice notice, string serverId)
        {
            Debug.Log("TinySDK ShowNoticeWithoutCB " + notice + " " + serverId);
        }

        public static void SDKTrackEv(TNGameEv ev, TNRet ret, string msg)
        {
            Debug.Log("TinySDK SDKTrackEv " + ev + " " + ret + " " + msg);
        }

        public static void SDKTrackGame(int type, Dictionary<string, string> data)
        {
            Debug.Log("TinySDK SDKTrackGame " + type + " " + data.Count + " fields");
        }

        public static void CreateRole(string roleId, string roleName, int roleLevel, string serverId, string serverName, int vipLevel, int balance, string partyName, int createTime, string extra)
        {
            Debug.Log("TinySDK CreateRole " + roleId + " " + roleName);
        }

        public static void SubmitRole(string roleId, string roleName, int roleLevel, string serverId, string serverName, int vipLevel, int balance, string partyName, int createTime, string extra)
        {
            Debug.Log("TinySDK SubmitRole " + roleId + " " + roleName);
        }

        public static void SDKHideBallView()
        {
            Debug.Log("TinySDK SDKHideBallView");
        }

        public static void SDKShowBallView()
        {
            Debug.Log("TinySDK SDKShowBallView");
        }

        public static void SDKGameExit()
        {
            Debug.Log("TinySDK SDKGameExit");
        }

        public static void Dispose()
        {
            Debug.Log("TinySDK Dispose");
        }

        private static Hashtable User()
        {
            string user = Environment.GetEnvironmentVariable("CELLWAR_USER");
            if (string.IsNullOrEmpty(user))
            {
                user = Environment.UserName;
            }
            Hashtable ht = new Hashtable();
            ht["token"] = "token-" + user;
            ht["userId"] = user;
            ht["userName"] = user;
            return ht;
        }

        /// <summary>
        /// Runs action in the player loop of a frame after this one.
        /// </summary>
        private static void Later(Action action)
        {
            if (!s_hooked)
            {
                s_hooked = true;
                PlayerLoop.Updated += RunPending;
            }
            s_pending.Add(new KeyValuePair<int, Action>(Time.frameCount, action));
        }

        private static void RunPending()
        {
            KeyValuePair<int, Action>[] due = s_pending.FindAll(p => p.Key != Time.frameCount).ToArray();
            foreach (KeyValuePair<int, Action> p in due)
            {
                s_pending.Remove(p);
                p.Value();
            }
        }
    }

    public static class HashtableHelper
    {
        public static string GetString(Hashtable ht, string key)
        {
            return Convert.ToString(ht[key]);
        }
    }
}
