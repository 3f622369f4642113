/*
 * Config row that pairs a reminder id with its text.
 */
namespace ConfigData
{
    [System.Serializable]
    public class ReminderConfigData
    {
        public int TypeId;
        public string Dec;
    }
}
