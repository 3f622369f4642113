// Stand-in for StrangeIoC (strange.extensions.context.impl): the MonoBehaviour that carries a
// context; views below it in the hierarchy register with that context.
using strange.extensions.context.api;
using UnityEngine;

namespace strange.extensions.context.impl
{
    public class ContextView : MonoBehaviour
    {
        public IContext context { get; set; }

        /// <summary>
        /// Tells the context it is removed.
        /// </summary>
        protected virtual void OnDestroy()
        {
            if (context != null)
            {
                context.OnRemove();
            }
        }
    }
}
