using System;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>
    /// Marks a class whose instances are compared and copied by value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct, AllowMultiple = false)]
    public class ValueObjectAttribute : Attribute
    {
    }

    /// <summary>
    /// A class that makes a typed copy of itself.
    /// </summary>
    public interface IDotNetCloneable<T>
    {
        T Clone();
    }

    /// <summary>
    /// The name under which RationalFraction names its JSON converter.
    /// </summary>
    public class RationalFractionJsonConverter : JsonRationalFraction
    {
    }
}
