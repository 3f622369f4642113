using System.Collections.Generic;
using Xunit;

namespace CellWar.Tests
{
    public class RandomToolTests
    {
        /// <summary>
        /// Both lockstep clients seed RandomTool with the fight room's seed; from the same seed they
        /// must draw the same axes, nudges and shuffles.
        /// </summary>
        [Fact]
        public void SameSeedGivesSameSequence()
        {
            Assert.Equal(Draw(20240611), Draw(20240611));
        }

        private static List<string> Draw(int seed)
        {
            RandomTool.InitRandomSeed(seed);
            var draws = new List<string>();
            var slots = new[] { 0, 1, 2, 3, 4, 5, 6, 7 };
            for (int i = 0; i < 50; ++i)
            {
                int axis = RandomTool.Range(0, 2);
                Assert.InRange(axis, 0, 1);
                float nudge = RandomTool.Range(-0.5f, 0.5f);
                RandomTool.Shuffle(slots);
                draws.Add(axis + " " + nudge.ToString("R") + " " + string.Join(",", slots));
            }
            return draws;
        }
    }
}
