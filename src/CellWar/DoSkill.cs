/*
 * Asks for the attack state and starts the current skill's cooldown. It fails when the monster has
 * no current skill.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 攻击
    /// </summary>
    public class DoSkill : SimpleAI.AIAction
    {
        public DoSkill()
            : base("DoSkill")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            if (input.monsterData.CurSkillData == null) return SimpleAI.NodeState.FAILURE;

            var output = outputData.Get<AIOutputData>();
            // After asking for the attack, the cooldown end is stored as an absolute frame: the
            // current FrameCount plus SkillCDFrameCount. For example, frame 300 with a 60-frame
            // cooldown gives 360.
            output.monsterData.NextState = SessionStateType.Attack;

            //设置下次可释放技能的时间
            output.monsterData.CurSkillData.SkillCDFrame = input.battleData.FrameCount + output.monsterData.CurSkillData.SkillCDFrameCount;

            return SimpleAI.NodeState.SUCCESS;
        }
    }
}
