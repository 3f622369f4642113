/*
 * Requests a race evolution from the monster logic using the injected player id and race id, each
 * bound separately.
 */
using UnityEngine;
using BelriLix;
using CellWar;

namespace CellWar
{
public class RequestRaceEvolutionCmd : CmdBase
{
    [Inject]
    public long playerId { get; set; }

    [Inject] public int raceId { get; set; }
    [Inject]
    public IMonsterLogic m_logic { get; set; }

    public override void Execute()
    {
        m_logic.RequestRaceEvolution(playerId, raceId);
    }
}
}
