// Stand-in for StrangeIoC (strange.extensions.command.api): the command binder's interfaces.
namespace strange.extensions.command.api
{
    public interface ICommandBinder
    {
        /// <summary>
        /// Binds commands to key, a signal.
        /// </summary>
        ICommandBinding Bind(object key);

        /// <summary>
        /// Removes every binding of key.
        /// </summary>
        void Unbind(object key);
    }

    public interface ICommandBinding
    {
        ICommandBinding To<T>();

        /// <summary>
        /// The binding is removed after its first run.
        /// </summary>
        ICommandBinding Once();
    }
}
