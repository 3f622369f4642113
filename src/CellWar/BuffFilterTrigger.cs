/*
 * Base for triggers that decide whether a skill or target qualifies, using filters read from a
 * configuration queue. ParseFilterArgs must run during initialization, before CheckSkill,
 * CheckTarget or Check. It reads a bit mask of enabled filters, then one '|'-separated ID list per
 * set bit, then the And/Or rule. A mask of zero or less disables filtering, and every check then
 * returns true.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using BelriLix;

namespace CellWar
{
    /// <summary>
    /// 触发器过滤
    /// </summary>
    public abstract class BuffFilterTrigger : SimpleSys.Trigger
    {
        /// <summary>
        /// Bits combine: for example, 5 enables the attribute and battle-type filters. The skill ID
        /// bit is read only by CheckSkill, and the others only by CheckTarget.
        /// </summary>
        [Flags]
        private enum SpecifiedType
        {
            AttributeType = 1,
            RangeType = 2,
            BattleType = 4,
            TargetID = 8,
            SkillID = 16,
            RaceID = 32,
        }
        private enum Combination
        {
            And,
            Or,
        }

        private SpecifiedType _specifiedType;
        /// <summary>
        /// Each list stays null unless its bit is set, and it is read only under that bit.
        /// </summary>
        private ConfigData.MonsterAttributeType[] _attributeType;
        private ConfigData.MonsterSkillRangeType[] _rangeType;
        private ConfigData.MonsterBattleType[] _battleType;
        private int[] _targetIDs;
        private int[] _skillIDs;
        private int[] _raceIDs;
        private Combination _combination;

        protected void ParseFilterArgs(Queue<string> args)
        {
            _specifiedType = (SpecifiedType)int.Parse(args.Dequeue());
            // Returning here also skips reading the combination, so a disabled filter consumes
            // exactly one argument.
            if (_specifiedType <= 0)
            {
                return;
            }
            if ((_specifiedType & SpecifiedType.AttributeType) > 0)
            {
                // Lists are read in fixed bit order, lowest first. For example, mask 5 followed by
                // '1|3', '2' and '1' gives attributes 1 and 3, battle type 2 and the Or rule.
                var iAttributeType = args.Dequeue().Split('|');
                var length = iAttributeType.Length;
                _attributeType = new ConfigData.MonsterAttributeType[length];
                for (int i = 0; i < length; i++)
                {
                    _attributeType[i] = (ConfigData.MonsterAttributeType)int.Parse(iAttributeType[i]);
                }
            }

            if ((_specifiedType & SpecifiedType.RangeType) > 0)
            {
                var iRangeType = args.Dequeue().Split('|');
                var length = iRangeType.Length;
                _rangeType = new ConfigData.MonsterSkillRangeType[length];
                for (int i = 0; i < length; i++)
                {
                    _rangeType[i] = (ConfigData.MonsterSkillRangeType)int.Parse(iRangeType[i]);
                }
            }

            if ((_specifiedType & SpecifiedType.BattleType) > 0)
            {
                var iBattleType = args.Dequeue().Split('|');
                var length = iBattleType.Length;
                _battleType = new ConfigData.MonsterBattleType[length];
                for (int i = 0; i < length; i++)
                {
                    _battleType[i] = (ConfigData.MonsterBattleType)int.Parse(iBattleType[i]);
                }
            }

            if ((_specifiedType & SpecifiedType.TargetID) > 0)
            {
                // ID lists are parsed into int arrays, and a non-numeric entry throws
                // FormatException.
                _targetIDs = args.Dequeue().Split('|').Select(s => int.Parse(s)).ToArray();
            }

            if ((_specifiedType & SpecifiedType.SkillID) > 0)
            {
                _skillIDs = args.Dequeue().Split('|').Select(s => int.Parse(s)).ToArray();
            }

            if ((_specifiedType & SpecifiedType.RaceID) > 0)
            {
                _raceIDs = args.Dequeue().Split('|').Select(s => int.Parse(s)).ToArray();
            }
            // Read last: 0 selects And and 1 selects Or, while any other value makes the checks
            // throw NotSupportedException.
            _combination = (Combination)int.Parse(args.Dequeue());
        }

        protected bool CheckSkill(SkillInstance skill)
        {
            if (_specifiedType <= 0)
            {
                return true;
            }
            // Only the skill ID bit matters here. Under And, a mask without it passes every skill;
            // under Or, a mask without it rejects every skill.
            switch (_combination)
            {
                case Combination.And:
                    if ((_specifiedType & SpecifiedType.SkillID) > 0 && !_skillIDs.Contains(skill.Id))
                    {
                        return false;
                    }
                    break;
                case Combination.Or:
                    if ((_specifiedType & SpecifiedType.SkillID) > 0 && _skillIDs.Contains(skill.Id))
                    {
                        return true;
                    }
                    return false;
                default:
                    // Reached only for a combination value other than 0 or 1.
                    throw new NotSupportedException(string.Format("tpye:{0} not support", _combination));
            }
            // Reached only when And finds no mismatch.
            return true;
        }
        /// <summary>
        /// Tests the target's attribute, range type, battle type, type ID and race against each
        /// enabled list. Under And, every enabled list must contain the value: mask 5 with
        /// attributes 1 and 3 and battle type 2 rejects a target of attribute 1 and battle type 4.
        /// </summary>
        protected bool CheckTarget(MonsterSessionData target)
        {
            if (_specifiedType <= 0)
            {
                return true;
            }
            switch (_combination)
            {
                case Combination.And:
                    if ((_specifiedType & SpecifiedType.AttributeType) > 0 && !_attributeType.Contains(target.ConfigData.AttributeTypeEnum))
                    {
                        return false;
                    }
                    if ((_specifiedType & SpecifiedType.RangeType) > 0 && !_rangeType.Contains(target.ConfigData.SkillRangeTypeEnum))
                    {
                        return false;
                    }
                    if ((_specifiedType & SpecifiedType.BattleType) > 0 && !_battleType.Contains(target.ConfigData.BattleTypeEnum))
                    {
                        return false;
                    }
                    if ((_specifiedType & SpecifiedType.TargetID) > 0 && !_targetIDs.Contains(target.ConfigData.TypeId))
                    {
                        return false;
                    }
                    if ((_specifiedType & SpecifiedType.RaceID) > 0 && !_raceIDs.Contains(target.ConfigData.Race))
                    {
                        return false;
                    }
                    break;
                // With Or, one match accepts and no match rejects.
                case Combination.Or:
                    if ((_specifiedType & SpecifiedType.AttributeType) > 0 && _attributeType.Contains(target.ConfigData.AttributeTypeEnum))
                    {
                        return true;
                    }
                    if ((_specifiedType & SpecifiedType.RangeType) > 0 && _rangeType.Contains(target.ConfigData.SkillRangeTypeEnum))
                    {
                        return true;
                    }
                    if ((_specifiedType & SpecifiedType.BattleType) > 0 && _battleType.Contains(target.ConfigData.BattleTypeEnum))
                    {
                        return true;
                    }
                    if ((_specifiedType & SpecifiedType.TargetID) > 0 && _targetIDs.Contains(target.ConfigData.TypeId))
                    {
                        return true;
                    }
                    if ((_specifiedType & SpecifiedType.RaceID) > 0 && _raceIDs.Contains(target.ConfigData.Race))
                    {
                        return true;
                    }
                    return false;
                default:
                    throw new NotSupportedException(string.Format("tpye:{0} not support", _combination));
            }
            // Reached whenever And passes every check.
            return true;
        }

        /// <summary>
        /// Combines the two checks with the same rule. Under Or, a skill outside the ID list still
        /// passes when the target matches, and with no skill bit CheckSkill returns false, so the
        /// result is the target check alone.
        /// </summary>
        protected bool Check(MonsterSessionData attacker, SkillInstance skill, MonsterSessionData target, int damage)
        {
            if (_specifiedType <= 0)
            {
                return true;
            }
            switch (_combination)
            {
                case Combination.And:
                    // Under And both checks must pass, so mask 17 needs the skill in the skill
                    // list and the target's attribute in the attribute list.
                    return CheckSkill(skill) && CheckTarget(target);
                case Combination.Or:
                    return CheckSkill(skill) || CheckTarget(target);
                default:
                    throw new NotSupportedException(string.Format("tpye:{0} not support", _combination));
            }
        }
    }
}
