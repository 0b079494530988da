using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// Byte and enum conversions of the register values the part reads back.
    /// </summary>
    public static class XomLogic
    {
        public static T ToEnum<T>(int value) where T : struct
        {
            return (T)Enum.ToObject(typeof(T), value);
        }

        /// <summary>
        /// The bytes as one number, the first byte lowest (register order).
        /// </summary>
        public static int Bytes_To_Int(byte[] bytes)
        {
            int result = 0;
            for (int i = bytes.Length - 1; i >= 0; i--)
                result = (result << 8) | bytes[i];
            return result;
        }

        /// <summary>
        /// Three bytes as one number, the first byte highest.
        /// </summary>
        public static uint Bytes_To_UInt_Big24(byte[] bytes)
        {
            return ((uint)bytes[0] << 16) | ((uint)bytes[1] << 8) | bytes[2];
        }
    }

    public static class FlagUtils
    {
        public static bool Has_Flag<T>(T flags, T flag) where T : struct
        {
            return ((Enum)(object)flags).HasFlag((Enum)(object)flag);
        }
    }

    public static class ReflectionUtils
    {
        public static T Parse_Enum<T>(string name) where T : struct
        {
            return (T)Enum.Parse(typeof(T), name);
        }

        /// <summary>
        /// The assembly's resource of that name (or whose name ends with it); null when there is none.
        /// </summary>
        public static Stream Resource_Stream(Assembly assembly, string name)
        {
            string found = assembly.GetManifestResourceNames()
                .FirstOrDefault(n => n == name || n.EndsWith("." + name, StringComparison.OrdinalIgnoreCase));
            return (found != null) ? assembly.GetManifestResourceStream(found) : null;
        }
    }

    public static class TextFormat
    {
        /// <summary>
        /// Every line of the text with the indent in front.
        /// </summary>
        public static string Indent_Lines(string text, string indent)
        {
            string[] lines = (text ?? string.Empty).Replace("\r\n", "\n").Split('\n');
            if (lines.Length > 1 && lines[lines.Length - 1].Length == 0)
                lines = lines.Take(lines.Length - 1).ToArray();
            return string.Join(Environment.NewLine, lines.Select(l => indent + l));
        }
    }

    public static class SystemInfo
    {
        /// <summary>
        /// The operating system's family name, as the manufacturing files record the platform.
        /// </summary>
        public static string OperatingSystemSimpleName
        {
            get
            {
                switch (Environment.OSVersion.Platform)
                {
                    case PlatformID.Win32NT:
                    case PlatformID.Win32Windows:
                    case PlatformID.Win32S:
                    case PlatformID.WinCE:
                        return "Windows";
                    case PlatformID.MacOSX:
                        return "MacOSX";
                    default:
                        return "Unix";
                }
            }
        }
    }

    public static class AppVersion
    {
        /// <summary>
        /// The program's version as major.minor.build.
        /// </summary>
        public static string AssemblyVersionShortString()
        {
            Assembly assembly = Assembly.GetEntryAssembly() ?? typeof(AppVersion).Assembly;
            return assembly.GetName().Version.ToString(3);
        }
    }

    public static class EventLogUtilities
    {
        public static void AddEntry(string format, params object[] args)
        {
            System.Diagnostics.Trace.WriteLine((args == null || args.Length == 0) ? format : string.Format(format, args));
        }
    }

    public static class GlobalsToBeRemoved
    {
        /// <summary>
        /// The message with its values filled in (the text is not localised).
        /// </summary>
        public static string Add_Localization(string format, params object[] args)
        {
            return (args == null || args.Length == 0) ? format : string.Format(format, args);
        }
    }
}

namespace Com.ValmeRix.Timing.Device.Si5332
{
    /// <summary>
    /// Features held back from customers. None is released, so none is enabled.
    /// </summary>
    public enum FeatureSwitch
    {
        Not_Released
    }

    public static class Feature_Switches
    {
        public static bool Is_Enabled(FeatureSwitch feature)
        {
            return false;
        }
    }
}
