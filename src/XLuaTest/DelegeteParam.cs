/*
 * Delegates marked CSharpCallLua, each taking and returning one value of the same type: int,
 * decimal, enum, custom struct or Vector3.
 */
using UnityEngine;
using XLua;

namespace XLuaTest
{
    [CSharpCallLua]
    public delegate int IntParam(int p);
    [CSharpCallLua]
    public delegate decimal DecimalParam(decimal p);    
    [CSharpCallLua]
    public delegate MyEnum EnumParam(MyEnum p);
    [CSharpCallLua]
    public delegate MyStruct CustomValueTypeParam(MyStruct p);
    [CSharpCallLua]
    public delegate Vector3 Vector3Param(Vector3 p);
}
