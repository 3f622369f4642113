/*
 * Runs on PlayerSignal.GetFrameData and asks IPlayerLogic for Count frames starting at Index, both
 * taken from the signal's MvcSignalData payload.
 */
using BelriLix;

namespace CellWar
{
    public class PlayerRequestFrameDataCmd : CmdBase
    {
        [Inject]
        public IPlayerLogic m_playerLogic { get; set; }

        [Inject]
        public MvcSignalData m_data { get; set; }

        public override void Execute()
        {
            m_playerLogic.RequestFrameData(m_data.Index, m_data.Count);
        }
    }
}
