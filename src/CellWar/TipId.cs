/*
 * Tip ids that key the tips config. TipView looks up each id when it is dispatched.
 */
namespace CellWar
{
    public class TipId
    {
        public TipId()
        {
        }

        public static int CardNotEnough = 101;
        public static int DefaultErrorId = 600;
        public static int KickErrorId = 602;
    }
}
