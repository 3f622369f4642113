/*
 * Pushes the owner backwards on every update by moving it toward a point m_repel units behind its
 * facing direction.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffRepelTrigger : BuffTrigger
    {
        private float m_repel;//击退距离
        private MonsterSession m_self;
        private Vector3 m_targetVct;
        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            m_repel = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }
        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            m_self = iData.SelfSession;
        }

        protected override void InternalUpdate(int frameIndex)
        {
            // The target is recomputed from the current position on each update, so the push goes
            // on for as long as the trigger keeps updating.
            Vector3 targetVct = m_self.SessionData.Position - m_self.transform.forward * m_repel;
            m_self.MoveByTarget(targetVct);
        }


    }

}
