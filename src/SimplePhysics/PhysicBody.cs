using System;
using System.Collections.Generic;
using UnityEngine;

namespace SimplePhysics
{
    /// <summary>
    /// A body of the 2D physics world on the ground plane: Position.x is world x and Position.y is
    /// world z. PhysicManager.Simulate moves it by its velocity once a logic frame.
    /// </summary>
    public class PhysicBody : MonoBehaviour
    {
        private Vector2 m_position;
        private Vector2 m_forward = new Vector2(0, 1);
        private Vector2 m_velocity;
        private CollisionSpaceType m_space;
        private CollisionShapeType m_shape;
        private bool m_enabled = true;
        private bool m_registered;
        private List<PhysicBody> m_contacts = new List<PhysicBody>();
        private List<PhysicBody> m_lastContacts = new List<PhysicBody>();

        /// <summary>
        /// Called each step while another body touches this one.
        /// </summary>
        public Action<PhysicBody> OnContacting;
        /// <summary>
        /// Called once when a body that touched this one no longer does.
        /// </summary>
        public Action<PhysicBody> OnContactExit;
        /// <summary>
        /// Called with the new x,z whenever the position changes, by the simulation or SetPosition.
        /// </summary>
        public Action<Vector2> OnPositionChange;
        public Action<Quaternion> OnRotationChange;
        /// <summary>
        /// Called once a step for a pair of bodies that overlap; the handler separates them.
        /// </summary>
        public Action<PhysicBody, PhysicBody> OnPositionOverlap;

        /// <summary>
        /// Circle radius; a change after Init takes effect at the next step.
        /// </summary>
        public float Radius { get; set; }
        /// <summary>
        /// Box half extents along the body's right (x) and forward (z) axes.
        /// </summary>
        public float HalfWidth { get; set; }
        public float HalfHeight { get; set; }
        public bool PositionChanged { get; set; }
        public PhysicQuantityType Quantity { get; set; }
        public CollisionShapeType Shape { get { return m_shape; } }
        internal CollisionSpaceType Space { get { return m_space; } }
        public Vector2 Position { get { return m_position; } }
        internal Vector2 Forward { get { return m_forward; } }
        internal Vector2 Velocity { get { return m_velocity; } }
        internal bool IsActive { get { return m_registered && m_enabled; } }
        internal List<PhysicBody> Contacts { get { return m_contacts; } }
        internal List<PhysicBody> LastContacts { get { return m_lastContacts; } }

        /// <summary>
        /// Sets the shape and weight and registers the body with PhysicManager. Radius or the half
        /// extents are set before this.
        /// </summary>
        public void Init(Vector2 pos, Vector2 forward, CollisionSpaceType space, CollisionShapeType shape, PhysicQuantityType quantity)
        {
            m_position = pos;
            if (forward != Vector2.zero)
            {
                m_forward = forward.normalized;
            }
            m_space = space;
            m_shape = shape;
            Quantity = quantity;
            m_enabled = true;
            if (!m_registered)
            {
                m_registered = true;
                PhysicManager.AddBody(this);
            }
        }

        /// <summary>
        /// Moves the body at once and reports the new position.
        /// </summary>
        public void SetPosition(float x, float z)
        {
            MoveTo(new Vector2(x, z));
        }

        /// <summary>
        /// Faces the body along (fx, 0, fz) and reports the rotation.
        /// </summary>
        public void SetRotation(float fx, float fz)
        {
            Vector2 forward = new Vector2(fx, fz);
            if (forward != Vector2.zero)
            {
                m_forward = forward.normalized;
            }
            Quaternion rot = FloatTool.RoundRotation(Quaternion.LookRotation(new Vector3(fx, 0, fz)), 4);
            if (OnRotationChange != null)
            {
                OnRotationChange(rot);
            }
        }

        /// <summary>
        /// The move applied at each step until the next call or StopMove.
        /// </summary>
        public void SetVelocity(float vx, float vz)
        {
            m_velocity = new Vector2(vx, vz);
        }

        public void StopMove()
        {
            m_velocity = Vector2.zero;
        }

        /// <summary>
        /// A disabled body neither moves nor touches other bodies.
        /// </summary>
        public void DisablePhysic()
        {
            m_enabled = false;
        }

        public void EnablePhysic()
        {
            m_enabled = true;
        }

        /// <summary>
        /// Takes the body out of the world.
        /// </summary>
        public void Remove()
        {
            if (m_registered)
            {
                m_registered = false;
                m_velocity = Vector2.zero;
                m_contacts.Clear();
                m_lastContacts.Clear();
                PhysicManager.RemoveBody(this);
            }
        }

        internal void MoveTo(Vector2 pos)
        {
            m_position = FloatTool.RoundVector2(pos, 4);
            PositionChanged = true;
            if (OnPositionChange != null)
            {
                OnPositionChange(m_position);
            }
        }

        internal void SwapContacts()
        {
            List<PhysicBody> temp = m_lastContacts;
            m_lastContacts = m_contacts;
            m_contacts = temp;
            m_contacts.Clear();
        }

        private void OnDestroy()
        {
            Remove();
        }
    }
}
