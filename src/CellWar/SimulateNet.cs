/*
 * MonoBehaviour that exposes the last awakened instance statically and calls SendMsg about every
 * 0.1 s of frame time.
 */
using UnityEngine;
using strange.extensions.signal.impl;

namespace CellWar
{
    public class SimulateNet : MonoBehaviour
    {

        //模拟网络发送的时间间隔
        private const float m_frameTime = 0.1f;
        private float m_curTime = 0;
        private int m_frameIndex = 0;


        public static SimulateNet Instance = null;
        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            this.m_curTime += Time.deltaTime;
            if (this.m_curTime >= m_frameTime)
            {
                // Resetting to zero drops the overshoot: with 0.06 s frames it fires at 0.12 s,
                // and the extra 0.02 s is lost.
                this.m_curTime = 0;
                this.m_frameIndex++;
                SendMsg();
            }
        }

        public void SendMsg()
        {
        }
    }
}
