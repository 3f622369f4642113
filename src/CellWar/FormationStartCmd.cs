/*
 * Runs on every StartFormationBuffSignal dispatch, loading FormationView from the prefab/battle
 * bundle under the context view and adding its component.
 */
using BelriLix;
using UnityEngine;
using UnityEngine.UI;

namespace CellWar
{
    public class FormationStartCmd : CmdBase
    {
        public override void Execute()
        {
            Debug.Log("开启阵型buffUI界面");
            GameObject p_bv = Singleton<LoadBundlePrefabTool>.Instance.LoadPrefabGameObject("prefab/battle", "FormationView", ContextView.transform);
            p_bv.AddComponent<FormationView>();
        }
    }
}
