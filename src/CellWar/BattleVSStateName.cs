/*
 * Names of the Animator states that the VS intro view plays and polls.
 */
namespace CellWar
{
    /// <summary>
    /// BattleVS状态
    /// </summary>
    public class BattleVSStateName
    {
        public const string StartState = "Start";
        public const string EndState = "End";
    }
}
