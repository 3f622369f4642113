// Stand-in for xLua: the Lua runtime (LuaEnv), handing on to the MoonSharp interpreter.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
    /// <summary>
    /// One Lua state: its globals, new tables and the running of chunks.
    /// </summary>
    public class LuaEnv : IDisposable
    {
        private Script m_script;

        static LuaEnv()
        {
            // C# objects handed to Lua (gameObject, transform...) are exposed by reflection.
            UserData.RegistrationPolicy = MoonSharp.Interpreter.Interop.InteropRegistrationPolicy.Automatic;
        }

        public LuaEnv()
        {
            m_script = new Script();
            // A script's print goes to the engine's log.
            m_script.Options.DebugPrint = s => UnityEngine.Debug.Log(s);
            Global = new LuaTable(m_script, m_script.Globals);
        }

        public LuaTable Global { get; private set; }

        public LuaTable NewTable()
        {
            return new LuaTable(m_script, new Table(m_script));
        }

        /// <summary>
        /// Runs chunk with env (or the globals) as its environment and returns its results.
        /// </summary>
        public object[] DoString(string chunk, string chunkName = "chunk", LuaTable env = null)
        {
            DynValue result = m_script.DoString(chunk, env == null ? null : env.Table, chunkName);
            if (result.Type == DataType.Tuple)
            {
                return Array.ConvertAll(result.Tuple, v => v.ToObject());
            }
            return result.IsVoid() ? null : new object[] { result.ToObject() };
        }

        /// <summary>
        /// xLua frees here the C# objects Lua has let go; the managed interpreter leaves that to
        /// the garbage collector.
        /// </summary>
        public void Tick()
        {
        }

        public void Dispose()
        {
            m_script = null;
        }
    }
}
