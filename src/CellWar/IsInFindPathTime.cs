/*
 * Behavior-tree condition gating path searches: it succeeds once the battle frame reaches the last
 * search frame plus the interval, e.g. last 100 and interval 30 succeed from frame 130.
 */
using UnityEngine;
using SimpleAI;

namespace  CellWar
{
    public class IsInFindPathTime : AICondition
    {
        public IsInFindPathTime() : base("IsInFindPathTime") { }

        protected override NodeState Tick(AITemplateData inputData, AITemplateData outputData)
        {
            base.Tick(inputData, outputData);
            AIInputData input = inputData.Get<AIInputData>();

            int curFrameCounter = input.monsterData.LastFindPathFrameIndex + input.monsterData.FindPathIntervalFrame;
            return input.battleData.FrameCount >= curFrameCounter ? NodeState.SUCCESS : NodeState.FAILURE;
        }
    }
}
