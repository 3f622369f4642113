/*
 * Holds an entity's skills as a queue of pending InstanceData and a list of running SkillInstance
 * objects, plus the current skill and the monster data.
 */
using SimpleECS;
using System.Collections.Generic;

namespace CellWar
{
    public class SkillComponent : EntityComponent<SkillComponent>
    {
        public Queue<InstanceData> WaitForRunSkills = new Queue<InstanceData>();
        public List<SkillInstance> RuningSkills = new List<SkillInstance>();

        public SkillInstance CurrentSkill;
        public MonsterSessionData SessionData;
        /// <summary>
        /// Returns the first running skill with the id, or null; unlike the buff lookups, it
        /// applies no life check.
        /// </summary>
        public SkillInstance GetRuningSkill(int id)
        {
            for(int i = 0; i < RuningSkills.Count; ++i)
            {
                if (RuningSkills[i].Id == id)
                    return RuningSkills[i];
            }
            return null;
        }
    }
}
