/*
 * Three lifetime rules for hanging-point effects; DeathRemove is zero, the default.
 */
namespace CellWar
{
    public enum HangingPointFxLifeType
    {
        DeathRemove,
        DestroyRemove,
        PlaySkillShow,
    }
}
