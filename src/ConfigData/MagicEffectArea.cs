/*
 * Magic effect target areas numbered zero to seven, with Null as zero.
 */
namespace ConfigData
{
    public enum MagicEffectArea
    {
        //无
        Null = 0,
        //我方
        MySide = 1,
        //敌方
        EnemySide = 2,
        //所有
        All = 3,
        TopRight = 4,
        ButtomLeft = 5,
        InPlay = 6,
        OutPlay = 7,
    }
}
