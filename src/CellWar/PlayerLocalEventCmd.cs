/*
 * Feeds one locally created PlayerAction into frame parsing as a single-action list, tagged with
 * FrameDataManager's current local frame index.
 */
using System.Collections.Generic;
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerLocalEventCmd : CmdBase
    {
        [Inject]
        public IPlayerLogic m_playerLogic { get; set; }

        /// <summary>
        /// Injected from the LocalActionSignal payload that triggered this command.
        /// </summary>
        [Inject]
        public PlayerAction playerAction { get; set; }
        public override void Execute()
        {
            List<PlayerAction> actionList = new List<PlayerAction>();
            actionList.Add(playerAction);
            m_playerLogic.FightFrameDataParse(Singleton<FrameDataManager>.Instance.LocalFrameIndex, actionList);
        }
    }
}
