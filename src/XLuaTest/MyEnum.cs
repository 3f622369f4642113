/*
 * Two-member enum marked LuaCallCSharp with GenFlag.No.
 */
using XLua;

namespace XLuaTest
{
    [LuaCallCSharp(GenFlag.No)]
    public enum MyEnum
    {
        E1,
        E2
    }
}
