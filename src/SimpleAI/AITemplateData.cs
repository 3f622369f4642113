namespace SimpleAI
{
    /// <summary>
    /// Base of the blackboards a tree reads and writes.
    /// </summary>
    public class AITemplateData
    {
        /// <summary>
        /// Returns this blackboard as its concrete type, or null for another type.
        /// </summary>
        public T Get<T>() where T : AITemplateData
        {
            return this as T;
        }
    }
}
