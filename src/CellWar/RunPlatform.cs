/*
 * Three run platforms; Android is zero and therefore the default value.
 */
namespace CellWar
{
    public enum RunPlatform
    {
        Android,
        Standalone,
        IOS,
    }
}
