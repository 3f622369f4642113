/*
 * Holds the per-entity numbers a battle entity carries: a transform that is rounded and mirrored
 * to the RenderSystem, and a set of stat modifiers. Each stat has a multiplicative percent that
 * starts at 1 and an additive specific value that starts at 0. Callers combine them as base *
 * percent + specific, as MonsterSessionData does for alert and attack range. The base class adds a
 * name, a host/guest flag and camp relations, and PlayerSessionData also extends it.
 */
using BelriLix;

using UnityEngine;


namespace CellWar
{
    public class EntitySessionData : EntitySessionDataBase
    {
        /// <summary>
        /// Key under which the RenderSystem stores this entity. Set it before assigning Position,
        /// Rotation or LocalScale, because each setter pushes its value to the render entry with
        /// this id.
        /// </summary>
        public int RenderId;
        
        /// <summary>
        /// Back-reference to the owning session; MonsterSessionData.Session casts it to
        /// MonsterSession.
        /// </summary>
        public EntitySession EntitySession;

        public int Id
        {
            get;
            set;
        }
        
        /// <summary>
        /// Defaults are identity rotation, zero position and unit scale. This class does not push
        /// these initial values to the RenderSystem; only the setters below push.
        /// </summary>
        private Quaternion m_roation = Quaternion.identity;
        private Vector3 m_position;
        private Vector3 m_localScale = Vector3.one;
        public Vector3 Position
        {
            get
            {
                return m_position;
            }
            set
            {
                // The stored value is the FloatTool.RoundVector3 result with 4 digits, and that
                // same rounded value is sent to the renderer. Reading Position back may therefore
                // differ slightly from what was assigned, but it matches what the renderer
                // received.
                m_position = FloatTool.RoundVector3(value, 4);
                BelriLix.Singleton<RenderSystem>.Instance.UpdatePosition(RenderId, m_position);
            }
        }
        // 角度
        public Quaternion Rotation
        {
            get
            {
                return m_roation;
            }
            set
            {
                // Rotation follows the same pattern: round with 4 digits, store, then push through
                // UpdateRoation.
                m_roation = FloatTool.RoundRotation(value, 4);
                BelriLix.Singleton<RenderSystem>.Instance.UpdateRoation(RenderId, m_roation);
            }
        }
        
        public Vector3 LocalScale
        {
            get
            {
                return m_localScale;
            }
            set
            {
                m_localScale = FloatTool.RoundVector3(value , 4);
                BelriLix.Singleton<RenderSystem>.Instance.UpdateScale(RenderId, m_localScale);
            }
        }
        
        public Vector3 Forward
        {
            get
            {
                // Computed from the current Rotation on every read and rounded again with 4
                // digits. Nothing is cached, so it follows Rotation changes immediately.
                return FloatTool.RoundVector3(Rotation * Vector3.forward, 4);
            }
        }
        public Vector3 Right
        {
            get
            {
                return FloatTool.RoundVector3(Rotation * Vector3.right, 4);
            }
        }

        /// <summary>
        /// Percent modifiers compose by multiplication. Add multiplies by (1 + value) and Remove
        /// divides by (1 + value), so a Remove with the same value undoes an Add in any order, up
        /// to rounding. Example: 1, then Add(0.2) gives 1.2, Add(0.5) gives 1.8, and Remove(0.2)
        /// gives 1.5.
        /// </summary>
        private float m_attackPercent = 1;
        public float AttackPercent
        {
            get
            {
                return m_attackPercent;
            }
        }
        public void AddAttackPercent(float value)
        {
            // Each step rounds with 4 digits, so long Add/Remove chains can leave a tiny residue,
            // while Reset sets exactly 1. Add(-1) makes the product 0; from 0, neither Add nor
            // Remove changes it, and only Reset restores it.
            m_attackPercent = FloatTool.Round(m_attackPercent * (1 + value),4);
        }
        public void RemoveAttackPercent(float value)
        {
            m_attackPercent =  FloatTool.Round(m_attackPercent / (1 + value),4);
        }
        public void ResetAttackPercent()
        {
            m_attackPercent = 1f;
        }

