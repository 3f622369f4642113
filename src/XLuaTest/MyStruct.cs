namespace XLuaTest
{
    /// <summary>
    /// Custom value type of the delegate samples (CustomValueTypeParam in DelegeteParam.cs).
    /// </summary>
    public struct MyStruct
    {
    }
}
