/*
 * A MonoBehaviour base for battle entities that ties an EntitySessionData to a GameObject, an ECS
 * entity and a render object, and moves or rotates the entity either through that data or through
 * a physics body. Init wires these together and then runs OnLoadEntityBegin at once. The rest of
 * loading waits until the render system calls LoadOtherEntity, which starts a coroutine that runs
 * LoadUIAsync, LoadGameObjectAsync and OnLoadEntityCompleted one frame apart. Components are
 * added, fetched and removed through the shared EntityManager, and Release removes a fixed list of
 * them when the object is destroyed. Buff queries go to the BuffComponent, which means false or a
 * default value when there is none.
 */
using System.Collections;
using UnityEngine;

namespace CellWar
{
    public class EntitySession : MonoBehaviour
    {
        /// <summary>
        /// This field is created in Init. GetElement and GetOrAddElement read through it, so they
        /// need Init to have run first.
        /// </summary>
        private SimpleECS.Entity m_ecsEntity;
        protected EntitySessionData m_sessionData;

        /// <summary>
        /// This is false here, so the movement and rotation methods write straight to Data unless a
        /// subclass sets it together with m_phyBody.
        /// </summary>
        protected bool HasPhyBody = false;
        protected SimplePhysics.PhysicBody m_phyBody;
        private bool m_autoRuning = true;
        public EntitySessionData Data { get { return m_sessionData; } }
        public SimplePhysics.PhysicBody PhyBody { get { return m_phyBody; } }
        public virtual void Init(EntitySessionData data, bool autoRuning = true)
        {
            m_ecsEntity = gameObject.AddComponent<SimpleECS.Entity>();

            m_sessionData = data;
            // The data keeps a link back to this session.
            m_sessionData.EntitySession = this;
            m_autoRuning = autoRuning;

            var ro = new RenderObject();
            ro.RType = RenderType.AlwaysRender;
            ro.Position = data.Position;
            ro.Rotaion = data.Rotation;
            ro.Scale = data.LocalScale;
            ro.IsLoadedOtherObject = false;
            // Further loading is deferred to this callback rather than done inside Init.
            ro.OnLoadOtherObject = LoadOtherEntity;
            ro.GameTransform = transform;
            BelriLix.Singleton<RenderSystem>.Instance.AddRender(ro);
            // The id is read after AddRender, so the data keeps the id the render object holds
            // once registered.
            data.RenderId = ro.Id;


            // This runs synchronously, before any of the deferred loading steps.
            OnLoadEntityBegin();
        }

        private void LoadOtherEntity(RenderObject ro)
        {
            StartCoroutine(LoadEntity());
        }

        protected virtual void OnDestroy()
        {
            Release();
        }

        protected virtual void Release()
        {
            // Called from OnDestroy. It removes these component types from the GameObject through
            // the EntityManager.
            RemoveElement<AIComponent>();
            RemoveElement<AnimationComponent>();
            RemoveElement<GeneratorMonsterComponent>();
            RemoveElement<SkillComponent>();
            RemoveElement<UIComponent>();
            RemoveElement<ExteriorComponent>();
            RemoveElement<BuffComponent>();
        }

        public virtual void UpdateSession(int frameIndex) { }

        public virtual Transform BodyTransForm
        {
            get { return transform; }
        }
        public virtual Vector3 BodyPosition
        {
            get { return Data.Position; }
        }
        public void MoveByVelocity(Vector3 velocity)
        {
            if (!HasPhyBody)
            {
                // Without a physics body, the velocity is added once to the transform's position,
                // so it acts as a one-call displacement, and the sum is written to Data. With a
                // physics body, only x and z are passed on as a velocity.
                var pos = transform.position + velocity;
                Data.Position = pos;
            }
            else
            {
                m_phyBody.SetVelocity(velocity.x, velocity.z);
            }
        }

        public virtual void MoveByTarget(Vector3 target)
        {
            if (!HasPhyBody)
            {
                Data.Position = target;
            }
            else
            {
                // With a physics body, only x and z reach it and target.y is dropped.
                m_phyBody.SetPosition(target.x, target.z);
            }
        }

