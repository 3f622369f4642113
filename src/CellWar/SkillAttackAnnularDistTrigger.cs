/*
 * Parses AttackInnerOutDistance, then AttackDistance, in queue order, as invariant-culture floats,
 * so "2.5" reads the same under any locale.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CellWar {
public class SkillAttackAnnularDistTrigger : SimpleSys.Trigger {
	public float AttackInnerOutDistance;
	public float AttackDistance;
	protected override void OnInit(Queue<string> args)
	{
		AttackInnerOutDistance = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
		AttackDistance = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
	}
}
}
