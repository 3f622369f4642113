// Stand-in for StrangeIoC (strange.extensions.mediation.impl): the mediator base class.
using UnityEngine;

namespace strange.extensions.mediation.impl
{
    /// <summary>
    /// Added to a view's GameObject when the view registers with its context.
    /// </summary>
    public class Mediator : MonoBehaviour
    {
        /// <summary>
        /// Runs once the mediator is injected.
        /// </summary>
        public virtual void OnRegister()
        {
        }

        /// <summary>
        /// Runs when the view is destroyed.
        /// </summary>
        public virtual void OnRemove()
        {
        }
    }
}