        public void RotateByForward(Vector3 forward)
        {
            if (!HasPhyBody)
            {
                // The forward vector is flattened to the x-z plane, and the rotation is rounded
                // through FloatTool.RoundRotation with 4. RotateByTarget below does not round.
                var rot = FloatTool.RoundRotation(Quaternion.LookRotation(new Vector3(forward.x, 0, forward.z)), 4);
                Data.Rotation = rot;
            }
            else
            {
                m_phyBody.SetRotation(forward.x, forward.z);
            }
        }

        public void RotateByTarget(Vector3 target)
        {
            // The direction is measured from the transform's position, not from Data.Position.
            var forward = target - transform.position;
            if (!HasPhyBody)
            {
                var rot = Quaternion.LookRotation(new Vector3(forward.x, 0, forward.z));
                Data.Rotation = rot;
            }
            else
            {
                m_phyBody.SetRotation(forward.x, forward.z);
            }
        }

        /*
         * 组件章节
         */
        public T AddElement<T>() where T : SimpleECS.EntityComponent<T>
        {
            T ret = BelriLix.Singleton<SimpleECS.EntityManager>.Instance.RegisterComponent<T>(gameObject);
            return ret;
        }

        public void RemoveElement<T>() where T : SimpleECS.EntityComponent<T>
        {
            BelriLix.Singleton<SimpleECS.EntityManager>.Instance.RemoveComponent<T>(gameObject);
        }

        public T GetElement<T>() where T : SimpleECS.EntityComponent<T>
        {
            return m_ecsEntity.Get<T>();
        }

        public T GetOrAddElement<T>() where T : SimpleECS.EntityComponent<T>
        {
            // The component is added only when the entity lacks one; otherwise the existing one is
            // returned.
            if (!m_ecsEntity.TryGet(out T obj))
            {
                obj = AddElement<T>();
            }

            return obj;
        }

        protected virtual void OnLoadEntityBegin()
        {

        }

        IEnumerator LoadEntity()
        {
            // Each yield waits one frame, so UI loading, game object loading and completion happen
            // on three separate frames after the render callback.
            yield return null;
            LoadUIAsync();

            yield return null;
            LoadGameObjectAsync();

            yield return null;
            OnLoadEntityCompleted();
        }


        protected virtual void LoadUIAsync()
        {

        }

        protected virtual void LoadGameObjectAsync()
        {

        }

        protected virtual void OnLoadEntityCompleted()
        {

        }

        protected virtual void InitBuff()
        {

        }

        public virtual void PlayBuff(int buffId, InstanceData insData)
        {
        }

        public virtual void PlayBuff(BuffAttributeType buffAtt, InstanceData insData)
        {
        }

        public virtual void PlayBuff(int buffId, InstanceData insData, MonsterSessionData targetMonster)
        {
        }

        public virtual bool HasBuffAttribute(BuffAttributeType buffAttribute)
        {
            BuffComponent buffComponent = GetElement<BuffComponent>();
            if (buffComponent == null)
            {
                return false;
            }
            return buffComponent.HasBuffAttribute(buffAttribute);
        }

        public virtual bool HasBuff(int buffId)
        {
            BuffComponent buffComponent = GetElement<BuffComponent>();
            // Like HasBuffAttribute, this returns false when there is no BuffComponent.
            if (buffComponent == null)
            {
                return false;
            }
            return buffComponent.HasBuff(buffId);
        }

        public virtual BuffInstance GetBuff(int buffId)
        {
            BuffComponent buffComponent = GetElement<BuffComponent>();
            if (buffComponent == null)
            {
                // Without a BuffComponent, the default value of BuffInstance is returned.
                return default(BuffInstance);
            }
            return buffComponent.GetBuff(buffId);
        }

        #region Buff
        public virtual void OnBuffEnter(InstanceData data)
        {

        }

        public virtual void OnBuffUpdate(InstanceData data)
        {

        }

        public virtual void OnBuffExit(InstanceData data)
        {

        }

        #endregion
    }

}
