/*
 * Unity component that turns the first touch, or the left mouse button when no touch exists, into
 * one TouchType and screen position per frame. Awake stores the first instance as a static
 * accessor, and later instances leave it unchanged. Each Update first classifies input in
 * CheckTouch, then CheckTouchMap raycasts that position against the Map layer while a touch is
 * active.
 */
using strange.extensions.signal.impl;
using UnityEngine;

namespace CellWar
{
    public class TouchMap : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake; it stays null until then.
        /// </summary>
        static TouchMap m_instance;

        /// <summary>
        /// 得到TouchMap实例
        /// </summary>
        public static TouchMap Instance
        {
            get { return m_instance; }
        }

        //触控方式
        TouchType m_touchType;

        /// <summary>
        /// 得到设置触控方式
        /// </summary>
        public TouchType TouType
        {
            get
            {
                return m_touchType;
            }
            set
            {
                m_touchType = value;
            }
        }

        //触控信号--发送放开射线碰撞点
        public Signal<Vector3> SglTouchPosEnd = new Signal<Vector3>();
        //触控信号--发送移动射线碰撞点
        public Signal<Vector3> SglTouchPosMove = new Signal<Vector3>();
        //触控信号--发送按下射线碰撞点
        public Signal<Vector3> SglTouchPosBegin = new Signal<Vector3>();
        //触控点（屏幕像素点）
        public Vector3 TouchPos = Vector3.zero;
        //触控点（世界碰撞点）
        public Vector3 TouchPos3D = Vector3.zero;

        protected void Awake()
        {
            if (m_instance == null)
            {
                m_instance = this;
            }
        }

        private void Update()
        {
            CheckTouch();
            CheckTouchMap(TouchPos);
        }

        /// <summary>
        /// 侦测用户点击
        /// </summary>
        private void CheckTouch()
        {
            if (Input.touchCount > 0)
            {
                Touch touch = Input.touches[0];
                // Stationary and Canceled phases keep the previous type, while the position still
                // updates.
                if (touch.phase == TouchPhase.Began)
                {
                    m_touchType = TouchType.Began;
                }
                else if (touch.phase == TouchPhase.Moved)
                {
                    m_touchType = TouchType.Moved;
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    m_touchType = TouchType.Ended;
                }
                TouchPos = touch.position;
                // Returns here so mouse state is ignored whenever a touch exists.
                return;
            }

            // Button down is checked before up, and a held button counts as Moved: the press frame
            // gives Began, later frames give Moved, and the release gives Ended.
            if (Input.GetMouseButtonDown(0))
            {
                m_touchType = TouchType.Began;
                TouchPos = Input.mousePosition;
            }
            else if (Input.GetMouseButtonUp(0))
            {
                m_touchType = TouchType.Ended;
                TouchPos = Input.mousePosition;
            }
            else if (Input.GetMouseButton(0))
            {
                m_touchType = TouchType.Moved;
                TouchPos = Input.mousePosition;
            }
            else
            {
                // With no input, the position is reset to zero.
                m_touchType = TouchType.NoTouch;
                TouchPos = Vector3.zero;
            }
        }

        /// <summary>
        /// 侦测是否点击到地图
        /// </summary>
        private void CheckTouchMap(Vector3 pos)
        {
            // NoTouch skips the raycast entirely.
            if (m_touchType == TouchType.Began ||
                m_touchType == TouchType.Moved ||
                m_touchType == TouchType.Ended)
            {
                Ray ray = Camera.main.ScreenPointToRay(pos);
                RaycastHit hit;
                int layerMask = 1 << LayerMask.NameToLayer("Map");

                if (Physics.Raycast(ray, out hit, 200f, layerMask))
                {
                }
            }
        }
    }
}
