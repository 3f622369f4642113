/*
 * Reads EndFrameCount from one integer argument; an empty queue or non-integer text throws.
 */
using System.Collections.Generic;

namespace CellWar {
public class LifeTrigger : SimpleSys.Trigger {
    protected override void OnInit(Queue<string> args)
    {
        EndFrameCount = int.Parse(args.Dequeue());
    }
}
}
