/*
 * Checks ground path finding on a small grid, with and without an Unwalkable box at the map's
 * centre. Each test resets the engine loop, builds the grid, then asks for a path from x -1.5 to x
 * 1.5 along z 0. The path comes back through a callback that fills the caller's list.
 */
using System.Collections.Generic;
using BelriLix;
using SimpleAstar;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class AstarTests
    {
        /// <summary>
        /// A 4x4 map of 25x25 cells centred on the origin, as BattleSceneInit builds it, with an
        /// optional Unwalkable block 0.5 wide and 2 deep at its centre.
        /// </summary>
        private static void CreateMap(bool withBlock)
        {
            PlayerLoop.Reset();
            GameObject grid = new GameObject("FindPathGrid");
            if (withBlock)
            {
                GameObject block = new GameObject("block");
                // On the Unwalkable layer, so the cells under the box can be marked blocked. The
                // box spans x ±0.25 and z ±1.
                block.layer = LayerMask.NameToLayer("Unwalkable");
                block.AddComponent<BoxCollider>().size = new Vector3(0.5f, 1f, 2f);
            }
            Singleton<AstarPathManager>.Instance.InitFindPath(grid, new Vector3(-2, 0, -2), new Vector3(2, 0, 2));
            Singleton<AstarPathManager>.Instance.Update();
        }

        private static bool FindPath(Vector3 start, Vector3 end, List<Vector3> wayPoints)
        {
            bool found = false;
            Singleton<AstarPathManager>.Instance.FindPath(MapNavigationType.Ground, start, end, BodyLevelType.Normal, BodyShapeType.Nine, 1, 0, true, false,
                (points, result) => { wayPoints.AddRange(points); found = result; });
            // Found is true only if the callback ran before FindPath returned.
            return found;
        }

        [Fact]
        public void FindPathGoesAroundUnwalkableBlock()
        {
            CreateMap(true);
            List<Vector3> wayPoints = new List<Vector3>();

            Assert.True(FindPath(new Vector3(-1.5f, 0, 0), new Vector3(1.5f, 0, 0), wayPoints));
            Assert.True(wayPoints.Count > 1);
            // The box is 2 deep, so a path around it must pass beyond z ±1.
            Assert.Contains(wayPoints, p => Mathf.Abs(p.z) > 1f);
            // No waypoint may lie within the box's footprint plus a small margin.
            Assert.DoesNotContain(wayPoints, p => Mathf.Abs(p.x) < 0.4f && Mathf.Abs(p.z) < 1.1f);
            // The end snaps to its cell's centre. Cells are 4/25 = 0.16 wide, starting at -2. x
            // 1.5 falls in cell 21, whose centre is -2 + 0.08 + 0.16·21 = 1.44.
            Assert.Equal(1.44f, wayPoints[wayPoints.Count - 1].x, 4);
            Assert.Equal(0f, wayPoints[wayPoints.Count - 1].z, 4);
        }

        [Fact]
        public void StraightLineFindPathSucceeds()
        {
            CreateMap(false);
            List<Vector3> wayPoints = new List<Vector3>();

            Assert.True(FindPath(new Vector3(-1.5f, 0, 0), new Vector3(1.5f, 0, 0), wayPoints));
            // With nothing in the way, the path is the end point alone.
            Assert.Single(wayPoints);
            Assert.Equal(1.44f, wayPoints[0].x, 4);
        }
    }
}
