/*
 * Keeps buff 800013 on each friendly monster and race whose position lies inside a rectangle
 * around the target position while the trigger runs. InternalEnter fixes the rectangle once. Each
 * InternalUpdate scans all monsters and races, giving the buff to those that enter and taking one
 * stack back from those that leave. InternalExit then withdraws the stacks still held. Two
 * dictionaries keyed by session ID record who currently holds a stack from this trigger, so each
 * session is counted at most once.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;
using UnityEngine;

namespace CellWar
{
    public class BuffChangeSpeedByRectTrigger : BuffTrigger
    {
        private float m_lenghtZ;
        private float m_widthX;
        /// <summary>
        /// Half of m_widthX, rounded to four decimals; the update scans pass this value to
        /// IsInRect.
        /// </summary>
        private float m_halfWidthX;
        private Vector3 m_centerPos;
        private Vector3 m_forwad;
        private float m_speedPercent;
        private bool m_isAdd;
        /// <summary>
        /// Sessions that received a stack from this trigger, keyed by session ID; an entry here
        /// means one stack is owed back when the session leaves or the trigger exits.
        /// </summary>
        private Dictionary<int, MonsterSession> m_addedSession = new Dictionary<int, MonsterSession>();
        private Dictionary<int, RaceSession> m_addedRaceSession = new Dictionary<int, RaceSession>();

        public float SpeedPercent { get { return m_speedPercent; } }
        public bool IsAdd { get { return m_isAdd; } }

        protected override void OnInit(Queue<string> args)
        {
            ParseGenericArgs(args);
            // After the generic arguments come the add flag (only the text "1" counts as true),
            // then length, width and speed percent.
            m_isAdd = args.Dequeue() == "1";
            m_lenghtZ = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_widthX = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_speedPercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            m_halfWidthX = FloatTool.Round(m_widthX * 0.5f, 4);
        }

        public override void Reset()
        {
            // Clears only the tracking maps; stacks already given out are not taken back here.
            base.Reset();

            m_addedRaceSession.Clear();
            m_addedSession.Clear();
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            // The rectangle is anchored half a length behind the target along world z, and
            // m_forwad points toward the point half a length ahead, so it is (0,0,1) for any
            // positive length. For example, target (10,0,20) with length 6 gives anchor (10,0,17)
            // and end (10,0,23). A zero length normalizes to the zero vector.
            m_centerPos = FloatTool.RoundVector3(iData.TargetPosition - new Vector3(0, 0, m_lenghtZ * 0.5f), 4);
            Vector3 endPos = FloatTool.RoundVector3(iData.TargetPosition + new Vector3(0, 0, m_lenghtZ * 0.5f), 4);
            m_forwad = FloatTool.RoundVector3((endPos - m_centerPos).normalized, 4);
        }

        protected override void InternalUpdate(int frameIndex)
        {
            if (IsExecuteFinished)
            {
                return;
            }

            foreach (var session in BattleData.Instance.MonsterDic.Values)
            {
                // Dead monsters are neither given a stack nor checked for leaving, so their entry
                // stays in m_addedSession.
                if (session.SessionData.SessionState == SessionStateType.Death)
                {
                    continue;
                }

                if (iData.SelfEntitySession.Data.IsFriend(session.SessionData.Camp))
                {
                    // Only untracked sessions can gain a stack, which keeps the same monster from
                    // being counted twice.
                    if (!m_addedSession.ContainsKey(session.SessionData.Id))
                    {
                        if (MathTool.IsInRect(m_centerPos, m_forwad, session.SessionData.Position, m_lenghtZ, m_halfWidthX))
                        {
                            // If the monster already carries buff 800013, one stack is added to
                            // it; otherwise the buff is started with a clone of this trigger's
                            // instance data.
                            var buff = session.GetBuff(800013);
                            if (buff != null)
                            {
                                buff.AddAccumulative();
                                m_addedSession.Add(session.SessionData.Id, session);
                            }
                            else
                            {
                                var newInstance = (InstanceData)iData.Clone();
                                session.PlayBuff(800013, newInstance);
                                m_addedSession.Add(session.SessionData.Id, session);
                            }
                        }
                    }
                    else
                    {
                        // Leaving the rectangle returns one stack and removes the buff once no
                        // stacks remain. The session is untracked even if the buff is already
                        // gone, so it can be counted again if it re-enters.
                        if (!MathTool.IsInRect(m_centerPos, m_forwad, session.SessionData.Position, m_lenghtZ, m_halfWidthX))
                        {
                            var buff = session.GetBuff(800013);
                            if (buff != null)
                            {
                                buff.RemoveAccumulative();
                                if (buff.AccumulativeCount <= 0)
                                {
                                    buff.Remove();
                                }
                            }

                            m_addedSession.Remove(session.SessionData.Id);
                        }
                    }
                }
            }

            // Races follow the same enter and leave rules, tested at OriginRacePos, and are not
            // filtered by death state.
            foreach (var race in BattleData.Instance.RaceDic.Values)
            {
                if (iData.SelfEntitySession.Data.IsFriend(race.SessionData.Camp))
                {
                    if (!m_addedRaceSession.ContainsKey(race.SessionData.Id))
                    {
                        if (MathTool.IsInRect(m_centerPos, m_forwad, race.SessionData.OriginRacePos, m_lenghtZ, m_halfWidthX))
                        {
                            var buff = race.GetBuff(800013);
                            if (buff != null)
                            {
                                buff.AddAccumulative();
                                m_addedRaceSession.Add(race.SessionData.Id, race);
                            }
                            else
                            {
                                var newInstance = (InstanceData)iData.Clone();
                                race.PlayBuff(800013, newInstance);
                                m_addedRaceSession.Add(race.SessionData.Id, race);
                            }
                        }
                    }
                    else
                    {
                        if (!MathTool.IsInRect(m_centerPos, m_forwad, race.SessionData.OriginRacePos, m_lenghtZ, m_halfWidthX))
                        {
                            var buff = race.GetBuff(800013);
                            if (buff != null)
                            {
                                buff.RemoveAccumulative();
                                if (buff.AccumulativeCount <= 0)
                                {
                                    buff.Remove();
                                }
                            }

                            m_addedRaceSession.Remove(race.SessionData.Id);
                        }
                    }
                }
            }
        }

        protected override void InternalExit()
        {
            // On exit, a stack is given back only by tracked sessions that are still alive and
            // still inside the rectangle, tested with m_widthX as the width argument.
            foreach (var session in BattleData.Instance.MonsterDic.Values)
            {
                if (session.SessionData.SessionState == SessionStateType.Death)
                {
                    continue;
                }

                if (m_addedSession.ContainsKey(session.SessionData.Id))
                {
                    if (MathTool.IsInRect(m_centerPos, m_forwad, session.SessionData.Position, m_lenghtZ, m_widthX))
                    {
                        var buff = session.GetBuff(800013);
                        if (buff != null)
                        {
                            buff.RemoveAccumulative();
                            if (buff.AccumulativeCount <= 0)
                            {
                                buff.Remove();
                            }
                        }
                    }
                }
            }

            // Tracking is cleared after the scan whether or not a stack was returned, so a later
            // enter starts from empty.
            m_addedSession.Clear();

            foreach (var race in BattleData.Instance.RaceDic.Values)
            {
                if (m_addedRaceSession.ContainsKey(race.SessionData.Id))
                {
                    if (MathTool.IsInRect(m_centerPos, m_forwad, race.SessionData.OriginRacePos, m_lenghtZ, m_widthX))
                    {
                        var buff = race.GetBuff(800013);
                        if (buff != null)
                        {
                            buff.RemoveAccumulative();
                            if (buff.AccumulativeCount <= 0)
                            {
                                buff.Remove();
                            }
                        }
                    }
                }
            }

            m_addedRaceSession.Clear();

        }

        public override SimpleSys.ITrigger Clone()
        {
            var clone = (BuffChangeSpeedByRectTrigger)base.Clone();
            // Each clone gets its own empty tracking maps, so its stacks are counted separately
            // from this instance's.
            clone.m_addedSession = new Dictionary<int, MonsterSession>();
            clone.m_addedRaceSession = new Dictionary<int, RaceSession>();

            return clone;
        }
    }
}
