/*
 * When the monster is one of the two bosses, checks whether the other boss is within attack range
 * and, if so, makes that boss its attack target. Both boss records must exist and be alive, and
 * the monster must have a current skill, or the node fails at once. A monster that is neither boss
 * is left without a target and fails.
 */
using UnityEngine;

namespace CellWar
{
    public class IsBossInAttackDistance : SimpleAI.AICondition
    {
        public IsBossInAttackDistance()
            : base("IsBossInAttackDistance")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            if (input.battleData.BlueBossMonsterData == null || input.battleData.BlueBossMonsterData.IsDeath) return SimpleAI.NodeState.FAILURE;
            if (input.battleData.RedBossMonsterData == null || input.battleData.RedBossMonsterData.IsDeath) return SimpleAI.NodeState.FAILURE;
            if (input.monsterData.CurSkillData == null) return SimpleAI.NodeState.FAILURE;
            MonsterSessionData targetMonsterData = null;
            GuoWangSession targetMonster = null;

            //自身是蓝boss 找红色boss
            if (input.monsterData.Id == input.battleData.BlueBossMonsterData.Id)
            {
                targetMonsterData = input.battleData.RedBossMonsterData;
                targetMonster = input.battleData.RedBossMonster;
            }
            //自身是红boss 找蓝色boss
            else if (input.monsterData.Id == input.battleData.RedBossMonsterData.Id)
            {
                targetMonsterData = input.battleData.BlueBossMonsterData;
                targetMonster = input.battleData.BlueBossMonster;
            }

            float tempDist = 0;
            if (targetMonsterData != null && !targetMonsterData.IsDeath )
            {
                // IsInAttackDistance also returns the distance through tempDist, but only the
                // in-range answer is used here.
                if(input.monsterData.IsInAttackDistance(targetMonsterData, out tempDist))
                {
                    //小于进攻距离
                    input.monsterData.AttackTargetData = targetMonsterData;
                    // The target is written onto the input monster data, so IsCanAttack and
                    // DoSkill later in GuoWangAI's sequence act on this boss.
                    return SimpleAI.NodeState.SUCCESS;
                }
            }
            return SimpleAI.NodeState.FAILURE;
        }
    }
}
