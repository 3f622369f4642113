/*
 * Forwards the signal's Lid, RaceId, level and Position to the logic's race creation request.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestCreateRaceCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestCreateRace(m_data.Lid,m_data.RaceId,m_data.level,m_data.Position);
    }
}
}
