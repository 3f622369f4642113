/*
 * Holds one entity id and its five components as one row, so a five-component group can store them
 * together in a single array.
 */
namespace SimpleECS
{
    /// <summary>
    /// One row of the five-component group.
    /// </summary>
    public struct Processor<C1, C2, C3, C4, C5>
        where C1 : EntityComponent
        where C2 : EntityComponent
        where C3 : EntityComponent
        where C4 : EntityComponent
        where C5 : EntityComponent
    {
        public int id;
        public C1 c1;
        public C2 c2;
        public C3 c3;
        public C4 c4;
        public C5 c5;
    }
}
