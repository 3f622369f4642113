/*
 * On death, turns a share of the owner's full HP into an amount and starts a buff on the magic
 * monster of the owner's camp, placed at the owner's body position.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 死亡爆炸
    /// </summary>
    public class BuffDeathExplosionTrigger : BuffTrigger
    {
        private float _percentage;
        private int _buffID;

        protected override void OnInit(Queue<string> args)
        {
            _percentage = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _buffID = int.Parse(args.Dequeue());
        }

        public override void AfterDie()
        {
            int percentage = (int)(iData.SelfSessionData.FullHp * _percentage);

            InstanceData key = new InstanceData();
            // FullHp 2000 with percentage 0.25 gives 500. BuffExplosionTrigger uses iValue as its
            // damage when its inherit flag is set.
            key.iValue = percentage;
            key.DemagePosition = iData.SelfSession.BodyPosition;
            key.FxPosition = iData.SelfSession.BodyPosition;
            FaShuSession session = (iData.SelfSessionData.Camp == BattleData.Instance.MyMagicMonster.SessionData.Camp) ? BattleData.Instance.MyMagicMonster : BattleData.Instance.EnemyMagicMonster;
            session.PlayBuff(_buffID, key);
        }
    }
}
