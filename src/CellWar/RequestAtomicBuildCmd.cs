/*
 * Passes the signal's Lid and Id to the monster logic's atomic build request.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestAtomicBuildCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestAtomicBuild(m_data.Lid,m_data.Id);
    }
}
}
