namespace ConfigData {
    /// <summary>
    /// 技能类配置表
    /// </summary>
    public class SkillConfigData {
        public int Id;

        public int EndFrameCount;

        public int CdFrameCount;

        public float AttackDistance;

        public float AttackInnerOutDistance;

        public int FirstStageFrameCount;

        /// <summary>
        /// 技能攻击系数,暗杀行动量转攻击力
        /// </summary>
        public float AttackPercent = 1f;

        /// <summary>
        /// 技能位移距离
        /// </summary>
        public float MoveDistance;

        /// <summary>
        /// The skill's triggers, "Key(a,b,c)" each; SkillManager builds the skill from them.
        /// </summary>
        public System.Collections.Generic.List<string> Triggers = new System.Collections.Generic.List<string>();
    }
}
