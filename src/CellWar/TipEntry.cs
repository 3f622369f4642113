/*
 * Creates the tip context when this root component wakes.
 */
using BelriLix;

namespace CellWar
{
    public class TipEntry : ContextRoot
    {
        void Awake()
        {
            #region MVCS
            context = new TipContext(this);

            #endregion

        }
    }
}
