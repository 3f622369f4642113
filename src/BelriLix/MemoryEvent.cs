/*
 * Names two memory events, one for heap memory and one for memory.
 */
namespace BelriLix
{
    public enum MemoryEvent
    {
        FreeHeapMemory,
        FreeMemory
    }
}
