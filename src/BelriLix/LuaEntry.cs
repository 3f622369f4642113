/*
 * Hosts a Lua script on a GameObject. LoadLuaCode runs the script in its own environment table and
 * pulls out its Awake, Start, Update, UpdatePerSecond and OnDestroy functions. The Unity callbacks
 * then forward to whichever of these exist. All instances share one LuaEnv and one timer for
 * calling Tick.
 */
using System;

using UnityEngine;

using MonoEngine;

using XLua;

namespace BelriLix
{
    /// <summary>
    /// 所有Lua脚本的入口
    /// </summary>
    public class LuaEntry : MonoBehaviourBase
    {
        /// <summary>
        /// Static, so every LuaEntry runs its script in the same Lua VM, and only the per-script
        /// environment tables keep top-level names apart.
        /// </summary>
        internal static LuaEnv LuaEnv = new LuaEnv();

        /// <summary>
        /// 所有Lua内存分配的时间间隔
        /// </summary>
        internal const float GCInterval = 1;//1 second
        /// <summary>
        /// Also static, so Tick runs about once per interval across all instances, not once per
        /// instance.
        /// </summary>
        internal static float lastGCTime = 0;

        private Action luaStart;
        private Action luaUpdate;
        private Action luaOnDestroy;
        public Action luaUpdatePerSecond;
        private XLua.LuaTable scriptEnv;

        private void Awake() {
        }

        public void LoadLuaCode(string text, string luaFileName=null)
        {
            //一环一环设置的index function很搞人。。。来个狠的！
            //Add LuaEnv._G
            scriptEnv = LuaEnv.NewTable();
            //Add __index from _G
            XLua.LuaTable meta = LuaEnv.NewTable();
            // Names missing from scriptEnv are looked up in the global table, while assignments
            // made by the script land in scriptEnv itself.
            meta.Set("__index", LuaEnv.Global);
            scriptEnv.SetMetaTable(meta);
            meta.Dispose();
            
            scriptEnv.Set("monoSelf", this);
            scriptEnv.Set("gameObject", gameObject);
            scriptEnv.Set("transform", transform);
            scriptEnv.Set("updatePerSecondFrequency", updatePerSecondFrequency);

            LuaEnv.DoString(text, luaFileName, scriptEnv);

            // Awake is not stored; it runs once, right after the script loads. Any function the
            // script does not define comes back null and is skipped.
            Action luaAwake = scriptEnv.Get<Action>("Awake");
            scriptEnv.Get("Start", out luaStart);
            scriptEnv.Get("Update", out luaUpdate);
            scriptEnv.Get("UpdatePerSecond", out luaUpdatePerSecond);
            scriptEnv.Get("OnDestroy", out luaOnDestroy);

            if (luaAwake != null)
            {
                luaAwake();
            }
        }

        // Use this for initialization
        void Start()
        {
            // luaStart is only set by LoadLuaCode, so a script loaded after Unity has called Start
            // never has its Start run.
            if (luaStart != null)
            {
                luaStart();
            }

        }

        // Update is called once per frame
        protected override void Update()
        {
            if (luaUpdate != null)
                luaUpdate();

            // With lastGCTime at 10.0 and Time.time at 11.02, the gap of 1.02 exceeds 1, so Tick
            // runs and lastGCTime becomes 11.02.
            if ((Time.time - lastGCTime) > GCInterval)
            {
                LuaEnv.Tick();
                lastGCTime = Time.time;
            }
        }

        protected override void UpdatePerSecond()
        {
            base.UpdatePerSecond();
            if (luaUpdatePerSecond != null) luaUpdatePerSecond();
        }

        // Use this for OnDestroy
        void OnDestroy()
        {
            if (luaOnDestroy != null)
            {
                luaOnDestroy();
            }
            luaOnDestroy = null;
            luaUpdate = null;
            luaStart = null;
            // Disposed after the OnDestroy hook, which may still read the environment.
            if (scriptEnv != null)
            {
                scriptEnv.Dispose();
            }
        }

    }
}
