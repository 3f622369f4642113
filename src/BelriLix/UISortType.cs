/*
 * Ranks UI sort layers bottom, middle and top, with None as the zero default.
 */
namespace BelriLix
{
    public enum UISortType
    {
        None,
        BottomUI,
        MiddleUI,
        TopUI,
    }
}
