namespace BelriLix
{
    /// <summary>
    /// Base of a module's data model, bound as an injected singleton.
    /// </summary>
    public class ModelBase
    {
    }
}
