/*
 * Kinds of member access: method, field or property get/set, and event.
 */
namespace XLua
{
    public enum LazyMemberTypes
    {
        Method,
        FieldGet,
        FieldSet,
        PropertyGet,
        PropertySet,
        Event,
    }
}
