using strange.extensions.context.impl;

namespace BelriLix
{
    /// <summary>
    /// The MonoBehaviour of a module: its subclass builds the module's context in Awake. When
    /// its object is destroyed the context is removed, which dispatches ContextEnd.
    /// </summary>
    public class ContextRoot : ContextView
    {
    }
}
