using System;
#if !NET_STANDARD_2_0
#endif

namespace XLua
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Enum, AllowMultiple = false)]
    public class GCOptimizeAttribute : Attribute
    {
        private OptimizeFlag flag;

        public GCOptimizeAttribute(OptimizeFlag flag = OptimizeFlag.Default)
        {
            this.flag = flag;
        }
    }

    [Flags]
    public enum OptimizeFlag
    {
        Default = 0,
        PackAsTable
    }
}
