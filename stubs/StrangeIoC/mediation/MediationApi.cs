// Stand-in for StrangeIoC (strange.extensions.mediation.api): the mediation binder's interfaces.
namespace strange.extensions.mediation.api
{
    public interface IMediationBinder
    {
        /// <summary>
        /// Binds mediators to the view type T.
        /// </summary>
        IMediationBinding Bind<T>();
    }

    public interface IMediationBinding
    {
        IMediationBinding To<T>();
    }
}
