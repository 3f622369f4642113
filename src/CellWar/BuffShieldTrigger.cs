/*
 * Tracks a shield's remaining hit points for a buff. The arguments give the stacking flag, start
 * frame, initial shield and end frame. Entering, resetting and restarting refill the shield to its
 * initial value, while stacking adds another full initial amount on top. RemoveHp ends the trigger
 * once the shield would drop below zero.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
namespace CellWar
{
    public class BuffShieldTrigger : BuffTrigger
    {
        int m_initHp;
        int m_curHp;
        public BuffShieldTrigger() : base()
        {
        }

        public int InitHp
        {
            get { return m_initHp; }
        }

        public int CurHp
        {
            get
            {
                return m_curHp;
            }
        }

        protected override void OnInit(Queue<string> args)
        {
            // Only the exact string "1" sets the stacking flag; any other value leaves it false.
            _isOverBuffInstance = args.Dequeue() == "1";
            StartFrameCount = int.Parse(args.Dequeue());
            m_initHp = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());
            m_curHp = m_initHp;
        }
        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            m_curHp = m_initHp;
        }
        public override void Reset()
        {
            base.Reset();
            m_curHp = m_initHp;
        }

        public override void ReStart(SimpleSys.TriggerData data, int frameIndex)
        {
            base.ReStart(data, frameIndex);
            m_curHp = m_initHp;
        }
        public override void Accumulative(SimpleSys.TriggerData data, int frameIndex)
        {
            base.Accumulative(data, frameIndex);
            // Example: with an initial shield of 100 and 30 left, a stack raises it to 130.
            m_curHp += m_initHp;
        }

        public void AddHp(int hp)
        {
            m_curHp += hp;
        }
        public void RemoveHp(int hp)
        {
            m_curHp -= hp;
            // A hit that leaves exactly 0 keeps the shield running; only going below zero clamps
            // it to 0 and exits.
            if (m_curHp < 0)
            {
                m_curHp = 0;
                Exit();
            }
        }
        protected override void InternalExit()
        {
            base.InternalExit();
        }
    }
}
