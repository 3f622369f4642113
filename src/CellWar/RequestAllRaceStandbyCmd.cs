/*
 * Command with injected signal data and monster logic; its Execute body is empty.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestAllRaceStandbyCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
    }
}
}
