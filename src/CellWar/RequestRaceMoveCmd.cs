/*
 * Asks the monster logic to move the signal's race, for player Lid, to Position.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestRaceMoveCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestRaceMove(m_data.Lid,m_data.RaceId,m_data.Position);
    }
}
}
