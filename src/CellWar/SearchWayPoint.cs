/*
 * Always succeeds, setting the way point to the map data singleton's nearby target position for
 * the monster's TheHostGuestType, position and ArrivePointDist. The position is passed through
 * FloatTool.RoundVector3 with 4.
 */
using UnityEngine;

namespace CellWar
{
    /// <summary>
    /// 随机寻找寻路点
    /// </summary>
    public class SearchWayPoint : SimpleAI.AIAction
    {
        public SearchWayPoint()
            : base("SearchWayPoint")
        {
        }

        protected override SimpleAI.NodeState Tick(SimpleAI.AITemplateData inputData, SimpleAI.AITemplateData outputData)
        {
            base.Tick(inputData, outputData);

            var input = inputData.Get<AIInputData>();
            var output = outputData.Get<AIOutputData>();

            output.monsterData.WayPoint = FloatTool.RoundVector3(BelriLix.Singleton<MapData>.Instance.GetNearTargetPos(input.monsterData.TheHostGuestType, input.monsterData.Position, input.monsterData.ArrivePointDist), 4);
            return SimpleAI.NodeState.SUCCESS;
        }
    }
}
