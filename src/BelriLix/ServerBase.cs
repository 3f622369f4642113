namespace BelriLix
{
    /// <summary>
    /// Base of a module's network service, bound as an injected singleton.
    /// </summary>
    public class ServerBase
    {
    }
}
