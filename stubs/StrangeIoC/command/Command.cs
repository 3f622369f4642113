// Stand-in for StrangeIoC (strange.extensions.command.impl): the command base class.
namespace strange.extensions.command.impl
{
    /// <summary>
    /// Made anew for each dispatch of its signal, injected, then executed.
    /// </summary>
    public abstract class Command
    {
        public abstract void Execute();
    }
}
