/*
 * Per-node state for a LinkList: identity, render handle, line growth and line look. The Position,
 * Rotation and LocalScale setters push every change to the RenderSystem entry named by RenderId.
 * RenderId therefore has to be assigned, as Connect does, before these setters affect the drawn
 * line.
 */
namespace CellWar
{
    using BelriLix;
    using UnityEngine;

    public class LinkNodeData
    {
        /// <summary>
        /// LinkList finds nodes by this id and also uses it as an index into
        /// BattleData.MonsterDataList.
        /// </summary>
        public int Id;
        /// <summary>
        /// Set by Connect from the render object it creates; RemoveLine removes the render under
        /// this id.
        /// </summary>
        public int RenderId;
        private Vector3 m_position;
        private Quaternion m_rotation;
        public LineRenderer LineR;
        /// <summary>
        /// True once ScaleZ has grown to 1 in Runing; Connect resets it to false.
        /// </summary>
        public bool IsConnected;
        /// <summary>
        /// True while the node owns a line render object; RemoveLine clears it so Connect creates a
        /// new one.
        /// </summary>
        public bool HasConnecter;
        /// <summary>
        /// Fraction of the line's drawn length, from 0 to 1. Runing raises it by ShootSpeed on each
        /// call.
        /// </summary>
        public float ScaleZ;
        private Vector3 m_localScale = Vector3.one;
        /// <summary>
        /// Growth of ScaleZ per Runing call; at 0.1 the line reaches full length after roughly ten
        /// calls.
        /// </summary>
        public float ShootSpeed = 0.1f;
        public float StartWidth = 0.4f;
        public float EndWidth = 0.4f;
        public float OtherRemoveHpPercent = 0.8f;
        public string LineObjectName = string.Empty;
        public string LineObjectBundleName = string.Empty;

        public Vector3 Position
        {
            get
            {
                return this.m_position;
            }
            set
            {
                this.m_position = value;
                Singleton<RenderSystem>.Instance.UpdatePosition(this.RenderId, this.m_position);
            }
        }

        public Quaternion Rotation
        {
            get
            {
                return this.m_rotation;
            }
            set
            {
                this.m_rotation = value;
                Singleton<RenderSystem>.Instance.UpdateRoation(this.RenderId, this.m_rotation);
            }
        }

        public Vector3 LocalScale
        {
            get
            {
                return this.m_localScale;
            }
            set
            {
                this.m_localScale = value;
                Singleton<RenderSystem>.Instance.UpdateScale(this.RenderId, this.m_localScale);
            }
        }
    }
}
