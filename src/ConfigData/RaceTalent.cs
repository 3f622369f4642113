/*
 * Serializable config row for a race talent: a generator speed boost and its duration, a money
 * reduction, and money taken.
 */
using System;

namespace ConfigData {
    [Serializable]
    public class RaceTalent {
        public float UpGeneratorSpeedPercent;

        public float UpGeneratorSpeedKeepTime;

        public int TypeId;

        public string Name;

        public string Effect;

        public float ReduceMoney;

        public int RobMoney;
    }
}
