// Stand-in for StrangeIoC: the [Inject] attribute, which the game uses without a namespace.
using System;

/// <summary>
/// Marks a property or field that the injection binder fills, optionally from a named binding.
/// </summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class Inject : Attribute
{
    public Inject()
    {
    }

    public Inject(object name)
    {
        Name = name;
    }

    public object Name { get; private set; }
}
