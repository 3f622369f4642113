/*
 * Fight modes held as distinct bits, so several can be OR-combined in one value.
 */
namespace CellWar
{
    public enum FightModel
    {
        Normal = 1 << 0,
        LockFrame = 1 << 1,
        PlayBack = 1 << 2,
        NoRender = 1 << 3,
    }
}
