using System;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// An app engine that tells its program version (read by the software updater).
    /// </summary>
    public interface VersionedAppEngine
    {
        Version Version { get; }
    }
}
