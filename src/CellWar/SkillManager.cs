/*
 * Builds skill prototypes and a per-id table of skill config rows, from a lazily created
 * singleton. RegiserTrigger maps trigger keys to factories in TriggerManager; LoadInstanceConfig
 * then parses each row's trigger strings through CreateTrigger, and keys with no factory give
 * null. Triggers that carry numbers write them into the row, and any other non-null trigger goes
 * on the row's prototype, registered with AddInstance under the row id. The rows are also kept for
 * GetConfigData.
 */
using System.Collections.Generic;
using BelriLix;
using ConfigData;
using SimpleSys;

namespace CellWar
{
    /// <summary>
    /// Skill prototypes and skill config. Each skill row lists its triggers as strings; the ones
    /// that only carry numbers (Life, Cd, AttackDist...) fill the row, the others make up the
    /// prototype that GetInstance clones.
    /// </summary>
    public class SkillManager : SimpeSystem<SkillInstance>
    {
        /// <summary>
        /// Created on the first read of Instance and kept from then on.
        /// </summary>
        private static SkillManager m_instance;

        /// <summary>
        /// Filled by LoadInstanceConfig, keyed by config Id.
        /// </summary>
        private Dictionary<int, SkillConfigData> m_configDic = new Dictionary<int, SkillConfigData>();

        public static SkillManager Instance
        {
            get
            {
                if (m_instance == null)
                {
                    m_instance = new SkillManager();
                }
                return m_instance;
            }
        }

        public SkillConfigData GetConfigData(int skillId)
        {
            SkillConfigData config;
            // An id with no row, or any id asked for before LoadInstanceConfig, leaves config at
            // its type's default, which is returned.
            m_configDic.TryGetValue(skillId, out config);
            return config;
        }

        public override void RegiserTrigger()
        {
            TriggerManager tm = Singleton<TriggerManager>.Instance;
            tm.RegisterTriggerFactory(TriggerType.Life, new TriggerFactory<LifeTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxNormal, new TriggerFactory<FxNormalTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxNormalCamp, new TriggerFactory<FxNormalCampTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxStraightLine, new TriggerFactory<FxStraightLineTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxStraightLinePoint, new TriggerFactory<FxStraightLinePointTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxParabolaLine, new TriggerFactory<FxParabolaLineTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxLaserLight, new TriggerFactory<FxLaserLightTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxLaserLightFollow, new TriggerFactory<FxLaserLightFollowTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxHoriCurveLine, new TriggerFactory<FxHoriCurveLineTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FxByBindingHandle, new TriggerFactory<FxByBindingHandleTrigger>());
            tm.RegisterTriggerFactory(TriggerType.Cd, new TriggerFactory<SkillCdTrigger>());
            tm.RegisterTriggerFactory(TriggerType.Animation, new TriggerFactory<AnimationTrigger>());
            tm.RegisterTriggerFactory(TriggerType.DemageTarget, new TriggerFactory<DemageTargetTrigger>());
            tm.RegisterTriggerFactory(TriggerType.DemageCircle, new TriggerFactory<DemageCircleTrigger>());
            // TriggerType has no constants for these two; they are named like the others.
            tm.RegisterTriggerFactory("DemageRect", new TriggerFactory<DemageRectTrigger>());
            tm.RegisterTriggerFactory("DemageSector", new TriggerFactory<DemageSectorTrigger>());
            tm.RegisterTriggerFactory(TriggerType.AttackDist, new TriggerFactory<SkillAttackDistTrigger>());
            tm.RegisterTriggerFactory(TriggerType.AttackAnnularDist, new TriggerFactory<SkillAttackAnnularDistTrigger>());
            tm.RegisterTriggerFactory(TriggerType.AttackPercent, new TriggerFactory<SkillAttackPercentTrigger>());
            tm.RegisterTriggerFactory(TriggerType.FirstStageTrigger, new TriggerFactory<SkillFirstStageTrigger>());
            tm.RegisterTriggerFactory(TriggerType.MoveDistance, new TriggerFactory<SkillMoveDistTrigger>());
            tm.RegisterTriggerFactory(TriggerType.Bfid, new TriggerFactory<SkillBuffTrigger>());
        }

