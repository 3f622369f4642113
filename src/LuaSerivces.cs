/*
 * XLua hooks: a struct passed as a Lua table, and a delegate bound to Lua.
 */
using XLua;

[GCOptimize(OptimizeFlag.PackAsTable)]
public struct PushAsTableStruct
{
    public int x;
    public int y;
}

[CSharpCallLua]
public delegate int TestOutDelegate(HotfixCalc calc, int a, out double b, ref string c);
