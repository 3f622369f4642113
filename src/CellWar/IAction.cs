/*
 * Game action contract: perform it through Execute, or write it to a stream.
 */
using System.IO;

namespace CellWar
{
    public interface IAction
    {
        void Execute();

        void Serialize2Stream(Stream stream);
    }
}