        /// <summary>
        /// Builds one prototype per row of the skill table.
        /// </summary>
        public override void LoadInstanceConfig()
        {
            // The rows are the objects held by ConfigDataManager, so the number fields written
            // below change those shared rows.
            foreach (SkillConfigData config in Singleton<ConfigDataManager<SkillConfigData>>.Instance.configDataDic.Values)
            {
                SkillInstance proto = new SkillInstance();
                proto.Init(config.Id);
                for (int i = 0; i < config.Triggers.Count; i++)
                {
                    ITrigger trigger = CreateTrigger(config.Triggers[i]);
                    // Number-carrying triggers only write into the row and never join the
                    // prototype. The annular distance trigger sets two fields. A null trigger from
                    // an unknown key is dropped without notice.
                    if (trigger is LifeTrigger)
                        config.EndFrameCount = trigger.EndFrameCount;
                    else if (trigger is SkillCdTrigger)
                        config.CdFrameCount = ((SkillCdTrigger)trigger).CdFrameCount;
                    else if (trigger is SkillAttackDistTrigger)
                        config.AttackDistance = ((SkillAttackDistTrigger)trigger).AttackDistance;
                    else if (trigger is SkillAttackAnnularDistTrigger)
                    {
                        config.AttackInnerOutDistance = ((SkillAttackAnnularDistTrigger)trigger).AttackInnerOutDistance;
                        config.AttackDistance = ((SkillAttackAnnularDistTrigger)trigger).AttackDistance;
                    }
                    else if (trigger is SkillAttackPercentTrigger)
                        config.AttackPercent = ((SkillAttackPercentTrigger)trigger).AttackPercent;
                    else if (trigger is SkillFirstStageTrigger)
                        config.FirstStageFrameCount = ((SkillFirstStageTrigger)trigger).FirstStageFrameCount;
                    else if (trigger is SkillMoveDistTrigger)
                        config.MoveDistance = ((SkillMoveDistTrigger)trigger).MoveDistance;
                    else if (trigger != null)
                        proto.AddTrigger(trigger);
                }
                // Copied after the loop, so a row with no Life, Cd or FirstStageTrigger entry
                // passes on whatever value its field already held.
                proto.EndFrameCount = config.EndFrameCount;
                proto.CdFrameCount = config.CdFrameCount;
                proto.FirstStageFrameCount = config.FirstStageFrameCount;
                // If two rows share an Id, the later one replaces the earlier.
                m_configDic[config.Id] = config;
                AddInstance(config.Id, proto);
            }
        }

        /// <summary>
        /// Makes a trigger from "Key(a,b,c)", optionally followed by sub-trigger entries separated
        /// by ';' ("Key(a,b,c);Hit > Key2(d,e)"). Unknown keys give null.
        /// </summary>
        internal static ITrigger CreateTrigger(string text)
        {
            // Example: "Key(a, b);Hit > Key2(d,e)" splits into "Key(a, b)" and "Hit > Key2(d,e)".
            // The first becomes "Key(a,b)", with index0 at 3 and index1 at 7, so args "a" and "b"
            // are queued under key "Key". The second part is queued unchanged as a sub-trigger.
            string[] parts = text.Split(';');
            // Spaces are stripped from the first part only; sub-trigger entries keep theirs.
            string main = parts[0].Replace(" ", string.Empty);
            int index0 = main.IndexOf('(');
            int index1 = main.LastIndexOf(')');
            TriggerEntryParam param = new TriggerEntryParam();
            // For "Key()" index1 is index0 + 1, so no empty argument is queued. With no
            // parentheses both indexes are -1, and no arguments are read either.
            if (index1 > index0 + 1)
            {
                foreach (string arg in main.Substring(index0 + 1, index1 - index0 - 1).Split(','))
                {
                    param.args.Enqueue(arg);
                }
            }
            // Sub-trigger entries are queued as raw text, in order, for the trigger to read.
            for (int i = 1; i < parts.Length; i++)
            {
                param.subTriggers.Enqueue(parts[i]);
            }
            // The key is the text before the first '(', or the whole stripped part when it has
            // none.
            return Singleton<TriggerManager>.Instance.CreateTrigger(index0 < 0 ? main : main.Substring(0, index0), param);
        }
    }
}
