/*
 * Scales outgoing damage according to whether the target shares the owner's race. Same-race
 * targets use the first percentage and flat bonus; other races use the second pair.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 内战/克星
    /// </summary>
    public class BuffCivilWarTrigger : BuffTrigger
    {
        private float _percentage;
        private float _percentage2;
        private int _value;
        private int _value2;

        protected override void OnInit(Queue<string> args)
        {
            _percentage = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _percentage2 = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _value = int.Parse(args.Dequeue());
            _value2 = int.Parse(args.Dequeue());
        }

        public override int BeforeDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
            if (iData.SelfSessionData.ConfigData.Race == target.ConfigData.Race)
            {
                // The result is truncated toward zero: damage 100 with percentage 0.2 and value 5
                // gives 125.
                damage = (int)(damage * (1 + _percentage) + _value);
            }
            else
            {
                damage = (int)(damage * (1 + _percentage2) + _value2);
            }
            // Negative results, which percentages below -1 or negative values can produce, are
            // clamped to 0.
            damage = damage < 0 ? 0 : damage;
            return damage;
        }
    }
}
