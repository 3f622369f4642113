/*
 * Spawns an effect that either attaches to iData.FxParent or sits at iData.FxPosition and
 * FxRotation. On enable it shows one of two named child objects, depending on whether the owner is
 * friendly to the local player's camp. Exit removes the render object.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CellWar
{
    public class FxNormalCampTrigger : FxTrigger
    {
        protected string m_fxBundleName;
        protected string m_fxName;
        protected bool m_atParent;

        private string m_fxBlueCampShowObject;
        private string m_fxRedCampShowObject;

        /// <summary>
        /// Argument order: start frame, end frame, bundle name, effect name, blue child name, red
        /// child name, parent flag ("1" for true).
        /// </summary>
        protected override void OnInit(Queue<string> args)
        {
            StartFrameCount = int.Parse(args.Dequeue());
            EndFrameCount = int.Parse(args.Dequeue());
            m_fxBundleName = args.Dequeue();
            m_fxName = args.Dequeue();
            m_fxBlueCampShowObject = args.Dequeue();
            m_fxRedCampShowObject = args.Dequeue();
            m_atParent = args.Dequeue() == "1";
        }

        private void OnObjectEnable(RenderObject ro)
        {
            m_id = ro.Id;
            //特效的自己组件可能没有用到
            var blue = ro.GameTransform.Find(m_fxBlueCampShowObject);
            var red = ro.GameTransform.Find(m_fxRedCampShowObject);
            // The camp toggle runs only when both children are found. Otherwise the children keep
            // their prefab state.
            if (blue != null && red != null)
            {
                // An owner friendly to the local player shows the blue child. Anything else shows
                // the red one.
                if (iData.SelfSession.SessionData.IsFriend(GameData.Instance.SelfSession.Camp))
                {
                    blue.gameObject.SetActive(true);
                    red.gameObject.SetActive(false);
                }
                else
                {
                    blue.gameObject.SetActive(false);
                    red.gameObject.SetActive(true);
                }
            }
        }


        private void OnObjectDisable(RenderObject ro)
        {

        }

        protected override void InternalEnter(int frameIndex)
        {
            base.InternalEnter(frameIndex);

            var ro = RenderSystem.Instance.AddRender(m_fxBundleName, m_fxName);
            m_id = ro.Id;

            ro.OnRenderObjectEnable = OnObjectEnable;
            ro.OnRenderObjectDisable = OnObjectDisable;

            // With the parent flag set, position and rotation are not assigned here.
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

        protected override void InternalExit()
        {
            RenderSystem.Instance.RemoveRender(Id);
        }
    }
}
