/*
 * Reads the cooldown length in frames from one integer argument.
 */
using System.Collections.Generic;

namespace CellWar {
public class SkillCdTrigger : SimpleSys.Trigger {
	public int CdFrameCount;
	protected override void OnInit(Queue<string> args)
	{
		CdFrameCount = int.Parse(args.Dequeue());
	}
}
}
