// Stand-in for StrangeIoC (strange.extensions.mediation.impl): the view base class, which
// registers with its context so that it gets its mediators.
using strange.extensions.context.api;
using strange.extensions.context.impl;
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    public class View : MonoBehaviour
    {
        private IContext m_context;

        /// <summary>
        /// Registers with the context of the nearest context view above, if it has one yet.
        /// </summary>
        protected virtual void Awake()
        {
            Register(false);
        }

        /// <summary>
        /// Registers if Awake could not: with the nearest context view's context, or the first
        /// context.
        /// </summary>
        protected virtual void Start()
        {
            if (m_context == null)
            {
                Register(true);
            }
        }

        protected virtual void OnDestroy()
        {
            if (m_context != null)
            {
                m_context.RemoveView(this);
            }
        }

        private void Register(bool finalTry)
        {
            for (Transform t = transform.parent; t != null; t = t.parent)
            {
                ContextView contextView = t.GetComponent<ContextView>();
                if (contextView != null)
                {
                    if (contextView.context != null)
                    {
                        m_context = contextView.context;
                        m_context.AddView(this);
                        return;
                    }
                    break;
                }
            }
            if (finalTry && MVCSContext.firstContext != null)
            {
                m_context = MVCSContext.firstContext;
                m_context.AddView(this);
            }
        }
    }
}
