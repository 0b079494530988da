using System;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing
{
    /// <summary>The features a start of the program may open.</summary>
    public enum StartupFeature
    {
        Factory,
    }

    /// <summary>
    /// How the program was started: its banner, its version and the features open to it. The
    /// factory feature is not part of any build here, so it stays closed.
    /// </summary>
    public class Startup
    {
        public static readonly Startup Instance = new Startup();

        public static bool Is_Enabled(StartupFeature feature) { return false; }

        /// <summary>The program's version as three numbers ("1.2.3").</summary>
        public static string Bundle_Version
        {
            get
            {
                Version v = AppInfo.Version;
                return new Version(v.Major, v.Minor, Math.Max(0, v.Build)).ToString(3);
            }
        }

        /// <summary>The program's name and version ("Name v1.2.3").</summary>
        public string Welcome_Banner { get { return AppGlobals.Version_String; } }
    }

    /// <summary>A reply or state the code does not expect.</summary>
    public class UnexpectedException : TimingException
    {
        public UnexpectedException(string message) : base(message) { }
        public UnexpectedException(string format, params object[] args) : base(format, args) { }
    }

    public static class Utility
    {
        /// <summary>The bytes as hex digits, two a byte, in their order.</summary>
        public static string Bytes_To_Hex(byte[] bytes) { return ByteUtils.ToHexString(bytes); }
    }
}
