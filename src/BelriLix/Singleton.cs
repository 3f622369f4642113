/*
 * Lazily creates one shared instance per type argument T, taking a lock only while the instance is
 * unset and re-checking inside it; Despose clears it so the next read builds a new one.
 */
namespace BelriLix
{
    public class Singleton<T> where T : new()
    {
        private static T m_instance = default(T);
        private static object m_object = new object();

        protected Singleton() { }

        public static T Instance
        {
            get
            {
                if (m_instance == null)
                {
                    lock (m_object)
                    {
                        if (m_instance == null)
                            m_instance = new T();
                    }
                }

                return m_instance;
            }
        }

        public static void Despose()
        {
            m_instance = default(T);
        }
    }
}
