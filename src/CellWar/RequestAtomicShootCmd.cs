/*
 * Sends the injected entity id to the monster logic as an atomic shoot request.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestAtomicShootCmd : CmdBase
{
    [Inject]
    public int EntityId { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestAtomicShoot(EntityId);
    }
}
}
