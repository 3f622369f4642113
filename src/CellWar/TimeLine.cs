/*
 * Static simulation clock advanced by Step, with Scale multiplying each step. Reset is an instance
 * method, yet it clears the shared static position and delta.
 */
namespace CellWar
{
    public class TimeLine
    {
        private static float m_position;
        private static float m_deltaTime;
        private static float m_scale = 1;
        public TimeLine()
        {
        }

        public void Reset()
        {
            m_position = 0;
            m_deltaTime = 0;
        }

        public static float Position
        {
            get { return m_position; }
        }

        public static float DeltaTime
        {
            get { return m_deltaTime; }
        }

        public static float Scale
        {
            get { return m_scale; }
            set { m_scale = value; }
        }

        /// <summary>
        /// Values round to three decimals: from 0, Step(0.033) at scale 1 gives position 0.033 and
        /// delta 0.033, and at scale 2 both are 0.066.
        /// </summary>
        public static void Step(float value)
        {
            m_position = FloatTool.Round(m_position, 3);
            float preValue = m_position;
            m_position += value * Scale;
            m_position = FloatTool.Round(m_position, 3);
            m_deltaTime = m_position - preValue;
            m_deltaTime = FloatTool.Round(m_deltaTime, 3);
        }

    }
}
