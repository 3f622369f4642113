/*
 * Declares a struct, an enum and an interface. The enum and interface carry LuaCallCSharp with
 * GenFlag.No.
 */
using UnityEngine;
using System.Runtime.CompilerServices;
using XLua;


namespace Tutorial
{
    public struct Param1
    {
        public int x;
        public string y;
    }

    [LuaCallCSharp(XLua.GenFlag.No)]
    public enum TestEnum
    {
        E1,
        E2
    }

    [LuaCallCSharp(XLua.GenFlag.No)]
    public interface ICalc
    {
        int add(int a, int b);
    }
}
