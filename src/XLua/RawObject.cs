/*
 * Interface exposing a wrapped value through its read-only Target property.
 */
namespace XLua
{
    public interface RawObject
    {
        object Target { get; }
    }
}