        /// <summary>
        /// Specific values compose by plain addition without rounding. Add and Remove are exact
        /// inverses, and 0 means no change. Example: Add(2), Add(3), Remove(2) leaves 3.
        /// </summary>
        private float m_attackSpecificValue = 0;
        public float AttackSpecificValue
        {
            get
            {
                return m_attackSpecificValue;
            }
        }
        public void AddAttackSpecificValue(float value)
        {
            // There is no bound, so a Remove larger than the current value makes it negative.
            m_attackSpecificValue += value;
        }
        public void RemoveAttackSpecificValue(float value)
        {
            m_attackSpecificValue -= value;
        }
        public void ResetAttackSpecificValue()
        {
            m_attackSpecificValue = 0;
        }

        /// <summary>
        /// Attack speed modifiers, with the same multiplicative percent and additive value rules as
        /// attack.
        /// </summary>
        private float m_attackSpeedPercent = 1;
        public float AttackSpeedPercent
        {
            get
            {
                return m_attackSpeedPercent;
            }
        }
        public void AddAttackSpeedPercent(float value)
        {
            m_attackSpeedPercent =  FloatTool.Round(m_attackSpeedPercent * (1 + value),4);
        }
        public void RemoveAttackSpeedPercent(float value)
        {
            m_attackSpeedPercent = FloatTool.Round(m_attackSpeedPercent / (1 + value),4);
        }
        public void ResetAttackSpeedPercent()
        {
            m_attackSpeedPercent = 1f;
        }

        private float m_attackSpeedSpecificValue = 0;
        public float AttackSpeedSpecificValue
        {
            get
            {
                return m_attackSpeedSpecificValue;
            }
        }
        public void AddAttackSpeedSpecificValue(float value)
        {
            m_attackSpeedSpecificValue += value;
        }
        public void RemoveAttackSpeedSpecificValue(float value)
        {
            m_attackSpeedSpecificValue -= value;
        }
        public void ResetAttackSpeedSpecificValue()
        {
            m_attackSpeedSpecificValue =0;
        }

        /// <summary>
        /// Hp limit modifiers, with the same percent and specific value rules.
        /// </summary>
        private float m_hpLimitPercent = 1;
        public float HpLimitPercent
        {
            get
            {
                return m_hpLimitPercent;
            }
        }
        public void AddHpLimitPercent(float value)
        {
            m_hpLimitPercent = FloatTool.Round(m_hpLimitPercent * (1 + value),4);
        }
        public void RemoveHpLimitPercent(float value)
        {
            m_hpLimitPercent =  FloatTool.Round(m_hpLimitPercent / (1 + value),4);
        }
        public void ResetHpLimitPercent()
        {
            m_hpLimitPercent = 1f;
        }


        private float m_hpLimitSpecificValue = 0;
        public float HpLimitSpecificValue
        {
            get
            {
                return m_hpLimitSpecificValue;
            }
        }
        public void AddHpLimitSpecificValue(float value)
        {
            m_hpLimitSpecificValue += value;
        }
        public void RemoveHpLimitSpecificValue(float value)
        {
            m_hpLimitSpecificValue -= value;
        }
        public void ResetHpLimitSpecificValue()
        {
            m_hpLimitSpecificValue  =0;
        }
        

        /// <summary>
        /// Skill cooldown speed modifiers, with the same percent and specific value rules.
        /// </summary>
        private float m_skillCdSpeedPercent = 1;
        public float SkillCdSpeedPercent
        {
            get
            {
                return m_skillCdSpeedPercent;
            }
        }
        public void AddSkillCdSpeedPercent(float value)
        {
            m_skillCdSpeedPercent = FloatTool.Round(m_skillCdSpeedPercent * (1 + value),4);
        }
        public void RemoveSkillCdSpeedPercent(float value)
        {
            m_skillCdSpeedPercent = FloatTool.Round(m_skillCdSpeedPercent / (1 + value),4);
        }
        public void ResetSkillCdSpeedPercent()
        {
            m_skillCdSpeedPercent = 1f;
        }

        
        private float m_skillCdSpeedSpecificValue =0;
        public float SkillCdSpeedSpecificValue
        {
            get
            {
                return m_skillCdSpeedSpecificValue;
            }
        }
        public void AddSkillCdSpeedSpecificValue(float value)
        {
            m_skillCdSpeedSpecificValue += value;
        }
        public void RemoveSkillCdSpeedSpecificValue(float value)
        {
            m_skillCdSpeedSpecificValue -= value;
        }
        public void ResetSkillCdSpeedSpecificValue()
        {
            m_skillCdSpeedSpecificValue =0;
        }


