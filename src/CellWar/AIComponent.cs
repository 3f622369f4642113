/*
 * Per-entity AI state: the monster session and its data, current and backup behavior trees, a stop
 * flag, and input and output data created with the component; IntervalCounter starts at 4.
 */
using SimpleECS;
using SimpleAI;
using UnityEngine;

namespace  CellWar
{
    public class AIComponent : EntityComponent<AIComponent>
    {
        public const int OnceUpdateFrameCount = 4;
        public int IntervalCounter = OnceUpdateFrameCount;

        public MonsterSessionData MonsterData;
        public MonsterSession Monster;

        public BehaviorTree CurBehavior;
        public BehaviorTree BackupBehavior;

        public bool IsStop = false;

        public AIInputData InputData = new AIInputData();
        public AIOutputData OutputData = new AIOutputData();
    }
}
