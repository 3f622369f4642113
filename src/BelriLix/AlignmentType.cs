/*
 * Lists three horizontal alignments, numbered zero to two in order.
 */
namespace BelriLix
{
    public enum AlignmentType
    {
        Left = 0,
        Center = 1,
        Right = 2,
    }
}
