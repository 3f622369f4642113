/*
 * On context start, loads the RankingView prefab from the prefab/ranking bundle and parents it
 * under the context's view.
 */
using UnityEngine;
using strange.extensions.context.api;
using BelriLix;

namespace CellWar
{
    public class RankingStartCmd : CmdBase
    {
        [Inject]
        public RankingServer server { get; set; }

        public override void Execute()
        {
            base.Execute();
            Singleton<LoadBundlePrefabTool>.Instance.LoadPrefab<RankingView>("prefab/ranking", "RankingView", ContextView.transform);
        }
    }
}
