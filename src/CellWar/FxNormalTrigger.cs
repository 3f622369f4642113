/*
 * Spawns a plain effect between configured start and end frames, either attached to iData.FxParent
 * or placed at iData.FxPosition and FxRotation. On enable it registers with fog-of-war visibility
 * under the owner's camp. On exit it removes both the render object and that registration.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    public class FxNormalTrigger : FxTrigger
    {
        protected string m_fxBundleName;
        protected string m_fxName;
        protected bool m_atParent;

        /// <summary>
        /// Argument order: start frame, end frame, bundle name, effect name, parent flag ("1" for
        /// true).
        /// </summary>
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
            m_atParent = args.Dequeue()=="1";
        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);
            var ro = RenderSystem.Instance.AddRender(m_fxBundleName, m_fxName);
            m_id = ro.Id;

            ro.OnRenderObjectEnable = OnObjectEnable;
            // When parented, the position and rotation from the data are not applied.
            if (m_atParent)
            {
                ro.GameParent = iData.FxParent;
            }
            else
            {
                Position = iData.FxPosition;
                Rotation = iData.FxRotation;
            }

        }

        private void OnObjectEnable(RenderObject ro)
        {
            //加到特效显示集合中
            FOWSignal.Instance.AddVisibleFxSignal.Dispatch(iData.SelfSessionData.Camp, ro);
        }

        protected override void InternalExit()
        {
            RenderSystem.Instance.RemoveRender(Id);

            //移除指示器特效隐身监听
            FOWSignal.Instance.RemoveVisibleFxIdSignal.Dispatch(Id);
        }
    }
}
