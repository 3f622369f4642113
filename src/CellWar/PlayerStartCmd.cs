/*
 * When PlayerContext starts, this creates a "PlayerView" object under the context view;
 * PlayerContext maps that view to PlayerMediator.
 */
using BelriLix;
using ProtoVO;
using UnityEngine;

namespace CellWar
{
    public class PlayerStartCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            GameObject obj = new GameObject("PlayerView");
            obj.AddComponent<PlayerView>();
            // Passing false keeps the new object's local transform instead of preserving its world
            // position.
            obj.transform.SetParent(ContextView.transform, false);
        }
    }
}
