/*
 * Base for damage triggers. DoDamage routes a hit through the attacker's BeforeDamage, then the
 * target's ProcessHurt, then the attacker's AfterDamage. GetDemageMonsters gathers the units
 * within a circle that belong to the given camp, are alive, match the battle type, are not
 * invincible and are not still being born.
 */
using System.Collections.Generic;
namespace CellWar
{
    public class DemageTrigger : BuffTrigger
    {
        protected void DoDamage(MonsterSessionData attacker, SkillInstance skill, MonsterSessionData target, int damage)
        {
            // The value returned by BeforeDamage is what the target takes and what AfterDamage
            // sees.
            damage = attacker.Session.BeforeDamage(skill, target, damage);
            target.Session.ProcessHurt(attacker, skill, damage);
            attacker.Session.AfterDamage(skill, target, damage);
        }
        protected List<MonsterSession> GetDemageMonsters(CampType camp, ConfigData.MonsterBattleType battleType, UnityEngine.Vector3 sourcePos, float radius)
        {
            var monsters = BelriLix.Singleton<BattleData>.Instance.MonsterDataList;
            // Stays null until the first hit, so callers have to handle a null result when nothing
            // is in range.
            List<MonsterSession> result = null;
            foreach (var pair in monsters)
            {
                var targetData = pair.Value;
                if (targetData.IsDeath)
                {
                    continue;
                }
                // Units in the Center camp are included along with the requested camp.
                if (targetData.Camp == camp || targetData.Camp == CampType.Center)
                {
                    // Battle types are compared as bit flags; any shared bit qualifies.
                    if (((battleType & targetData.ConfigData.BattleTypeEnum) != 0))
                    {
                        if (targetData.Session.HasBuffAttribute(BuffAttributeType.Invincible))
                        {
                            continue;
                        }
                        if (targetData.SessionState == SessionStateType.Birth)      //刚出生，还不能吃到伤害
                            continue;

                        // The unit's own shape radius is passed in along with the circle's radius.
                        if (MathTool.IsInCircle2D(sourcePos, radius, targetData.Position, targetData.Session.ShapeRadius))
                        {
                            if (result == null)
                            {
                                result = new System.Collections.Generic.List<MonsterSession>();
                            }
                            result.Add(targetData.Session);
                        }
                    }
                }
            }
            return result;
        }
    }
}
