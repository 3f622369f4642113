/*
 * Loads BattleUIView from the prefab/battle bundle under the context view and adds BattleView,
 * which BattleContext mediates with BattleMediator.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BattleStartCmd : CmdBase
    {
        public override void Execute()
        {
			Debug.Log("开启战斗UI界面");
            GameObject p_bv = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "BattleUIView", ContextView.transform);
            p_bv.AddComponent<BattleView>();
        }
    }
}
