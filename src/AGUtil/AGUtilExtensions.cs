using UnityEngine;

namespace AGUtil
{
    /// <summary>
    /// Extension forms of FloatTool's rounding: each component is rounded to bits decimals.
    /// </summary>
    public static class AGUtilExtensions
    {
        public static Vector3 RoundVector3(this Vector3 v, int bits = 4)
        {
            return FloatTool.RoundVector3(v, bits);
        }

        public static Quaternion RoundRotation(this Quaternion q, int bits = 4)
        {
            return FloatTool.RoundRotation(q, bits);
        }
    }
}
