using System;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    /// <summary>
    /// The app's engine as the welcome page reads it (MyAppEngine): its version and its release
    /// date, the program's build time.
    /// </summary>
    public interface ClockBuilderEngine
    {
        string Version { get; }
        DateTime Release_Date { get; }
    }

    /// <summary>The app's log (AppLog.txt in the settings folder, SimpleFileLog).</summary>
    public static class AppLog
    {
        public static void Write(string format, params object[] args)
        {
            SimpleFileLog.Write(LogLevel.Info, string.Format(format, args));
        }
    }

    /// <summary>
    /// The program's start as the welcome page calls it: Load_Part_Assemblies loads the device
    /// libraries that the program references (the part families and their UIs).
    /// </summary>
    public static class EntryPoint
    {
        public static void Load_Part_Assemblies()
        {
            var program = Assembly.GetEntryAssembly() ?? typeof(EntryPoint).Assembly;
            foreach (var name in program.GetReferencedAssemblies().Where(n => n.Name.StartsWith("Com.ValmeRix.Timing.Device", StringComparison.Ordinal) || n.Name == "Core"))
                Assembly.Load(name);
        }
    }

    /// <summary>The protected features that a password can unlock (the app's preferences ask for the advanced debug sources).</summary>
    [Flags]
    public enum ProtectedFeatureList
    {
        Advanced_Debug = 1
    }

    /// <summary>The features a password unlocks (DataConversion): the lock stays in force, no password unlocks one.</summary>
    public static class ProtectedFeaturePassword
    {
        public static bool Has_Flags(this string password, ProtectedFeatureList features)
        {
            return ((int)Com.ValmeRix.Timing.Core.DataConversion.Get_Features_From_Password(password) & (int)features) == (int)features;
        }
    }

    /// <summary>The preferences' debug trace (EZDebug).</summary>
    internal static class trap
    {
        internal static void msgf(string format, params object[] args)
        {
            EZDebug.Message(format, args);
        }
    }
}
