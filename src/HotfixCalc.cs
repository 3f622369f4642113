/// <summary>
/// xLua's hotfix sample class. C# names it only as the parameter type of TestOutDelegate
/// (LuaSerivces.cs); its members live in the Lua samples.
/// </summary>
public class HotfixCalc
{
}
