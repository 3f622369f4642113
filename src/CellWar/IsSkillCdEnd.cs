/*
 * Behavior-tree condition that succeeds once the battle frame passes the current skill's cooldown
 * frame, e.g. cooldown frame 50 first succeeds at frame 51.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsSkillCdEnd : AICondition
    {
        public IsSkillCdEnd() : base("IsSkillCdEnd") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            if (input.monsterData.CurSkillData.SkillCDFrame + 1 <= input.battleData.FrameCount)
	    	{
                return NodeState.SUCCESS;
	    	}

            return NodeState.FAILURE;
        }
    }

}
