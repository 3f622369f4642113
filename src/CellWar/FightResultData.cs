/*
 * Holds one match's outcome type and score, with no logic of its own.
 */
using UnityEngine;

namespace CellWar
{
    public class FightResultData
    {
        public GameResultType reslutType;
        public int score;
    }
}
