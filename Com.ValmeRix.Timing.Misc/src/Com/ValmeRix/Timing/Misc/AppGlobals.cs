using System;
using System.Globalization;
using Microsoft.Win32;

namespace Com.ValmeRix.Timing.Misc
{
    /// <summary>The program's name and version as designs and reports record it ("Name v1.2.3").</summary>
    public static class AppGlobals
    {
        /// <summary>The lowest level the program logs at; Swinfo shows the internal (firmware) names.</summary>
        public static Com.ValmeRix.Timing.Logging.LogLevel Log_Level = Com.ValmeRix.Timing.Logging.LogLevel.Info;

        /// <summary>Whether entries of level are logged.</summary>
        public static bool Is_Log_Level(Com.ValmeRix.Timing.Logging.LogLevel level) { return Log_Level <= level; }

        public static string Version_String
        {
            get
            {
                var info = new A.LV();
                // Without an entry assembly (a test host) the version is 0.0, which has no third part.
                return info.E + " v" + info.P.ToString(info.P.Build < 0 ? 2 : 3);
            }
        }
    }

    /// <summary>The time stamps written into generated files.</summary>
    public static class DateStamp
    {
        public static string Now_String() { return DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); }
    }

    public static class GeneratedFileInfo
    {
        public static string Timestamp() { return DateStamp.Now_String(); }
    }

    /// <summary>When the program was built: the last write time of its entry assembly.</summary>
    public static class BuildInfo
    {
        public static string LastModificationDateTimeString
        {
            get
            {
                var assembly = System.Reflection.Assembly.GetEntryAssembly() ?? typeof(BuildInfo).Assembly;
                return System.IO.File.GetLastWriteTime(assembly.Location).ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
            }
        }
    }

    /// <summary>The machine's own Guid (the Windows MachineGuid), blank where there is none.</summary>
    public static class MachineInfo
    {
        public static string MachineGuid()
        {
            try
            {
                using (var key = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64).OpenSubKey(@"SOFTWARE\Microsoft\Cryptography"))
                    return key?.GetValue("MachineGuid") as string ?? "";
            }
            catch (Exception)
            {
                return "";
            }
        }
    }
}
