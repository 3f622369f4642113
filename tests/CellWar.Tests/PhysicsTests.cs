/*
 * Runs the physics world headless for one circle that has a velocity and one immovable box in its
 * way. The test checks that one Simulate step moves the circle by exactly its velocity and reports
 * that position through OnPositionChange. It also checks that the circle stops against the box
 * face and that OnContacting names the box.
 */
using System.Collections.Generic;
using SimplePhysics;
using UnityEngine;
using Xunit;

namespace CellWar.Tests
{
    public class PhysicsTests
    {
        [Fact]
        public void BodyMovedBySetVelocityReportsPositionAndStopsAtImmovableBox()
        {
            PlayerLoop.Reset();
            // These bounds, from -5 to 5 on x and z, hold both bodies and the whole path the
            // circle would travel.
            PhysicManager.Init(new Vector3(-5, 0, -5), new Vector3(5, 0, 5));
            PhysicBody wall = new GameObject("border").AddComponent<PhysicBody>();
            wall.HalfWidth = 0.5f;
            wall.HalfHeight = 2f;
            wall.Init(new Vector2(2, 0), new Vector2(0, 1), CollisionSpaceType.GroupOnly, CollisionShapeType.AABox, PhysicQuantityType.Immovable);
            PhysicBody unit = new GameObject("unit").AddComponent<PhysicBody>();
            unit.Radius = 0.5f;
            List<Vector2> reported = new List<Vector2>();
            List<PhysicBody> touched = new List<PhysicBody>();
            unit.OnPositionChange = pos => reported.Add(pos);
            unit.OnContacting = other => touched.Add(other);
            unit.Init(Vector2.zero, new Vector2(1, 0), CollisionSpaceType.GroupOnly, CollisionShapeType.Circle, PhysicQuantityType.Normal);

            // After one Simulate the reported x is 0.25, so each step moves the body by the
            // velocity once.
            unit.SetVelocity(0.25f, 0);
            PhysicManager.Simulate();
            Assert.Equal(0.25f, reported[0].x, 4);
            Assert.Equal(0f, reported[0].y, 4);

            // Unhindered, 21 steps would carry the circle to x 5.25, so reaching x 1 shows that
            // the box stopped it.
            for (int i = 0; i < 20; i++)
            {
                PhysicManager.Simulate();
            }
            // The box's left face is at x 1.5, so the circle of radius 0.5 stops at 1.
            Assert.Equal(1f, unit.Position.x, 4);
            Assert.Equal(1f, reported[reported.Count - 1].x, 4);
            // Because the wall is Immovable, the contact moves only the circle.
            Assert.Equal(new Vector2(2, 0), wall.Position);
            Assert.Contains(wall, touched);
        }
    }
}
