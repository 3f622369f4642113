/*
 * Creates the rename context when this root component wakes.
 */
using BelriLix;

namespace CellWar
{
    public class ReNameEntry : ContextRoot
    {
        void Awake()
        {
            #region MVCS
            context = new ReNameContext(this);

            #endregion

        }
    }
}
