/*
 * Behavior-tree condition that succeeds when a current skill exists, it is the second skill by id,
 * and its cooldown frame is at or before the battle frame; e.g. cooldown frame 50 succeeds from
 * frame 50.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsDoSkill2Finish : AICondition
    {
        public IsDoSkill2Finish() : base("IsDoSkill2Finish") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            if ( input.monsterData.CurSkillData != null && input.monsterData.CurSkillData.SkillCDFrame <= input.battleData.FrameCount  && input.monsterData.CurSkillData.SkillId == input.monsterData.Skill2Data.SkillId)
		    {
                return NodeState.SUCCESS;
            }
            return NodeState.FAILURE;
        }
    }

}
