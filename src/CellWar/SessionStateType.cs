/*
 * Entity session states, including atomic-bomb phases; None is zero.
 */
namespace CellWar
{
    public enum SessionStateType
    {
        None = 0,
        /// <summary>
        /// Implicitly one; each following member counts up by one.
        /// </summary>
        Birth,
        StandBy,
        Idle,
        Walk,
        Attack,
        BeHit,
        DestroyShield,
        Death,
        Destroy,
        AtomicBombFirstUp,
        AtomicBombFirstIdle,
        AtomicBombSecondUp,
        AtomicBombSecondIdle,
        AtomicBombSkill1Idle,
        AtkReady,
    }
}