        /// <summary>
        /// Move speed modifiers. MonsterSessionData.MoveSpeed returns the configured speed without
        /// reading these.
        /// </summary>
        private float m_moveSpeedPercent = 1;
        public float MoveSpeedPercent
        {
            get
            {
                return m_moveSpeedPercent;
            }
        }
        public void AddMoveSpeedPercent(float value)
        {
            m_moveSpeedPercent = FloatTool.Round(m_moveSpeedPercent * (1 + value),4);
        }
        public void RemoveMoveSpeedPercent(float value)
        {
            m_moveSpeedPercent = FloatTool.Round(m_moveSpeedPercent / (1 + value),4);
        }
        public void ResetMoveSpeedPercent()
        {
            m_moveSpeedPercent = 1f;
        }

        private float m_moveSpeedSpecificValue = 0;
        public float MoveSpeedSpecificValue
        {
            get
            {
                return m_moveSpeedSpecificValue;
            }
        }
        public void AddMoveSpeedSpecificValue(float value)
        {
            m_moveSpeedSpecificValue += value;
        }
        public void RemoveMoveSpeedSpecificValue(float value)
        {
            m_moveSpeedSpecificValue-= value;
        }
        public void ResetMoveSpeedSpecificValue()
        {
            m_moveSpeedSpecificValue=0;
        }

        
        /// <summary>
        /// Monster creation speed modifiers, with the same percent and specific value rules.
        /// </summary>
        private float m_monsterCreateSpeedPercent = 1;
        public float MonsterCreateSpeedPercent
        {
            get
            {
                return m_monsterCreateSpeedPercent;
            }
        }
        public void AddMonsterCreateSpeedPercent(float value)
        {
            m_monsterCreateSpeedPercent =  FloatTool.Round(m_monsterCreateSpeedPercent * (1 + value),4);
        }
        public void RemoveMonsterCreateSpeedPercent(float value)
        {
            m_monsterCreateSpeedPercent = FloatTool.Round(m_monsterCreateSpeedPercent / (1 + value),4);
        }
        public void ResetMonsterCreateSpeedPercent()
        {
            m_monsterCreateSpeedPercent = 1f;
        }


        private float m_monsterCreateSpeedSpecificValue = 0;
        public float MonsterCreateSpeedSpecificValue
        {
            get
            {
                return m_monsterCreateSpeedSpecificValue;
            }
        }
        public void AddMonsterCreateSpeedSpecificValue(float value)
        {
            m_monsterCreateSpeedSpecificValue += value;
        }
        public void RemoveMonsterCreateSpeedSpecificValue(float value)
        {
            m_monsterCreateSpeedSpecificValue -= value;
        }
        public void ResetMonsterCreateSpeedSpecificValue()
        {
            m_monsterCreateSpeedSpecificValue = 0;
        }

        /// <summary>
        /// Attack range modifiers. MonsterSessionData.IsInAttackDistance applies them as skill
        /// distance * AttackRangePercent + AttackRangeSpecificValue.
        /// </summary>
        private float m_attackRangePercent = 1;
        public float AttackRangePercent
        {
            get
            {
                return m_attackRangePercent;
            }
        }
        public void AddAttackRangePercent(float value)
        {
            m_attackRangePercent = FloatTool.Round(m_attackRangePercent * (1 + value),4);
        }
        public void RemoveAttackRangePercent(float value)
        {
            m_attackRangePercent = FloatTool.Round(m_attackRangePercent / (1 + value),4);
        }
        public void ResetAttackRangePercent()
        {
            m_attackRangePercent = 1f;
        }


        private float m_attackRangeSpecificValue = 0;
        public float AttackRangeSpecificValue
        {
            get
            {
                return m_attackRangeSpecificValue;
            }
        }
        public void AddAttackRangeSpecificValue(float value)
        {
            m_attackRangeSpecificValue += value;
        }
        public void RemoveAttackRangeSpecificValue(float value)
        {
            m_attackRangeSpecificValue -= value;
        }
        public void ResetAttackRangeSpecificValue()
        {
            m_attackRangeSpecificValue = 0;
        }


