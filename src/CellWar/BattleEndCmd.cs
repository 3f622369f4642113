/*
 * Logs that the battle module is closing and releases the prefab/battle bundle the battle views
 * load from.
 */
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BattleEndCmd : CmdBase
    {
        /// <summary>
        /// 关闭上下文
        /// </summary>
        public override void Execute()
        {
            Debug.Log("关闭战斗模块");
            Singleton<BundleManager>.Instance.ReleaseAsset("prefab/battle");
        }
    }
}
