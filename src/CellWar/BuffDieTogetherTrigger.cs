/*
 * Shows a lasting effect on its owner while active and, when the owner dies, kills every other
 * monster in the owner's destiny group. The effect's render ID is kept from InternalEnter so that
 * AfterDie can remove it.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 阴阳相隔
    /// </summary>
    public class BuffDieTogetherTrigger : BuffTrigger
    {
        private string _fxBundleName;
        private string _fxAssetName;
        private int _mid;
        private readonly Dictionary<float, float> _fxInfo = new Dictionary<float, float>();
        private readonly List<MonsterSessionData> _tmpMonsters = new List<MonsterSessionData>();
        protected override void OnInit(Queue<string> args)
        {
            _fxBundleName = args.Dequeue();
            _fxAssetName = args.Dequeue();
            // Uses the same size_scale pairs split by '|' as the death-immune trigger; unmatched
            // body sizes play at scale one.
            var fxInfo = args.Dequeue().Split('|');
            foreach (var t in fxInfo)
            {
                var strInfo = t.Split('_');
                _fxInfo[float.Parse(strInfo[0], CultureInfo.InvariantCulture)] = float.Parse(strInfo[1], CultureInfo.InvariantCulture);
            }
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            float scale;
            var s = Vector3.one;
            if (_fxInfo.TryGetValue(iData.SelfSessionData.ConfigData.BodySize, out scale))
            {
                s = new Vector3(scale, scale, scale);
            }
            _mid = PlayFx(_fxBundleName, _fxAssetName, iData.SelfTransform, iData.SelfSessionData.ConfigData.footPosition, s, iData.SelfSessionData.Camp, false, 0f);
        }

        public override void AfterDie()
        {
            // Only a positive ID is removed; 0 or less skips removal.
            if (0 < _mid)
            {
                Singleton<RenderSystem>.Instance.RemoveRender(_mid);
            }
            var monsters = BattleData.Instance.GetDestinigerMonsters(iData.SelfSessionData);
            // Without a group there is nothing to take down with the owner.
            if (null == monsters)
            {
                return;
            }

            foreach (var monster in monsters)
            {
                if (monster == iData.SelfSessionData)
                {
                    //自己的buff会自行处理
                    continue;
                }
                _tmpMonsters.Add(monster);
            }
            // The other members are copied into the scratch list first, so the group is cleared
            // before the kills run and RemoveAllHp never iterates the group collection itself.
            BattleData.Instance.ClearDestiniger(iData.SelfSessionData);
            for (var i = 0; i < _tmpMonsters.Count; i++)
            {
                // Each removal names the dying owner as its source.
                _tmpMonsters[i].Session.RemoveAllHp(iData.SelfSessionData);
            }
            _tmpMonsters.Clear();
        }
    }
}
