using strange.extensions.mediation.impl;

namespace BelriLix
{
    /// <summary>
    /// A mediated view: its Awake or Start registers it with the module's context, which gives
    /// it its mediator; its OnDestroy removes them.
    /// </summary>
    public class ViewBase : View
    {
    }
}
