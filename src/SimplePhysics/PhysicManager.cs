/*
 * Keeps a static, ordered list of bodies and advances them in three passes per Simulate call. Each
 * moving body is pushed back out of the bodies that block it and clamped to the bounds. Then every
 * pair is tested once to fill the contact lists and call the contact and overlap handlers. Last,
 * contacts that ended raise OnContactExit and the lists swap.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimplePhysics
{
    /// <summary>
    /// The deterministic 2D physics world on the ground plane (x and z). Bodies are stepped in the
    /// order they registered, once a logic frame.
    /// </summary>
    public static class PhysicManager
    {
        /// <summary>
        /// Bodies closer than this count as touching; deeper than this they overlap.
        /// </summary>
        private const float m_epsilon = 0.0001f;

        /// <summary>
        /// Registration order; Simulate walks a copy of it, so this order decides which body moves
        /// first and which of a pair is a.
        /// </summary>
        private static List<PhysicBody> m_bodies = new List<PhysicBody>();
        private static Vector2 m_leftBottom;
        private static Vector2 m_rightTop;

        /// <summary>
        /// Starts a new world inside the given bounds; bodies of an earlier one are dropped.
        /// </summary>
        public static void Init(Vector3 leftBottom, Vector3 rightTop)
        {
            // Iterates a copy because each Remove calls RemoveBody, which changes m_bodies during
            // the loop.
            foreach (PhysicBody body in m_bodies.ToArray())
            {
                body.Remove();
            }
            m_bodies.Clear();
            m_leftBottom = new Vector2(leftBottom.x, leftBottom.z);
            m_rightTop = new Vector2(rightTop.x, rightTop.z);
        }

        internal static void AddBody(PhysicBody body)
        {
            m_bodies.Add(body);
        }

        internal static void RemoveBody(PhysicBody body)
        {
            m_bodies.Remove(body);
        }

        /// <summary>
        /// One step: moves each body by its velocity, stopped by Immovable and heavier bodies and
        /// kept inside the bounds, then reports contacts, overlaps and ended contacts.
        /// </summary>
        public static void Simulate()
        {
            // A snapshot means handlers that add or remove bodies mid-step don't change the set
            // being walked; a body removed meanwhile stops being IsActive and is skipped.
            PhysicBody[] bodies = m_bodies.ToArray();
            for (int i = 0; i < bodies.Length; i++)
            {
                // Cleared up front so PositionChanged marks only the bodies that MoveTo moved in
                // this step.
                bodies[i].PositionChanged = false;
            }

            for (int i = 0; i < bodies.Length; i++)
            {
                PhysicBody body = bodies[i];
                if (!body.IsActive || body.Quantity == PhysicQuantityType.Immovable || body.Velocity == Vector2.zero)
                {
                    continue;
                }
                Vector2 pos = body.Position + body.Velocity;
                for (int j = 0; j < bodies.Length; j++)
                {
                    PhysicBody other = bodies[j];
                    if (other == body || !other.IsActive || !CanCollide(body.Space, other.Space))
                    {
                        continue;
                    }
                    // A movable body whose Quantity is equal or lower does not block the mover
                    // here; such overlaps are left to the overlap handler in the pair pass.
                    if (other.Quantity != PhysicQuantityType.Immovable && other.Quantity <= body.Quantity)
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    // The normal points from body to other, so subtracting normal * depth backs
                    // the target off until they touch: radius 1 circles targeted 1.5 apart get
                    // depth 0.5 and end 2 apart.
                    if (Collide(body, pos, other, other.Position, out normal, out depth) && depth > 0)
                    {
                        pos -= normal * depth;
                    }
                }
                // Clamping runs only when the x range is positive, and it limits the centre, not
                // the shape's edge.
                if (m_rightTop.x > m_leftBottom.x)
                {
                    pos.x = Math.Min(Math.Max(pos.x, m_leftBottom.x), m_rightTop.x);
                    pos.y = Math.Min(Math.Max(pos.y, m_leftBottom.y), m_rightTop.y);
                }
                // Unchanged positions are skipped, so OnPositionChange and PositionChanged fire
                // only on real moves; MoveTo also rounds to four decimals.
                if (pos != body.Position)
                {
                    body.MoveTo(pos);
                }
            }

            for (int i = 0; i < bodies.Length; i++)
            {
                PhysicBody a = bodies[i];
                // a.IsActive is checked again on each turn because a handler called for an earlier
                // pair may disable or remove a.
                for (int j = i + 1; j < bodies.Length && a.IsActive; j++)
                {
                    PhysicBody b = bodies[j];
                    if (!b.IsActive || !CanCollide(a.Space, b.Space))
                    {
                        continue;
                    }
                    Vector2 normal;
                    float depth;
                    // Bodies up to m_epsilon apart still count as touching: radius 1 circles
                    // 2.00005 apart give depth -0.00005 and are contacts.
                    if (!Collide(a, a.Position, b, b.Position, out normal, out depth) || depth < -m_epsilon)
                    {
                        continue;
                    }
                    a.Contacts.Add(b);
                    b.Contacts.Add(a);
                    if (a.OnContacting != null)
                    {
                        a.OnContacting(b);
                    }
                    if (b.OnContacting != null)
                    {
                        b.OnContacting(a);
                    }
                    // An overlap needs depth beyond m_epsilon and at least one movable body; the
                    // pair gets one handler call, a's if set, else b's, with the bodies in list
                    // order.
                    if (depth > m_epsilon && (a.Quantity != PhysicQuantityType.Immovable || b.Quantity != PhysicQuantityType.Immovable))
                    {
                        Action<PhysicBody, PhysicBody> overlap = a.OnPositionOverlap != null ? a.OnPositionOverlap : b.OnPositionOverlap;
                        if (overlap != null)
                        {
                            overlap(a, b);
                        }
                    }
                }
            }

            // Each body compares last step's contacts with this step's, then SwapContacts makes
            // this step's list the last one and empties the other.
            for (int i = 0; i < bodies.Length; i++)
            {
                PhysicBody body = bodies[i];
                for (int j = 0; j < body.LastContacts.Count; j++)
                {
                    PhysicBody other = body.LastContacts[j];
                    if (!body.Contacts.Contains(other) && body.OnContactExit != null)
                    {
                        body.OnContactExit(other);
                    }
                }
                body.SwapContacts();
            }
        }

        /// <summary>
        /// GroupOnly meets GroupOnly, AirOnly meets AirOnly, All meets everything.
        /// </summary>
        private static bool CanCollide(CollisionSpaceType a, CollisionSpaceType b)
        {
            return a == CollisionSpaceType.All || b == CollisionSpaceType.All || a == b;
        }

        private static CollisionType GetCollisionType(CollisionShapeType a, CollisionShapeType b)
        {
            if (a == CollisionShapeType.None || b == CollisionShapeType.None)
            {
                return CollisionType.None;
            }
            if (a == CollisionShapeType.Circle)
            {
                // With a circle first, the second shape picks the pair type; any second shape that
                // is neither a circle nor a box counts as a polygon.
                return b == CollisionShapeType.Circle ? CollisionType.Circle_Circle : (b == CollisionShapeType.AABox ? CollisionType.Circle_AABox : CollisionType.Circle_Polygon);
            }
            if (a == CollisionShapeType.AABox)
            {
                return b == CollisionShapeType.AABox ? CollisionType.AABox_AABox : CollisionType.AABox_Polygon;
            }
            return CollisionType.Polygon_Polygon;
        }

        /// <summary>
        /// Tests a at pa against b at pb. The normal points from a to b; depth is the overlap, and
        /// negative while they are apart. Polygons are declared but never made, so they never hit.
        /// </summary>
        private static bool Collide(PhysicBody a, Vector2 pa, PhysicBody b, Vector2 pb, out Vector2 normal, out float depth)
        {
            normal = Vector2.zero;
            depth = 0;
            // Orders the pair by shape value so each helper gets its first-named shape first; the
            // normal is negated afterwards so it still points from the caller's a to b.
            bool swap = a.Shape > b.Shape;
            if (swap)
            {
                PhysicBody tb = a; a = b; b = tb;
                Vector2 tp = pa; pa = pb; pb = tp;
            }
            switch (GetCollisionType(a.Shape, b.Shape))
            {
                case CollisionType.Circle_Circle:
                    CircleCircle(pa, a.Radius, pb, b.Radius, out normal, out depth);
                    break;
                case CollisionType.Circle_AABox:
                    CircleBox(pa, a.Radius, pb, b, out normal, out depth);
                    break;
                case CollisionType.AABox_AABox:
                    BoxBox(pa, a, pb, b, out normal, out depth);
                    break;
                default:
                    return false;
            }
            if (swap)
            {
                normal = -normal;
            }
            return true;
        }

        private static void CircleCircle(Vector2 pa, float ra, Vector2 pb, float rb, out Vector2 normal, out float depth)
        {
            Vector2 d = pb - pa;
            float dist = d.magnitude;
            // Coincident centres get a fixed (1, 0) normal instead of a division by zero; radii 1
            // and 2 at distance 2.5 give depth 0.5.
            normal = dist > 0 ? d / dist : new Vector2(1, 0);
            depth = ra + rb - dist;
        }

        /// <summary>
        /// The box's forward is its local z axis and HalfHeight runs along it; HalfWidth runs along
        /// its right.
        /// </summary>
        private static void CircleBox(Vector2 pc, float r, Vector2 pb, PhysicBody box, out Vector2 normal, out float depth)
        {
            Vector2 f = box.Forward;
            // right is forward turned clockwise: forward (0, 1) gives right (1, 0), so an
            // unrotated box has HalfWidth along world x.
            Vector2 right = new Vector2(f.y, -f.x);
            Vector2 rel = pc - pb;
            float lx = Vector2.Dot(rel, right);
            float lz = Vector2.Dot(rel, f);
            float hw = box.HalfWidth;
            float hh = box.HalfHeight;
            Vector2 local;
            if (Math.Abs(lx) <= hw && Math.Abs(lz) <= hh)
            {
                // The centre is inside: leave through the nearest face.
                float dx = hw - Math.Abs(lx);
                // Example: hw 2, hh 1 and a centre at local (0.5, 0.8) give dx 1.5 and dz 0.2, so
                // the circle leaves through the forward face with depth r + 0.2.
                float dz = hh - Math.Abs(lz);
                if (dx < dz)
                {
                    local = new Vector2(lx < 0 ? -1 : 1, 0);
                    depth = r + dx;
                }
                else
                {
                    local = new Vector2(0, lz < 0 ? -1 : 1);
                    depth = r + dz;
                }
            }
            else
            {
                // Outside the box the gap to the clamped nearest point is non-zero: hw 1, hh 1, a
                // centre at (3, 0) and r 1.5 give gap 2 and depth -0.5.
                Vector2 diff = new Vector2(lx - Math.Min(Math.Max(lx, -hw), hw), lz - Math.Min(Math.Max(lz, -hh), hh));
                float dist = diff.magnitude;
                local = diff / dist;
                depth = r - dist;
            }
            // local points from the box to the circle; the normal points from the circle to the box.
            normal = -(right * local.x + f * local.y);
        }

        /// <summary>
        /// Compares the boxes' world-aligned extents, which is exact for axis-aligned boxes.
        /// </summary>
        private static void BoxBox(Vector2 pa, PhysicBody a, Vector2 pb, PhysicBody b, out Vector2 normal, out float depth)
        {
            Vector2 ea = Extents(a);
            Vector2 eb = Extents(b);
            Vector2 d = pb - pa;
            // The smaller axis overlap is the way out: extents (1, 1) and (1, 1) with centres
            // (1.5, 0.5) apart give ox 0.5 and oz 1.5, so the push is along x.
            float ox = ea.x + eb.x - Math.Abs(d.x);
            float oz = ea.y + eb.y - Math.Abs(d.y);
            // Ties choose z; the normal's sign follows the centre offset, so it points from a to
            // b.
            if (ox < oz)
            {
                normal = new Vector2(d.x < 0 ? -1 : 1, 0);
                depth = ox;
            }
            else
            {
                normal = new Vector2(0, d.y < 0 ? -1 : 1);
                depth = oz;
            }
        }

        /// <summary>
        /// Half extents of the box along world x and z, from its forward: forward (0, 1) gives
        /// (HalfWidth, HalfHeight), forward (1, 0) swaps them.
        /// </summary>
        private static Vector2 Extents(PhysicBody box)
        {
            Vector2 f = box.Forward;
            return new Vector2(Math.Abs(f.y) * box.HalfWidth + Math.Abs(f.x) * box.HalfHeight,
                Math.Abs(f.x) * box.HalfWidth + Math.Abs(f.y) * box.HalfHeight);
        }
    }
}
