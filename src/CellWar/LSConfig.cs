/*
 * Holds one process-wide static flag, IsPlayBack, that is read and set without an instance.
 */
namespace CellWar
{
    public class LSConfig
    {
        public static bool IsPlayBack { get; set; }

        public LSConfig()
        {
        }
    }
}
