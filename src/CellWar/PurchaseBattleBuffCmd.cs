/*
 * Forwards a buff purchase to the injected monster logic with the signal's Lid, Id and Index.
 */
using BelriLix;
using CellWar;

namespace CellWar
{
public class PurchaseBattleBuffCmd : CmdBase
{
    [Inject]
    public MvcSignalData m_data { get; set; }

    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.PurchaseBattleBuff(m_data.Lid,m_data.Id,m_data.Index);
    }
}
}
