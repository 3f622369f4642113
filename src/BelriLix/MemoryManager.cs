/*
 * Shows the process's total allocated memory and managed heap use in megabytes, either on UI Text
 * labels from an instantiated prefab under the top UI canvas or through immediate-mode GUILayout
 * labels. Init must run before Update, which writes to the Text fields that Init finds; GUI needs
 * no setup.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Profiling;

namespace BelriLix
{
    public class MemoryManager
    {
        public static bool allowDynamicLoad = true;
        public static int maxMemoryUse = 170;
        public static int maxHeapMemoryUse = 50;

        private static Text memoryText;
        private static Text heapMemoryText;
        
        public MemoryManager(){ }

        public static void Init()
        {
            GameObject memoryShow = UnityEngine.Object.Instantiate(Resources.Load<GameObject>("Prefabs/Memory/MemoryShow"));
            memoryShow.transform.SetParent(Singleton<ContextManager>.Instance.TopUICanvas, false);

            memoryText = memoryShow.transform.Find("Memory").GetComponent<Text>();
            heapMemoryText = memoryShow.transform.Find("HeapMemory").GetComponent<Text>();
        }
        
        public static void Update()
        {
            // Throws a NullReferenceException if Init has not run, since both Text fields start
            // out null.
            memoryText.text = "总内存：" + ByteToM(Profiler.GetTotalAllocatedMemoryLong()).ToString("F") + "M";
            heapMemoryText.text = "堆内存：" + ByteToM(Profiler.GetMonoUsedSizeLong()).ToString("F") + "M";
        }

        public static void GUI()
        {
            GUILayout.Label("总内存：" + ByteToM(Profiler.GetTotalAllocatedMemoryLong()).ToString("F") + "M");
            GUILayout.Label("堆内存：" + ByteToM(Profiler.GetMonoUsedSizeLong()).ToString("F") + "M");
        }

        private static float ByteToM(long byteCount)
        {
            // Divides by 1048576 (1024 × 1024), so 52428800 bytes gives 50.
            float mCount = byteCount / 1048576f;
            return mCount;
        }
    }
}
