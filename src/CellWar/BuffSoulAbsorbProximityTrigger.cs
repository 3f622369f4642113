/*
 * Counts kills toward shared absorb records in BattleData rather than toward this trigger.
 * Entering and each stacking call both run the same event on the current trigger data. When the
 * victim is dead and the camp setting is 1, live ShaChong entries owned by a player other than the
 * victim's are candidates, and the nearest one in range is credited. The counters live on the
 * MonsterAbsorbData entries, so every trigger of this kind adds to the same totals.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    /// <summary>
    /// On a kill, credits the nearest eligible ShaChong of the victim's enemy and powers it up
    /// every triggerNeedCount credits.
    /// </summary>
    public class BuffSoulAbsorbProximityTrigger : BuffTrigger
    {
        private float triggerDis;
        private int triggerNeedCount;
        private int camp;
        /// <summary>
        /// Race ids come from one argument split on '_'; a -1 in the list accepts any race.
        /// </summary>
        private List<int> raceList;
        private int triggerBuffId;

        /// <summary>
        /// Limit compared against an absorb entry's curTime; entries that have reached it are no
        /// longer candidates.
        /// </summary>
        private int maxTimes;

        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            triggerDis = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            triggerNeedCount = int.Parse(args.Dequeue());
            camp = int.Parse(args.Dequeue());
            raceList = new List<int>();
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
            // Entering counts the kill that started the trigger, so a fresh trigger and each stack
            // credit one kill each.
            AccumulativeEvent(m_data);
        }

        public override void Accumulative(SimpleSys.TriggerData data, int frameIndex)
        {
            base.Accumulative(data, frameIndex);
            AccumulativeEvent(data);
        }

        void AccumulativeEvent(SimpleSys.TriggerData data)
        {
            // The passed data replaces iData, so the victim is always the one from the latest
            // call.
            iData = (InstanceData)data;
            if (iData.TargetSessionData != null && iData.TargetSessionData.IsDeath)
            {
                float minDis = 0;
                int minIndex = -1;
                // Only camp 1 counts anything; 0, 2 and other values fall through.
                switch (camp)
                {
                    case 0: //友方
                        break;
                    case 1: //敌方
                        for (int i = 0; i < BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList.Count; i++)
                        {
                            if (BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[i].monster.SessionData.SessionState == SessionStateType.Death)
                                continue;

                            if (BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[i].monster.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ShaChong
                                && BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[i].monster.SessionData.PlayerSession.Id != iData.TargetSession.SessionData.PlayerSession.Id)
                            {
                                // The race and IsMonster checks depend only on the victim, not on
                                // candidate i, so they pass or fail for all candidates at once.
                                if (raceList.Contains(iData.TargetSession.SessionData.ConfigData.Race) || raceList.Contains(-1))
                                {
                                    if (iData.TargetSession.IsMonster(iData.TargetSession.SessionData.ConfigData))
                                    {
                                        if (BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[i].curTime < maxTimes)
                                        {
                                            // Only candidates within triggerDis are considered; the
                                            // nearest of them is chosen.
                                            float dis = Vector3.Distance(iData.TargetSessionData.Position, BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[i].monster.SessionData.Position);
                                            // minDis 0 means no candidate is chosen yet. Example:
                                            // with triggerDis 3 and candidates at 4 and 2.5, the
                                            // first is out of range and the second sets minDis 2.5
                                            // and becomes minIndex.
                                            if (dis <= triggerDis && (minDis == 0 || minDis > dis))
                                            {
                                                minDis = dis;
                                                minIndex = i;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                        if (minIndex >= 0)
                        {
                            MonsterAbsorbData tempData = BelriLix.Singleton<BattleData>.Instance.MonsterAbsorbList[minIndex];
                            // Each credited kill adds one. Reaching triggerNeedCount resets the
                            // count, uses up one of maxTimes and powers the ShaChong up. Example:
                            // with a need of 3, the third credited kill makes curCount 3, which
                            // drops back to 0 while curTime goes up by one.
                            tempData.curCount += 1;
                            if (tempData.curCount >= triggerNeedCount)
                            {
                                tempData.curCount = 0;
                                tempData.curTime += 1;
                                MonsterStateUp(tempData);
                            }
                        }
                        break;
                    case 2:
                        break;
                    default:
                        break;
                }
            }
        }

        void MonsterStateUp(MonsterAbsorbData mAbsorbData)
        {
            // The attribute is checked again so that only ShaChong sessions are cast to
            // ShaChongSession.
            if (mAbsorbData.monster.SessionData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ShaChong)
                ((ShaChongSession)mAbsorbData.monster).StateUp();
        }
    }
}
