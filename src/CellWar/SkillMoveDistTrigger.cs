using System.Collections.Generic;

namespace CellWar {
public class SkillMoveDistTrigger : SimpleSys.Trigger {
	public float MoveDistance;
	/// <summary>
	/// Takes one float distance, parsed in the current culture's number format.
	/// </summary>
	protected override void OnInit(Queue<string> args)
	{
		MoveDistance = float.Parse(args.Dequeue());
	}
}
}
