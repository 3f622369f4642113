/*
 * Picks the nearest enemy within warning distance and stores it as the warning target, clearing
 * the way point. It uses the same candidate filters as the attack search and records each passing
 * distance in WarningSessionDist. If the nearest has the ZhongLiZiYuan attribute, the next nearest
 * in the map replaces it when there is one. The node fails when nothing is within warning
 * distance.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// 寻找警戒目标
    /// </summary>
    public class SearchWarningTarget : SimpleAI.AIAction
    {
        public SearchWarningTarget()
            : base("SearchWarningTarget")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            float shortestDist = 100000f;

            var input = inputData.Get<AIInputData>();
            //遍历所有目标
            MonsterSessionData monsterData = null;
            MonsterSessionData attackMonsterData = null;

            // The map is cleared first so that the substitution loop below sees only this tick's
            // candidates.
            input.WarningSessionDist.Clear();
            Dictionary<int, MonsterSessionData> tempMonsterDataList = input.battleData.MonsterDataList;
            foreach(var item in tempMonsterDataList)
            {
                if (input.monsterData.Id == item.Key) continue;
                if (item.Value.IsDeath) continue;

                //步兵看不到大炮平瓜兵
                if (input.monsterData.ConfigData.SkillRangeTypeEnum == ConfigData.MonsterSkillRangeType.LongRange && item.Value.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.DengLiZiPingZhang) continue;
                //大炮平瓜兵看不到躲导弹车
                if (input.monsterData.ConfigData.SkillRangeTypeEnum == ConfigData.MonsterSkillRangeType.ShortRange && item.Value.IsInBunker) continue;
                //只打敌人
                if (!input.monsterData.IsEnemy(item.Value.Camp)) continue;
                //有虚体buff的单位不做攻击目标
                if (item.Value.Session.HasBuffAttribute(BuffAttributeType.Invincible)) continue;
                //不能被攻击的 不视为敌人
                if ((input.monsterData.ConfigData.AttackTypeEnum & item.Value.ConfigData.BattleTypeEnum) == ConfigData.MonsterBattleType.None) continue;

                float tempDist;
                if (input.monsterData.IsInWarningDistance(item.Value, out tempDist))
                {
                    // The key is the source dictionary's key, which the substitution later uses to
                    // index MonsterDataList again.
                    input.WarningSessionDist.Add(item.Key, tempDist);
                    if (tempDist < shortestDist)
                    {
                        shortestDist = tempDist;
                        monsterData = item.Value;
                    }
                }
            }

            var output = outputData.Get<AIOutputData>();
            if (monsterData != null && !monsterData.IsDeath)
            {
                // Example: if X has the ZhongLiZiYuan attribute at 2, Y is at 5 and Z at 8, X
                // comes first and this loop skips it to pick Y. If X is the only entry, nothing
                // replaces it and X stays the target.
                if (monsterData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ZhongLiZiYuan)
                {
                    shortestDist = 100000f;
                    foreach (var item in input.WarningSessionDist)
                    {
                        if (item.Key == monsterData.Id) continue;
                        if (item.Value < shortestDist)
                        {
                            shortestDist = item.Value;
                            attackMonsterData = input.battleData.MonsterDataList[item.Key];
                        }
                    }

                    if (attackMonsterData != null && !attackMonsterData.IsDeath)
                    {
                        monsterData = attackMonsterData;
                    }
                }

                // The field is assigned only when the target changes, and in either case the way
                // point is cleared and the node succeeds.
                if (output.monsterData.WarningTargetData != monsterData)
                {
                    output.monsterData.WarningTargetData = monsterData;
                }
                // A zero way point is what SwichMoveTarget reads as none, so the warning target
                // drives the next move.
                output.monsterData.WayPoint = Vector3.zero;
                return SimpleAI.NodeState.SUCCESS;
            }
            else
            {
                return SimpleAI.NodeState.FAILURE;
            }
        }
    }
}
