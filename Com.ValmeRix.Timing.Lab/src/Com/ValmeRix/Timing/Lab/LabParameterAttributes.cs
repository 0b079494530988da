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
    public class LabInputFileAttribute : LabParameterAttribute
    {
        /// <summary>
        /// Input file parameter with a fixed filter.
        /// </summary>
        public LabInputFileAttribute(ParamType filePath) : base(filePath, ARU.ZZ(0x157f))
        {
        }
    }

    /// <summary>
    ///  Describes a method parameter for user script UI
    /// </summary>
    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    public class LabOutputFileAttribute : LabParameterAttribute
    {
        /// <summary>
        /// Output file parameter with its own fixed filter.
        /// </summary>
        public LabOutputFileAttribute(ParamType filePath) : base(filePath, ARU.ZZ(0x15c4))
        {
        }
    }

    /// <summary>
    ///  Indicates that the source item provides a user context
    /// </summary>
    [AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
    public class LabUserContextProviderAttribute : Attribute
    {
    }

}
