/*
 * Single-byte struct marked GCOptimize and LuaCallCSharp with GenFlag.No.
 */
using XLua;

namespace XLuaTest
{
    [GCOptimize]
    [LuaCallCSharp(GenFlag.No)]
    public struct Pedding
    {
        public byte c;
    }
}
