/*
 * Reads BuffId from one integer argument taken off the queue.
 */
using System.Collections.Generic;

namespace CellWar {
public class SkillBuffTrigger : SimpleSys.Trigger {
	public int BuffId;
	protected override void OnInit(Queue<string> args)
	{
		BuffId = int.Parse(args.Dequeue());
	}
}
}
