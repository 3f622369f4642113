/*
 * Scales outgoing damage by a base factor, then again once for each other friendly unit type
 * present. AfterBirth counts distinct type ids among living allies in the same round, leaving out
 * the owner's own type and BuilderForce units. BeforeDamage applies the first percentage and flat
 * value once, then the second pair once per counted type.
 */
using System.Collections.Generic;
using System.Globalization;

namespace CellWar
{
    public class BuffRejectTrigger : BuffTrigger
    {

        private float _percentage;
        private float _percentage2;
        private int _value;
        private int _value2;
        /// <summary>
        /// Set by AfterBirth. It stays 0 until that runs, so BeforeDamage then applies only the
        /// first pair.
        /// </summary>
        private int _count;


        protected override void OnInit(Queue<string> args)
        {
            _percentage = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _percentage2 = float.Parse(args.Dequeue(), CultureInfo.InvariantCulture);
            _value = int.Parse(args.Dequeue());
            _value2 = int.Parse(args.Dequeue());
        }

        public override void AfterBirth()
        {
            // A set, so several units of one type count once.
            HashSet<int> typeids = new HashSet<int>();
            foreach (var item in BelriLix.Singleton<BattleData>.Instance.MonsterDataList)
            {
                var monsterSessionData = item.Value;
                if(monsterSessionData.Camp != iData.SelfSessionData.Camp) continue;
                if(monsterSessionData.IsDeath) continue;
                if (monsterSessionData.ConfigData.BattleTypeEnum == ConfigData.MonsterBattleType.BuilderForce) continue;
                if(monsterSessionData.ConfigData.TypeId == iData.SelfSessionData.ConfigData.TypeId) continue;
                if(monsterSessionData.gameRound != iData.SelfSessionData.gameRound)continue;
                typeids.Add(monsterSessionData.ConfigData.TypeId);
            }
            _count = typeids.Count;
        }

        public override int BeforeDamage(SkillInstance skill, MonsterSessionData target, int damage)
        {
            damage = (int)(damage * (1 + _percentage) + _value);
            // Example: damage 100, first pair 0.1 and 0, second pair 0.05 and 2, count 2. The
            // first step gives 110, the next gives 117 (117.5 truncated) and the last gives 124
            // (124.85 truncated).
            for (int i = 0; i < _count; i++)
            {
                damage = (int)(damage * (1 + _percentage2) + _value2);
            }
            damage = damage < 0 ? 0 : damage;
            return damage;
        }
    }
}
