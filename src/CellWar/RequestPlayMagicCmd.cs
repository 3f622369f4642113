/*
 * Forwards the signal's Lid, Id and Position to the monster logic to play a magic skill.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestPlayMagicCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestPlayMagicSkill(m_data.Lid,m_data.Id,m_data.Position);
    }
}
}
