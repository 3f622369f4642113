/*
 * Counts qualifying kills near the owner and plays a follow-up buff on the owner after every
 * triggerNeedCount of them. Entering and each stacking call run the same check on the current
 * trigger data. The victim must be dead, within triggerDis of the owner, owned by another player,
 * of a listed race, a monster and not the owner. The counters curCount and curTimes belong to this
 * instance alone.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffSoulAbsorbTrigger : BuffTrigger
    {
        private float triggerDis;
        private int triggerNeedCount;
        private int curCount;
        private int camp;
        private List<int> raceList;
        private int triggerBuffId;

        /// <summary>
        /// A value of 0 or less means no cap, because the limit is checked only when maxTimes is
        /// positive.
        /// </summary>
        private int maxTimes;
        private int curTimes;

        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            triggerDis = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            triggerNeedCount = int.Parse(args.Dequeue());
            camp = int.Parse(args.Dequeue());
            raceList = new List<int>();
            // Race ids separated by '_'; a -1 in the list accepts any race.
            string[] raceStr = args.Dequeue().Split('_');
            for (int i = 0; i < raceStr.Length; i++)
            {
                raceList.Add(int.Parse(raceStr[i]));
            }
            triggerBuffId = int.Parse(args.Dequeue());
            maxTimes = int.Parse(args.Dequeue());
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            // Entering counts the kill carried by the initial data, just as each later stack does.
            AccumulativeEvent(m_data);
        }

        public override void Accumulative(SimpleSys.TriggerData data, int frameIndex)
        {
            base.Accumulative(data, frameIndex);
            AccumulativeEvent(data);
        }

        void AccumulativeEvent(SimpleSys.TriggerData data)
        {
            // The passed data replaces iData, so the checks below use the newest victim.
            iData = (InstanceData)data;
            if (iData.TargetSessionData != null && iData.TargetSessionData.IsDeath)
            {
                //监测死亡的位置
                if (Vector3.Distance(iData.SelfSessionData.Position, iData.TargetSessionData.Position) > triggerDis)
                    return;

                //监测是否满足种族获取数值限制
                if (maxTimes > 0 && curTimes >= maxTimes)
                    return;

                bool trigger = false;
                // Only camp 1 counts kills; any other value leaves trigger false.
                switch (camp)
                {
                    case 0: //友方
                        break;
                    case 1: //敌方
                        if (iData.SelfSession.SessionData.PlayerSession.Id != iData.TargetSession.SessionData.PlayerSession.Id)
                        {
                            //判断种族获得杀戮数据
                            if (raceList.Contains(iData.TargetSession.SessionData.ConfigData.Race) || raceList.Contains(-1))
                            {
                                if (iData.SelfSession.SessionData.Id != iData.TargetSession.SessionData.Id
                                    && iData.TargetSession.IsMonster(iData.TargetSession.SessionData.ConfigData))                  //是敌人，就增加一个计数器
                                {
                                    curCount += 1;
                                    // Example: with a need of 3, kills 1 and 2 only raise
                                    // curCount. Kill 3 resets it to 0, adds one to curTimes and
                                    // sets trigger.
                                    if (curCount >= triggerNeedCount)
                                    {
                                        curCount = 0;
                                        curTimes += 1;
                                        trigger = true;
                                    }
                                }
                            }
                        }
                        break;
                    case 2:
                        break;
                    default:
                        break;
                }

                if (trigger)
                {
                    // A buff id of 0 still uses up a reward but plays nothing.
                    if (triggerBuffId != 0)
                        iData.SelfSession.PlayBuff(triggerBuffId, null, iData.TargetSessionData);
                }
            }
        }
    }
}
