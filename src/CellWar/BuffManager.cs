/*
 * Holds one BuffInstance prototype per buff table row, keyed by the row's TypeId. RegiserTrigger
 * gives TriggerManager a factory for each buff trigger type. LoadInstanceConfig turns each row's
 * trigger strings into trigger objects through SkillManager.CreateTrigger. Three kinds of trigger
 * are read into prototype fields. Every other non-null trigger is added to the prototype.
 */
using BelriLix;
using ConfigData;
using SimpleSys;

namespace CellWar
{
    /// <summary>
    /// Buff prototypes. Each buff row lists its triggers as strings; Life, BfAttributeType and
    /// BfSameHandleType set the prototype's length, attribute and repeat handling, the others make
    /// up the prototype that GetInstance clones.
    /// </summary>
    public class BuffManager : SimpeSystem<BuffInstance>
    {
        /// <summary>
        /// Created on the first read of Instance and never reset afterwards.
        /// </summary>
        private static BuffManager m_instance;

        public static BuffManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new BuffManager();
                }
                return m_instance;
            }
        }

        public override void RegiserTrigger()
        {
            // Pairs each TriggerType with a generic factory for one trigger class, 37 pairs in
            // all. A new buff trigger class needs its own line here before rows can use it.
            TriggerManager tm = Singleton<TriggerManager>.Instance;
            // Life, BfAttributeType and BfSameHandleType triggers are registered like the others,
            // but LoadInstanceConfig copies their values into prototype fields instead of keeping
            // the trigger objects.
            tm.RegisterTriggerFactory(TriggerType.Life, new TriggerFactory<LifeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfShield, new TriggerFactory<BuffShieldTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfInvincible, new TriggerFactory<BuffInvincibleTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfRectData, new TriggerFactory<BuffRectDataTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfAttributeType, new TriggerFactory<BuffAttributeTypeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfSameHandleType, new TriggerFactory<BuffSameHandleTypeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfLRDemageReduce, new TriggerFactory<BuffLRDemageReduceTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfSRDemageReduce, new TriggerFactory<BuffSRDemageReduceTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeSpeedByRect, new TriggerFactory<BuffChangeSpeedByRectTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeSpeed, new TriggerFactory<BuffSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfAddOrRemoveEnergy, new TriggerFactory<BuffAddOrRemoveEnergyTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfAddOrRemoveHp, new TriggerFactory<BuffAddOrRemoveHpTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfHpChangeAttack, new TriggerFactory<BuffHpChangeAttackTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfHpChangeFxByBinding, new TriggerFactory<BuffHpChangeFxByBindingTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfHpChangeAttackSpeed, new TriggerFactory<BuffHpChangeAttackSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfRepel, new TriggerFactory<BuffRepelTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfSoulAbsorb, new TriggerFactory<BuffSoulAbsorbTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfSoulAbsorbProximity, new TriggerFactory<BuffSoulAbsorbProximityTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeAttack, new TriggerFactory<BuffChangeAttackTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeAttackSpeed, new TriggerFactory<BuffChangeAttackSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeHpLimit, new TriggerFactory<BuffChangeHpLimitTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeAttackRange, new TriggerFactory<BuffChangeAttackRangeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeAlertRange, new TriggerFactory<BuffChangeAlertRangeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeMoveSpeed, new TriggerFactory<BuffChangeMoveSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeSkillCd, new TriggerFactory<BuffChangeSkillCdSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeCreateMonster, new TriggerFactory<BuffChangeMonsterCreateSpeedTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfChangeModel, new TriggerFactory<BuffChangeModelTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfVampiric, new TriggerFactory<BuffVampiricTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfKiller, new TriggerFactory<BuffKillerTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfDuplicateProduce, new TriggerFactory<BuffDuplicateProduceTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfDeathImmune, new TriggerFactory<BuffDeathImmuneTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfDeathExplosion, new TriggerFactory<BuffDeathExplosionTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfExplosion, new TriggerFactory<BuffExplosionTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfReject, new TriggerFactory<BuffRejectTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfCivilWar, new TriggerFactory<BuffCivilWarTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfDestiniger, new TriggerFactory<BuffDestinigerTrigger>());
            tm.RegisterTriggerFactory(TriggerType.BfDieTogether, new TriggerFactory<BuffDieTogetherTrigger>());
        }

        /// <summary>
        /// Builds one prototype per row of the buff table. Without a Life trigger a buff lasts
        /// until a trigger that is over the instance exits.
        /// </summary>
        public override void LoadInstanceConfig()
        {
            // Rows come in the dictionary's order, so no prototype should depend on another being
            // built first.
            foreach (BuffConfigData config in Singleton<ConfigDataManager<BuffConfigData>>.Instance.configDataDic.Values)
            {
                BuffInstance proto = new BuffInstance();
                proto.Init(config.TypeId);
                // -1 stands for no fixed end and stays unless a Life trigger replaces it. If a row
                // has two Life triggers, the later one wins.
                proto.EndFrameCount = -1;
                for (int i = 0; i < config.Triggers.Count; i++)
                {
                    // A null result fails every is test and the final null check, so that string
                    // is dropped silently. For a row listing Life, BfShield and BfAttributeType,
                    // EndFrameCount comes from Life, AttributeType is set, and only the shield
                    // trigger is added.
                    ITrigger trigger = SkillManager.CreateTrigger(config.Triggers[i]);
                    if (trigger is LifeTrigger)
                        proto.EndFrameCount = trigger.EndFrameCount;
                    else if (trigger is BuffAttributeTypeTrigger)
                        proto.AttributeType = ((BuffAttributeTypeTrigger)trigger).AttributeType;
                    else if (trigger is BuffSameHandleTypeTrigger)
                        proto.HandleType = ((BuffSameHandleTypeTrigger)trigger).HandleType;
                    else if (trigger != null)
                        proto.AddTrigger(trigger);
                }
                // GetInstance later clones this prototype, so changes to it after this point would
                // reach every later instance.
                AddInstance(config.TypeId, proto);
            }
        }
    }
}
