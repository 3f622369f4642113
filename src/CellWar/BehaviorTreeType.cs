/*
 * Names behavior-tree kinds an entity may run; None is the zero default.
 */
namespace CellWar
{
    public enum BehaviorTreeType
    {
        None,
        SimpleMove,
        SimpleAttack,
        BuildingAttack,
        Standby,
        Normal,
    }
}
