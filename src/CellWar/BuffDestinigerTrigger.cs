/*
 * When a monster is born, links every same-round monster from its race and from the mirror race
 * into a destiny group, but only if that set spans both camps. Each linked monster then gets the
 * configured buff.
 */
using System.Collections;
using System.Collections.Generic;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 同胞命运
    /// </summary>
    public class BuffDestinigerTrigger : BuffTrigger
    {
        private int _buffID;
        private readonly List<MonsterSessionData> _tmpMonsters = new List<MonsterSessionData>();

        protected override void OnInit(Queue<string> args)
        {
            _buffID = int.Parse(args.Dequeue());
        }

        public override void AfterBirth()
        {

            var tp = iData.SelfSessionData.RSession;
            var mirror = tp.GetMirrorRace();
            if (null == mirror)
            {
                return;
            }

            // Becomes true once any matching monster belongs to a different camp than the owner.
            var camp = false;
            foreach (var d in BattleData.Instance.MonsterDataList)
            {
                var val = d.Value;
                if (val.gameRound != iData.SelfSessionData.gameRound)
                {
                    continue;
                }

                if (val.RSession != tp && val.RSession != mirror)
                {
                    continue;
                }

                _tmpMonsters.Add(val);
                if (val.Camp != iData.SelfSessionData.Camp)
                {
                    camp = true;
                }
            }
            // A one-sided set creates no group. The scratch list is cleared on both exits, so it
            // never carries monsters into the next birth.
            if (!camp)
            {
                _tmpMonsters.Clear();
                return;
            }

            var settingID = BattleData.Instance.CreateDestinigerSet(BattleData.Instance.CurGameRounds, tp, mirror);
            foreach (var monster in _tmpMonsters)
            {
                BattleData.Instance.AddDestiniger(settingID, monster);
                monster.Session.PlayBuff(_buffID, null);
            }
            _tmpMonsters.Clear();
        }
    }
}
