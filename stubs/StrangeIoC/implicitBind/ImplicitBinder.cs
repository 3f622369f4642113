// Stand-in for StrangeIoC (strange.extensions.implicitBind). The game imports the namespace
// (src/CellWar/MainContext.cs) and uses nothing from it, so it holds one empty type.
namespace strange.extensions.implicitBind
{
    public class ImplicitBinder
    {
    }
}
