/*
 * Reads the first stage's length in frames from one integer argument off the queue.
 */
using System.Collections.Generic;

namespace CellWar {
public class SkillFirstStageTrigger : SimpleSys.Trigger {
	public int FirstStageFrameCount;
	protected override void OnInit(Queue<string> args)
	{
		FirstStageFrameCount = int.Parse(args.Dequeue());
	}
}
}
