/*
 * Sequence with a single child, so it passes exactly when IsInWarningDistance passes.
 */
using UnityEngine;

namespace CellWar
{
    public class IsCanWarning : SimpleAI.Sequence
    {
        public IsCanWarning()
            : base("IsCanWarning")
        {
            this.Add(new IsInWarningDistance());
        }
    }
}
