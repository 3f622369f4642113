/*
 * Asks the monster logic to create a monster from the signal's RaceId and Id.
 */
using  BelriLix;
using CellWar;

namespace CellWar
{
public class RequestCreateMonsterCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestCreateMonster(m_data.RaceId,m_data.Id);
    }
}
}
