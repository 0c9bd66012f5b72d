// Stand-in for StrangeIoC's injection attributes: [Inject] marks a property to fill, [PostConstruct] a method
// to call once the object is injected.
using System;

[AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
public class InjectAttribute : Attribute
{
}

[AttributeUsage(AttributeTargets.Method)]
public class PostConstructAttribute : Attribute
{
}
