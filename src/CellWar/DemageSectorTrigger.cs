/*
 * Declares a damage trigger that adds nothing to DemageTrigger.
 */
namespace CellWar
{
    public class DemageSectorTrigger : DemageTrigger
    {
    }
}
