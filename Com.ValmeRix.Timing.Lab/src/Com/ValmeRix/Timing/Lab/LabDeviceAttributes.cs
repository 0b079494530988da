/*
 * Declares attributes for script methods and their parameters. LabParameterAttribute carries a
 * ParamType and a filter string, while the other two carry no data and act only by being present.
 */
using System;
using System.Resources;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    ///  Describes a method parameter for user script UI
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class LabParameterAttribute : Attribute
    {
        public readonly ParamType Type;
        public readonly string Filters;
        /// <summary>
        /// The first argument is kept as Type and the second as Filters.
        /// </summary>
        public LabParameterAttribute(ParamType filePath, string filers)
        {
            Type = filePath;
            Filters = filers;
        }

        /// <summary>
        /// Without a filter argument, the string from ARU.ZZ(0x1570) becomes Filters.
        /// </summary>
        public LabParameterAttribute(ParamType type) : this(type, ARU.ZZ(0x1570))
        {
        }
    }

    /// <summary>
    ///  Marks a parameter as user-specific
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class LabUserContextAttribute : Attribute
    {
    }

    /// <summary>
    /// Applies only to methods, at most once per method.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class LabShortNameAttribute : Attribute
    {
    }

}
