/*
 * Base for buff triggers. It keeps the trigger data cast to InstanceData and offers no-op hooks
 * for production, birth, damage, hurt and death events that subclasses override. iData is
 * refreshed on enter and restart, and stacking stores the new data in m_data. PlayFx spawns a
 * pooled effect, registers it with the render system and signals that it is visible for a camp.
 */
using UnityEngine;

namespace CellWar
{
    public abstract class BuffTrigger : BuffFilterTrigger
    {
        /// <summary>
        /// Null until enter or restart assigns it; subclasses read it in their hooks.
        /// </summary>
        public InstanceData iData { get; protected set; }

        protected override void InternalEnter(int frameIndex)
        {
            iData = (InstanceData)m_data;
        }
        public override void ReStart(SimpleSys.TriggerData data, int frameIndex)
        {
            // Updated first, so iData already holds the new data while the base restart runs.
            iData = (InstanceData)data;
            base.ReStart(data, frameIndex);
        }
        public override void Accumulative(SimpleSys.TriggerData data, int frameIndex)
        {
            // Stacking updates m_data but leaves iData unchanged here; the soul absorb triggers
            // cast the new data themselves.
            m_data = data;
            base.Accumulative(data, frameIndex);
        }

        protected int PlayFx(string bundleName, string assetName, Transform parent, Vector3 offset, Vector3 scale, CampType cameType, bool autoDestroy, float duration)
        {
            
            // Returns -1 and spawns nothing when either name is null or empty.
            if (string.IsNullOrEmpty(bundleName) || string.IsNullOrEmpty(assetName))
            {
                return -1;
            }
            // The pool is keyed by asset name and created on first use with a size of 5.
            if (!BelriLix.PoolManager.Has(assetName))
            {
                BelriLix.PoolManager.CreatePool(bundleName, assetName, 5);
            }
            RenderObject obj = new RenderObject();
            obj.BundleName = bundleName;
            obj.Name = assetName;
            obj.GameParent = parent;
            obj.GameTransform = BelriLix.PoolManager.TakeOut(obj.Name, obj.GameParent).transform;
            obj.Position = offset;
            obj.Scale = scale;
            //特效自动销毁
            if (autoDestroy) FxSystem.AddAutoDestroyComponentByPool(obj.GameTransform.gameObject, duration);
            
            BelriLix.Singleton<RenderSystem>.Instance.AddRender(obj);
            BelriLix.Singleton<FOWSignal>.Instance.AddVisibleFxSignal.Dispatch(cameType, obj);
            // Returns the render object's id, which callers can use to refer to the effect later.
            return obj.Id;
        }


        public virtual void OnProduce(ref int createCount) { }
        public virtual void AfterBirth() { }
        /// <summary>
        /// The damage and hurt hooks return the damage unchanged by default, so subclasses override
        /// only what they alter.
        /// </summary>
        public virtual int BeforeDamage(SkillInstance skill, MonsterSessionData target, int damage) { return damage; }
        public virtual void AfterDamage(SkillInstance skill, MonsterSessionData target, int damage) { }
        public virtual int BeforeHurt(MonsterSessionData attacker, int damage) { return damage; }
        public virtual void AfterHurt(MonsterSessionData attacker, int damage) { }
        public virtual void BeforeDie() { }
        public virtual void AfterDie() { }
    }
}
