/*
 * Turns one binding-handle group on when the trigger enters and off when it exits, within a
 * configured start and end frame. If the owner is dead or destroyed, enter exits at once and exit
 * leaves the group untouched.
 */
using System.Collections.Generic;
namespace CellWar
{
    public class FxByBindingHandleTrigger : FxTrigger
    {
        protected int m_index;
        protected GameObjBindingHandle m_bindingHandle;
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());
            m_index = int.Parse(args.Dequeue());
        }

        /// <summary>
        /// Reads m_data, not its parameter.
        /// </summary>
        private bool Cancel(SimpleSys.TriggerData data)
        {
            var simpleData = (m_data as InstanceData);
            if (simpleData.SelfSession.SessionData.SessionState == SessionStateType.Death || simpleData.SelfSession.SessionData.SessionState == SessionStateType.Destroy)
            {
                return true;
            }
            return false;
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            if (Cancel(m_data))
            {
                Exit();
                return;
            }

            // The handle is searched for among the entity's children, inactive ones included; if
            // none is found, TriggerActive does nothing.
            m_bindingHandle = iData.SelfEntitySession.gameObject.GetComponentInChildren<GameObjBindingHandle>(true);
            TriggerActive(true);
        }
        protected override void InternalExit()
        {
            if (Cancel(m_data))
            {
                return;
            }
            TriggerActive(false);
        }

        void TriggerActive(bool b)
        {
            if (m_bindingHandle != null)
                m_bindingHandle.SetActiveByGruop(m_index, b);
        }
    }
}
