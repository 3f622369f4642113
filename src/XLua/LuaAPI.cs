using System;
#if (UNITY_WSA && !UNITY_EDITOR)
#endif


using LuaCSFunction = XLua.LuaDLL.lua_CSFunction;
using System.Collections.Generic;

namespace XLua
{
    public interface GenConfig
    {
        List<Type> LuaCallCSharp { get; }
        List<Type> CSharpCallLua { get; }
        List<List<string>> BlackList { get; }
    }

    public interface ReflectionConfig
    {
        List<Type> ReflectionUse { get; }
    }

    public interface GCOptimizeConfig
    {
        List<Type> TypeList { get; }
        Dictionary<Type, List<string>> AdditionalProperties { get; }
    }
}
