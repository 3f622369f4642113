/*
 * Delegates that check or convert the Lua value at idx in L.
 */
using System;

namespace XLua
{
    public delegate bool ObjectCheck(IntPtr L, int idx);

    public delegate object ObjectCast(IntPtr L, int idx, object target);
}
