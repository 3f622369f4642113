/*
 * Raises outgoing damage for hits that pass the filter, first by a percentage and then by a flat
 * amount, and floors the result at zero.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffKillerTrigger : BuffTrigger
    {
        private float _percentage;
        private float _value;

        protected override void OnInit(Queue<string> args)
        {
            ParseFilterArgs(args);
            _percentage = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _value = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
        }

        public override int BeforeDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
            if (Check(iData.SelfSessionData, skill, target, damage))
            {
                // Example: damage 100, _percentage 0.2 and _value 5 give (int)(120 + 5) = 125; the
                // cast truncates toward zero.
                damage = (int)(damage * (1 + _percentage) + _value);
            }
            damage = damage < 0 ? 0 : damage;
            return damage;
        }
    }
}
