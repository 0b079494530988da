using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Lab.Project;

namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    /// Severities of the Lab log, lowest first; a log keeps the messages at or above its level.
    /// </summary>
    public enum LogLevel
    {
        Debug,
        Info,
        Warn,
        Error
    }

    /// <summary>
    /// Where the register writing utility takes its boot configuration from: the remote store kept
    /// for the family, or a folder of the user's own.
    /// </summary>
    public enum CBProSourceMode
    {
        Remote,
        Custom
    }

    /// <summary>
    /// Marks a method whose text arguments are cleaned of characters the log cannot hold.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class CleansesNonConformingCharactersAttribute : Attribute
    {
    }

    public static class LabAPIGlobals
    {
        /// <summary>
        /// One entry per part family that the Lab API supports, read from the family table.
        /// </summary>
        public static IList<LabEVBInfo> EVB_Infos
        {
            get { return TimingDeviceGlobals.Families.Values.Where(_ => _.LabAPI_Supported).Select(_ => new LabEVBInfo(_.ID)).ToList(); }
        }
    }
}