        /// <summary>
        /// Alert range modifiers, read by MonsterSessionData.AlertSight as AlertDistance * percent
        /// + specific.
        /// </summary>
        private float m_alertRangePercent = 1;
        public float AlertRangePercent
        {
            get
            {
                return m_alertRangePercent;
            }
        }
        public void AddAlertRangePercent(float value)
        {
            m_alertRangePercent= FloatTool.Round(m_alertRangePercent * (1 + value),4);
        }
        public void RemoveAlertRangePercent(float value)
        {
            m_alertRangePercent = FloatTool.Round(m_alertRangePercent / (1 + value),4);
        }
        public void ResetAlertRangePercent()
        {
            m_alertRangePercent = 1f;
        }


        private float m_alertRangeSpecificValue = 0;
        public float AlertRangeSpecificValue
        {
            get
            {
                return m_alertRangeSpecificValue;
            }
        }
        public void AddAlertRangeSpecificValue(float value)
        {
            m_alertRangeSpecificValue += value;
        }
        public void RemoveAlertRangeSpecificValue(float value)
        {
            m_alertRangeSpecificValue -= value;
        }
        public void ResetAlertRangeSpecificValue()
        {
            m_alertRangeSpecificValue = 0;
        }


        /// <summary>
        /// Model scale modifiers. The blood bar width and height in MonsterSessionData scale by
        /// ModelPercent only, and ModelSpecificValue is not read there.
        /// </summary>
        private float m_modelPercent = 1;
        public float ModelPercent
        {
            get
            {
                return m_modelPercent;
            }
        }
        public void AddModelPercent(float value)
        {
            m_modelPercent = FloatTool.Round(m_modelPercent * (1 + value),4);
        }
        public void RemoveModelPercent(float value)
        {
            m_modelPercent = FloatTool.Round(m_modelPercent / (1 + value),4);
        }
        public void ResetModelPercent()
        {
            m_modelPercent = 1f;
        }


        private float m_modelSpecificValue = 0;
        public float ModelSpecificValue
        {
            get
            {
                return m_modelSpecificValue;
            }
        }
        public void AddModelSpecificValue(float value)
        {
            m_modelSpecificValue += value;
        }
        public void RemoveModelSpecificValue(float value)
        {
            m_modelSpecificValue -= value;
        }
        public void ResetModelSpecificValue()
        {
            m_modelSpecificValue = 0;
        }

    }

    /// <summary>
    /// Shared base for entity and player data: a name, a camp and the rules for which camps are
    /// hostile or friendly.
    /// </summary>
    public class EntitySessionDataBase
    {
        /// <summary>
        /// Defaults to Host. IsInWarningDistance uses it to choose between the host and guest area
        /// position counts on the map.
        /// </summary>
        public HostGuestType TheHostGuestType = HostGuestType.Host;
        public string Name
        {
            get;
            set;
        }
        public CampType Camp
        {
            get;
            set;
        }
        /// <summary>
        /// My and Enemy are hostile to each other, and a Center target is hostile to every camp,
        /// Center included. Same-camp pairs and any None target return false.
        /// </summary>
        public bool IsEnemy(CampType camp)
        {
            return (Camp == CampType.My && camp == CampType.Enemy)
                || (Camp == CampType.Enemy && camp == CampType.My)
                || camp == CampType.Center;
        }
        /// <summary>
        /// Only My–My and Enemy–Enemy count as friends. An entity of Camp Center therefore sees My
        /// and Enemy as neither friend nor enemy, and sees another Center as an enemy.
        /// </summary>
        public bool IsFriend(CampType camp)
        {
            return (Camp == CampType.My && camp == CampType.My)
               || (Camp == CampType.Enemy && camp == CampType.Enemy);
        }
        public CampType InvertCamp
        {
            get
            {
                // Swaps My and Enemy; Center and None both map to None.
                if (Camp == CampType.My)
                {
                    return CampType.Enemy;
                }
                else if(Camp == CampType.Enemy)
                {
                    return CampType.My;
                }
                return CampType.None;
            }
        }
    }
}
