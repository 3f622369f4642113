/*
 * Signature of a C# function given a Lua state pointer, returning int.
 */
using System;

namespace XLua.LuaDLL
{
    public delegate int lua_CSFunction(IntPtr L);
}
