namespace Tutorial
{
    /// <summary>
    /// The tutorial's derived class; the extension methods in TutorialClasses.cs take it as this.
    /// </summary>
    [XLua.LuaCallCSharp(XLua.GenFlag.No)]
    public class DrivenClass : BaseClass
    {
        public int DMF { get; set; }

        public void GenericMethod<T>()
        {
            UnityEngine.Debug.Log("GenericMethod<" + typeof(T) + ">");
        }
    }
}
