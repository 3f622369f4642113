/*
 * Lists five battle stages; None is zero, so fresh fields start there.
 */
namespace CellWar
{
    public enum BattleStage
    {
        None,
        Normal,
        DoubleAsset,
        KingWarUIAni,
        KingWar,
    }
}
