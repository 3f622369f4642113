/*
 * Enumerates four UI overlap modes; SequenceKeep is zero and so the default.
 */
namespace BelriLix
{
    public enum UIOverLapType
    {
        SequenceKeep,
        Sequence,
        LayerOnly,
        AllOnly,
    }
}
