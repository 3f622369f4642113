/*
 * Output half of the AI data pair; its monsterData comes from the matching input object.
 */
namespace CellWar
{
    public class AIOutputData : SimpleAI.AITemplateData
    {
        public MonsterSessionData monsterData;

        /// <summary>
        /// Copies the reference the input holds at call time, so the input must already have been
        /// set.
        /// </summary>
        public void SetData(AIInputData _input)
        {
            this.monsterData = _input.monsterData;
        }
    }
}
