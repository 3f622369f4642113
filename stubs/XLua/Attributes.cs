// Stand-in for xLua: the marking attributes the game's files carry. The stand-in needs no
// generated code, so they only mark.
using System;

namespace XLua
{
    /// <summary>
    /// Marks a delegate or interface that C# calls into Lua through.
    /// </summary>
    [AttributeUsage(AttributeTargets.Delegate | AttributeTargets.Interface)]
    public class CSharpCallLuaAttribute : Attribute
    {
    }

    /// <summary>
    /// Marks a type that Lua calls.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum | AttributeTargets.Interface)]
    public class LuaCallCSharpAttribute : Attribute
    {
        private GenFlag m_flag;

        public LuaCallCSharpAttribute(GenFlag flag = GenFlag.No)
        {
            m_flag = flag;
        }
    }
}
