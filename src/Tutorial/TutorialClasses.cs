/*
 * XLua tutorial types: a base class whose static and instance members log their values, and
 * extension methods Lua can call as members. GenFlag.No marks them for reflection access without
 * generated wrappers.
 */
using UnityEngine;
using System;

namespace Tutorial
{
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class BaseClass
    {
        /// <summary>
        /// Static field shared by every instance; BSFunc logs its current value.
        /// </summary>
        public static int BSF = 1;
        public int BMF { get; set; }

        public static void BSFunc()
        {
            UnityEngine.Debug.Log("Driven Static Func, BSF = " + BSF);
        }

        public void BMFunc()
        {
            UnityEngine.Debug.Log("Driven Member Func, BMF = " + BMF);
        }
    }

    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public static class DrivenClassExtensions
    {
        public static int GetSomeData(this DrivenClass obj)
        {
            UnityEngine.Debug.Log("GetSomeData ret = " + obj.DMF);
            return obj.DMF;
        }

        public static int GetSomeBaseData(this BaseClass obj)
        {
            UnityEngine.Debug.Log("GetSomeBaseData ret = " + obj.BMF);
            return obj.BMF;
        }

        public static void GenericMethodOfString(this DrivenClass obj)
        {
            obj.GenericMethod<string>();
        }
    }
}
