using strange.extensions.mediation.impl;

namespace BelriLix
{
    /// <summary>
    /// A module mediator: added to its view's object, injected, then OnRegister; OnRemove when
    /// the view goes.
    /// </summary>
    public class MediatorBase : Mediator
    {
    }
}
