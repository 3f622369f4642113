/*
 * Attack-ready state for ShaChongSession, entered from its ActivationEnter at the third charge
 * step; entry sets both NextState and SessionState to AtkReady and plays the ready clip through
 * AtkReady, while exit and running add nothing.
 */
namespace CellWar
{
    public class ShaChongReadyState : BelriLix.FsmState<MonsterSession>
    {
        public ShaChongReadyState() { }
        public override void OnEnter(MonsterSession owner, MonsterSession other)
        {
            base.OnEnter(owner, other);
            // NextState is set along with SessionState, so both fields read AtkReady once this
            // state is entered.
            owner.SessionData.NextState = SessionStateType.AtkReady;
            owner.SessionData.SessionState = SessionStateType.AtkReady;
            ShaChongSession sc = (ShaChongSession)owner;
            sc.AtkReady();
        }

        public override void OnExit(MonsterSession owner, MonsterSession other)
        {
            base.OnExit(owner, other);
            ShaChongSession sc = (ShaChongSession)owner;
        }

        public override void OnRuning()
        {
            base.OnRuning();
            if (m_owner != null)
            {
                ShaChongSession sc = (ShaChongSession)m_owner;
            }
        }
    }
}
