/*
 * Switches a binding-handle effect group on the owner as its health fraction falls through
 * configured thresholds. OnInit reads pairs of threshold and group index. Enter and exit both
 * reset the handle. Each update computes Hp/FullHp, picks the last threshold in the list that the
 * fraction does not exceed, and activates that entry's group only when the chosen index changes.
 * If the handle was missing on enter, later updates look it up again.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Globalization;
namespace CellWar
{
    public class BuffHpChangeFxByBindingTrigger : FxTrigger
    {
        /// <summary>
        /// Health fractions kept in step with m_indexList, so entry i of each list belongs
        /// together.
        /// </summary>
        protected List<float> m_hpList = new List<float>();
        protected List<int> m_indexList = new List<int>();
        private MonsterSessionData m_selfData;
        protected GameObjBindingHandle m_bindingHandle;
        /// <summary>
        /// -1 means no group is chosen yet, so the first update with a matching threshold counts as
        /// a change.
        /// </summary>
        private int m_curIndex = -1;
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = 0;
            EndFrameCount = -1;
            // Arguments are read two at a time, threshold then group index; an odd count makes the
            // second Dequeue throw on the empty queue.
            while (args.Count > 0)
            {
                m_hpList.Add(float.Parse(args.Dequeue(), CultureInfo.InvariantCulture));
                m_indexList.Add(int.Parse(args.Dequeue()));
            }
        }
        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            m_selfData = (iData.SelfEntitySession.Data as MonsterSessionData);
            m_bindingHandle = iData.SelfEntitySession.transform.GetComponentInChildren<GameObjBindingHandle>(true);
            if (m_bindingHandle != null)
            {
                m_bindingHandle.ResetAllState();
            }
        }
        protected override void InternalExit()
        {
            if (m_bindingHandle != null)
            {
                m_bindingHandle.ResetAllState();
            }
            // Clearing the index makes the next run activate a group again, even at the same
            // health.
            m_curIndex = -1;
        }
        protected override void InternalUpdate(int frameIndex)
        {
            if (m_selfData == null)
            {
                return;
            }
            if (m_bindingHandle == null)
            {
                // While the handle is missing, the lookup is retried on each update, but only when
                // the render system can render and the owner is alive.
                if (BelriLix.Singleton<RenderSystem>.Instance.IsCanRender())
                {
                    var dataTmp = m_data as InstanceData;
                    if (dataTmp.SelfSessionData != null && !dataTmp.SelfSessionData.IsDeath)
                    {
                        m_bindingHandle = dataTmp.SelfSession.transform.GetComponentInChildren<GameObjBindingHandle>(true);
                        if (m_bindingHandle != null)
                        {
                            m_bindingHandle.ResetAllState();
                        }
                    }
                }
            }
            if (m_bindingHandle == null)
            {
                return;
            }
            // At zero health or below, the trigger ends itself instead of switching groups.
            if (m_selfData.Hp <= 0)
            {
                Exit();
                return;
            }
            // Example: Hp 350 and FullHp 1000 give 0.35, rounded to four places.
            var hp = FloatTool.Round((float)m_selfData.Hp / (float)m_selfData.FullHp, 4);
            var count = m_hpList.Count;
            var tmpCurIndex = m_curIndex;
            // Scans backwards and stops at the first threshold the fraction does not exceed. With
            // thresholds [1, 0.5, 0.2] and fraction 0.35, index 2 fails (0.35 > 0.2) and index 1
            // matches, so group m_indexList[1] is used. If nothing matches, the previous index is
            // kept.
            for (int i = count - 1; i >= 0; i--)
            {
                if (hp <= m_hpList[i])
                {
                    tmpCurIndex = i;
                    break;
                }
            }
            if (m_curIndex != tmpCurIndex)
            {
                m_curIndex = tmpCurIndex;
                if (m_curIndex >= 0 && m_curIndex < count)
                {
                    m_bindingHandle.SetActiveByGruop(m_indexList[m_curIndex], true);
                }
            }
        }
    }
}
