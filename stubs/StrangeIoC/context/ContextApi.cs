// Stand-in for StrangeIoC (strange.extensions.context.api): the context interface and the keys
// of the context's own bindings.
namespace strange.extensions.context.api
{
    public interface IContext
    {
        /// <summary>
        /// A view has woken under this context.
        /// </summary>
        void AddView(object view);

        /// <summary>
        /// A view of this context is being destroyed.
        /// </summary>
        void RemoveView(object view);

        /// <summary>
        /// The context view is being destroyed.
        /// </summary>
        void OnRemove();
    }

    public enum ContextKeys
    {
        /// <summary>
        /// Names the binding of the context view's GameObject.
        /// </summary>
        CONTEXT_VIEW
    }
}
