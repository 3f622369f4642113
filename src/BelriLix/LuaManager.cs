namespace BelriLix
{
    /// <summary>
    /// Lua script settings.
    /// </summary>
    public class LuaManager : Singleton<LuaManager>
    {
        /// <summary>
        /// Whether Lua scripts come from the asset bundles (release) rather than loose files.
        /// </summary>
        public bool IsLoadBundle { get; set; }
    }
}
