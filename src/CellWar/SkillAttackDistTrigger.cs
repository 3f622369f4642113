/*
 * Takes one invariant-culture float, the attack distance, from the front of the argument queue.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CellWar {
public class SkillAttackDistTrigger : SimpleSys.Trigger {
	public float AttackDistance;
	protected override void OnInit(Queue<string> args)
	{
		AttackDistance = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
	}
}
}
