/*
 * Takes one invariant-culture float, AttackPercent, from the front of the argument queue.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CellWar {
public class SkillAttackPercentTrigger : SimpleSys.Trigger {
	public float AttackPercent;
	protected override void OnInit(Queue<string> args)
	{
		AttackPercent = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
	}
}
}
