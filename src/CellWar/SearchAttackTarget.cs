/*
 * Scans all monsters and records each filtered enemy's distance in the attack-range map and the
 * warning-range map, tracking the nearest in each. The nearest in attack range becomes the target
 * unless it has the ZhongLiZiYuan attribute. In that case the next nearest in attack range
 * replaces it when there is one. If the target still has that attribute, the warning result
 * decides: the node fails when the nearest warning monster, after the same substitution, has
 * another attribute. On success the way point is cleared, and with nothing in attack range the
 * node fails.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// 寻找攻击目标
    /// </summary>
    public class SearchAttackTarget : SimpleAI.AIAction
    {
        public SearchAttackTarget()
            : base("SearchAttackTarget")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            // Both shortest distances start at 100000 so that the first candidate under that value
            // replaces them.
            float shortestDist = 100000f;
            float shortestWarningDist = 100000f;

            var input = inputData.Get<AIInputData>();
            // With no current skill the node fails before the maps are cleared, so they keep their
            // earlier contents.
            if (input.monsterData.CurSkillData == null) return SimpleAI.NodeState.FAILURE;
            Dictionary<int, MonsterSessionData> tempMonsterDataList = input.battleData.MonsterDataList;
            MonsterSessionData monsterData = null;
            MonsterSessionData attackMonsterData = null;
            MonsterSessionData warningData = null;
            // Both distance maps live on the input data and are cleared before the scan, so the
            // substitution loops below see only this tick's candidates.
            input.AttackSessionDist.Clear();

            input.WarningSessionDist.Clear();
            //遍历所有目标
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
                // Each monster that passes the filters is tested against both ranges separately
                // and can land in both maps. The maps are keyed by the monster's Id, and the
                // substitution loops use that key to index MonsterDataList.
                if (input.monsterData.IsInAttackDistance(item.Value, out tempDist))
                {
                    //小于进攻距离
                    input.AttackSessionDist.Add(item.Value.Id, tempDist);
                    if (tempDist < shortestDist)
                    {
                        shortestDist = tempDist;
                        monsterData = item.Value;
                    }
                }

                if (input.monsterData.IsInWarningDistance(item.Value, out tempDist))
                {
                    //小于警戒距离
                    input.WarningSessionDist.Add(item.Value.Id, tempDist);
                    if (tempDist < shortestWarningDist)
                    {
                        shortestWarningDist = tempDist;
                        warningData = item.Value;
                    }
                }
            }

            var output = outputData.Get<AIOutputData>();
            if (monsterData != null && !monsterData.IsDeath)
            {
                // Example: if A has the ZhongLiZiYuan attribute at 4, B is at 9 and C at 16, A is
                // picked first. This loop skips A and chooses B, which becomes the target.
                if (monsterData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ZhongLiZiYuan)
                {
                    shortestDist = 100000f;
                    foreach (var item in input.AttackSessionDist)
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

                //目标钟粒子弹啥也不做
                if (monsterData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ZhongLiZiYuan)
                {
                    // Reached only when no other monster in attack range could replace the target,
                    // so what lies within warning range decides whether to attack it.
                    shortestDist = 100000f;
                    if (warningData != null && !warningData.IsDeath)
                    {
                        if (warningData.ConfigData.AttributeTypeEnum == ConfigData.MonsterAttributeType.ZhongLiZiYuan)
                        {
                            foreach (var item in input.WarningSessionDist)
                            {
                                if (item.Key == warningData.Id) continue;
                                if (item.Value < shortestDist)
                                {
                                    shortestDist = item.Value;
                                    attackMonsterData = input.battleData.MonsterDataList[item.Key];
                                }
                            }

                            if (attackMonsterData != null && !attackMonsterData.IsDeath)
                            {
                                warningData = attackMonsterData;
                            }
                        }
                        // If the nearest warning monster, after any substitution, has another
                        // attribute, the node fails instead of attacking. With no warning monster
                        // at all, the attack goes ahead.
                        if (warningData.ConfigData.AttributeTypeEnum != ConfigData.MonsterAttributeType.ZhongLiZiYuan)
                        {
                            return SimpleAI.NodeState.FAILURE;
                        }
                    }
                }

                output.monsterData.AttackTargetData = monsterData;
                // The way point is reset to zero, the value SwichMoveTarget treats as no way
                // point.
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
