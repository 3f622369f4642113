/*
 * Two battle resource kinds; Energy is zero and therefore the default value.
 */
namespace CellWar
{
    public enum BattleEnergyType
    {
        //能量，只用在地面部队支援
        Energy,
        //法力，只用在魔法+天空部队
        Magic,
    }
}
