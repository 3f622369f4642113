using System.Collections.Generic;
using System.Globalization;

namespace CellWar {
public class SkillMoveDistTrigger : SimpleSys.Trigger {
	public float MoveDistance;
	/// <summary>
	/// Takes one float distance, parsed in the invariant culture's number format.
	/// </summary>
	protected override void OnInit(Queue<string> args)
	{
		MoveDistance = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
	}
}
}
