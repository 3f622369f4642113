/*
 * Empty model class, injected as a singleton by PrewarMatchContext.
 */
namespace CellWar
{
    public class PrewarMatchModel : BelriLix.ModelBase
    {
    }
}
