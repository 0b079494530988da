using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
    /// <summary>
    /// The name and version of the running program, as the register file headers state them.
    /// </summary>
    internal static class Version
    {
        static readonly AssemblyName Program_Name = (Assembly.GetEntryAssembly() ?? typeof(Version).Assembly).GetName();

        internal static string APP_NAME { get { return Program_Name.Name; } }
        internal static System.Version major { get { return Program_Name.Version; } }
        internal static int build { get { return Program_Name.Version.Build; } }
    }
}
