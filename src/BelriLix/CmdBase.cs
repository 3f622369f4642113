using strange.extensions.command.impl;
using strange.extensions.context.api;
using UnityEngine;

namespace BelriLix
{
    /// <summary>
    /// A module command. Execute does nothing here, so subclasses may call base.Execute().
    /// </summary>
    public class CmdBase : Command
    {
        /// <summary>
        /// The GameObject of the module's ContextRoot.
        /// </summary>
        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject ContextView { get; set; }

        public override void Execute()
        {
        }
    }
}
