/*
 * Picks the closest enemy whose distance falls inside a ring: within attack distance, inside the
 * current skill's range and beyond its inner distance. Candidates face the same filters as the
 * other target searches: not itself, alive, visible to its range type, of an enemy camp, without
 * the invincible buff, and with attack and battle type flags that overlap. The winner becomes the
 * attack target and the way point is cleared. With no match the node fails.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    /// <summary>
    /// 寻找厌攻击环目标
    /// </summary>
    public class SearchAttackAnnularTarget : SimpleAI.AIAction
    {
        public SearchAttackAnnularTarget()
            : base("SearchAttackAnnularTarget")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            // The starting value is far above the squared distances compared below, so the first
            // ring hit replaces it.
            float shortestDist = 100000f;

            var input = inputData.Get<AIInputData>();
            // Without a current skill there is no ring to test, so the node fails before scanning.
            if (input.monsterData.CurSkillData == null) return SimpleAI.NodeState.FAILURE; 

            //遍历所有目标
            MonsterSessionData monsterData = null;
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
                // tempDist is compared with squared skill distances, so it is itself a squared
                // distance. With SkillDistance 5 and SkillInnerOutDistance 2, a value of 9
                // qualifies, while 4 and 25 fail the strict bounds.
                if (input.monsterData.IsInAttackDistance(item.Value, out tempDist))
                {
                    //小于进攻距离的单位环
                    if (tempDist < input.monster.SessionData.CurSkillData.SkillDistance * input.monster.SessionData.CurSkillData.SkillDistance 
                        && tempDist > input.monster.SessionData.CurSkillData.SkillInnerOutDistance * input.monster.SessionData.CurSkillData.SkillInnerOutDistance 
                        && tempDist < shortestDist)
                    {
                        shortestDist = tempDist;
                        monsterData = item.Value;
                    }
                }
            }

            var output = outputData.Get<AIOutputData>();
            if (monsterData != null && !monsterData.IsDeath)
            {
                output.monsterData.AttackTargetData = monsterData;
                // A zero WayPoint is what SwichMoveTarget reads as having no way point.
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
