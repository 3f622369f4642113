/*
 * Lets C# call Open and Close on a Lua-implemented system through XLua.
 */
using XLua;

namespace BelriLix
{
    [CSharpCallLua]
    public interface LuaSystem
    {
        void Open();
        void Close();
    }
}
