using System.Collections.Generic;

namespace BelriLix
{
    /// <summary>
    /// One config table: its rows by TypeId (skills by Id), filled by ConfigDataLoader.
    /// </summary>
    public class ConfigDataManager<T> : Singleton<ConfigDataManager<T>>
    {
        public Dictionary<int, T> configDataDic = new Dictionary<int, T>();

        /// <summary>
        /// Returns null for an id the table does not hold.
        /// </summary>
        public T GetConfigData(int id)
        {
            T data;
            configDataDic.TryGetValue(id, out data);
            return data;
        }
    }
}
