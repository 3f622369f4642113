namespace BelriLix
{
    /// <summary>
    /// A mediated full-screen UI page, loaded under a module's ContextRoot on a canvas.
    /// </summary>
    public class UIViewBase : ViewBase
    {
    }
}
