/*
 * Applies one percentage to attack, move, monster creation and skill cooldown speed while the
 * trigger is active. It is configured either from arguments in OnInit or directly through Init.
 * InternalEnter adds the same value to all four stats and InternalExit removes it, so each enter
 * is balanced by one exit.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffSpeedTrigger : BuffTrigger
    {
        public float SpeedPercent { get { return m_speedPercent; } }
        public bool IsAdd { get { return m_isAdd; } }
        private float m_speedPercent;
        private bool m_isAdd;

        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            // Only the exact string "1" sets m_isAdd.
            m_isAdd = args.Dequeue() == "1";
            m_speedPercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }


        /// <summary>
        /// Sets the trigger up from code instead of from parsed arguments. It has to run before
        /// enter, since SpeedPercent is read on enter and on exit.
        /// </summary>
        public void Init(bool isOverBuffInstance, int startFrame, int endFrame, float speedPercent, bool isAdd)
        {
            _isOverBuffInstance = isOverBuffInstance;
            StartFrameCount = startFrame;
            EndFrameCount = endFrame;
            m_speedPercent = speedPercent;
            m_isAdd = isAdd;
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            iData.SelfEntitySession.Data.AddAttackSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.AddMoveSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.AddMonsterCreateSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.AddSkillCdSpeedPercent(SpeedPercent);
        }
        protected override void InternalExit()
        {
            base.InternalExit();
            // Removes exactly what enter added; the percentage has no setter outside Init and
            // OnInit, so both sides use the same value.
            iData.SelfEntitySession.Data.RemoveAttackSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.RemoveMoveSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.RemoveMonsterCreateSpeedPercent(SpeedPercent);
            iData.SelfEntitySession.Data.RemoveSkillCdSpeedPercent(SpeedPercent);
        }
    }
}
