/*
 * On context end, releases the prefab/ranking bundle that the start command loaded the view from.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;

namespace CellWar
{
    public class RankingEndCmd : CmdBase
    {
        public override void Execute()
        {
            base.Execute();
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/ranking");
        }
    }
}
