namespace ProtoVO
{
    /// <summary>
    /// Hands out message sequence numbers 1, 2, ... 32767, then starts again at 1, so the number
    /// stays positive and unique after ProtoUtil truncates it to 16 bits.
    /// </summary>
    public class SequenceNo
    {
        private int m_last = 0;

        public int GetNew()
        {
            m_last = m_last >= short.MaxValue ? 1 : m_last + 1;
            return m_last;
        }
    }
}
