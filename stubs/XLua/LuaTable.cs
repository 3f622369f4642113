// Stand-in for xLua: Lua tables as C# sees them (LuaBase, LuaTable), over MoonSharp tables.
using System;
using MoonSharp.Interpreter;

namespace XLua
{
    public abstract class LuaBase : IDisposable
    {
        /// <summary>
        /// Drops the C# handle; Lua keeps the value while it references it.
        /// </summary>
        public virtual void Dispose()
        {
        }
    }

    public class LuaTable : LuaBase
    {
        private readonly Script m_script;

        internal LuaTable(Script script, Table table)
        {
            m_script = script;
            Table = table;
        }

        internal Table Table { get; private set; }

        public void Set<TKey, TValue>(TKey key, TValue value)
        {
            Table.Set(ToLua(key), ToLua(value));
        }

        public TValue Get<TValue>(string key)
        {
            Get(key, out TValue value);
            return value;
        }

        /// <summary>
        /// Reads key; a Lua function read as an Action calls that function.
        /// </summary>
        public void Get<TKey, TValue>(TKey key, out TValue value)
        {
            DynValue v = Table.Get(ToLua(key));
            if (v.IsNil())
            {
                value = default(TValue);
            }
            else if (typeof(TValue) == typeof(Action) && v.Type == DataType.Function)
            {
                value = (TValue)(object)(Action)(() => m_script.Call(v));
            }
            else
            {
                value = v.ToObject<TValue>();
            }
        }

        public void SetMetaTable(LuaTable metaTable)
        {
            Table.MetaTable = metaTable.Table;
        }

        private DynValue ToLua(object o)
        {
            LuaTable table = o as LuaTable;
            return table != null ? DynValue.NewTable(table.Table) : DynValue.FromObject(m_script, o);
        }
    }
}
