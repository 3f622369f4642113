/*
 * Base class for animation-event receivers: it stores the monster session passed to Initialize and
 * offers empty virtual hooks for subclasses to override.
 */
namespace CellWar
{
    using UnityEngine;

    public class AnimationEvent : MonoBehaviour
    {
        protected MonsterSession monsterSession;

        public virtual void Initialize(MonsterSession monsterSession)
        {
            this.monsterSession = monsterSession;
        }

        public virtual void ActionOne() { }

        public virtual void ActionTwo() { }

        public virtual void AnimationEnd() { }
    }
}
