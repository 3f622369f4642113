/*
 * Delegate marked CSharpCallLua that receives a System.Array and returns nothing.
 */
using System;
using UnityEngine;
using XLua;

namespace XLuaTest
{
    [CSharpCallLua]
    public delegate void ArrayAccess(System.Array arr);
}
