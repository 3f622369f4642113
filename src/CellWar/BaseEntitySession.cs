/*
 * Base MonoBehaviour for battle entities. init stores the session data and attaches components at
 * once. A coroutine then spreads the rest of loading over frames: it waits one frame before UI,
 * one before the model, and one before the completion hook. Subclasses override these virtual
 * steps.
 */
namespace CellWar
{
    using SimpleECS;
    using System.Collections;
    using UnityEngine;

    public abstract class BaseEntitySession : MonoBehaviour
    {
        protected GameObject model;
        protected EntitySessionData data;

        protected BaseEntitySession()
        {
        }

        protected virtual void Awake()
        {
        }

        protected virtual void attachComponent(EntitySessionData entityParam)
        {
        }

        /// <summary>
        /// Data is stored before attachComponent runs, so overrides can read it.
        /// </summary>
        protected virtual void beforeInit(EntitySessionData entityParam)
        {
            this.data = entityParam;
            this.attachComponent(entityParam);
        }

        public void init(EntitySessionData entityParam)
        {
            this.beforeInit(entityParam);
            base.StartCoroutine(this.loadEntity());
        }

        /// <summary>
        /// Each yield delays the next step by one frame. UI, model and completion therefore run on
        /// three separate later frames, never in the same frame as init.
        /// </summary>
        private IEnumerator loadEntity()
        {
            yield return null;
            this.loadEntityUI();
            yield return null;
            this.loadEntityModel();
            yield return null;
            this.onLoadEntityCompleted();
        }

        protected virtual void loadEntityModel()
        {
        }

        protected virtual void loadEntityUI()
        {
        }

        protected virtual void onLoadEntityCompleted()
        {
        }

        protected virtual void OnDestroy()
        {
            this.model = null;
        }

        /// <summary>
        /// Reuses an existing component of type T on this GameObject and adds one only when none is
        /// found.
        /// </summary>
        protected T GetOrAddEntityComponent<T>() where T : SimpleECS.EntityComponent
        {
            T local = base.gameObject.GetComponent<T>();
            if (local == null)
            {
                local = base.gameObject.AddComponent<T>();
            }
            return local;
        }

        public long getId()
        {
            return this.data.Id;
        }

        /// <summary>
        /// Direct cast: asking for a type the stored data isn't throws InvalidCastException.
        /// </summary>
        public T SessionData<T>() where T : EntitySessionData
        {
            return (T) this.data;
        }
    }
}
