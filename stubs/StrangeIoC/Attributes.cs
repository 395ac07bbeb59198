// Stand-in for StrangeIoC's global [Inject] and [PostConstruct] attributes.
using System;

/// <summary>Marks a property or field to be filled by the injection binder, optionally by binding name.</summary>
[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute
{
    public object name;
    public InjectAttribute() { }
    public InjectAttribute(object name) { this.name = name; }
}

/// <summary>Marks a public method to run after all [Inject] members of the instance are set.</summary>
[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute { }
