/*
 * Plain data holder made only of public fields, with no behavior and no defaults, so RaceStandby
 * stays null until it is assigned.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    public class MvcSignalData
    {
        public int Id;
        public long Lid;
        public int RaceId;
        public Vector3 Position;
        public Vector3 Angle;
        public int Index;
        public int Count;
        public bool IsPauseGeneratorMonster;
        public int level;
        public bool IsStandby;
        public List<int> RaceStandby;
    }
}
