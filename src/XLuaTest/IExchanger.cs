/*
 * Interface marked CSharpCallLua with one exchange method taking a System.Array.
 */
using System;
using XLua;

namespace XLuaTest
{
    [CSharpCallLua]
    public interface IExchanger
    {
        void exchange(System.Array arr);
    }
}
