/// <summary>
/// Wraps one skill's config for a monster, reading id and distances straight from it. SkillCDFrame
/// and SkillCDFrameCount start at 0 per instance, and a null config makes every getter throw.
/// </summary>
public class SkillRuntimeData
{
    public ConfigData.SkillConfigData ConfigData;

    // 技能冷却时间
    public int SkillCDFrame;

    public int SkillCDFrameCount;

    public SkillRuntimeData(ConfigData.SkillConfigData skillConfig)
    {
        ConfigData = skillConfig;
    }

    public int SkillId
    {
        get
        {
            return ConfigData.Id;
        }
    }

    public float SkillDistance
    {
        get
        {
            return ConfigData.AttackDistance;
        }
    }

    public float SkillInnerOutDistance
    {
        get
        {
            return ConfigData.AttackInnerOutDistance;
        }
    }
}
