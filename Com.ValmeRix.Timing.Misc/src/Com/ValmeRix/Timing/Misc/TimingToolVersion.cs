/*
 * Converts between a tool identifier plus a four-part Version and a packed 24-bit, three-byte
 * form. Bits 23–21 hold the tool, 20–17 the major number, 16–8 the minor, 7–4 the build and 3–0
 * the minor revision, which is why ToBytes accepts a major of 0–15 and a minor of 0–511.
 * FromAssembly and Data produce the value describing the running program.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Com.ValmeRix.Timing.Misc
{
    [Serializable()]
    public class TimingToolVersion
    {
        public TimingToolID? Tool;
        public Version Version;

        public TimingToolVersion()
        { }

        public TimingToolVersion(byte[] data)
        {
            // Reverse().ToArray() builds a new array, so the caller's bytes are not reordered;
            // every bit read below runs against the reversed copy.
            data = data.Reverse().ToArray();
            // Only a tool field of 0 maps to a named tool; any other value leaves Tool null.
            if ((byte)A.BasicTypeEx.ReadBits(data, 23, 21) == 0)
            {
                Tool = TimingToolID.ClockBuilderPro;
            }
            else
            {
                Tool = null;
            }
            byte major = (byte)A.BasicTypeEx.ReadBits(data, 20, 17);
            byte minor = (byte)A.BasicTypeEx.ReadBits(data, 16, 8);
            byte build = (byte)A.BasicTypeEx.ReadBits(data, 7, 4);
            byte minorRev = (byte)A.BasicTypeEx.ReadBits(data, 3, 0);

            Version = new Version(major, minor, build, minorRev);
        }

        public byte[] ToBytes()
        {
            byte[] retVal = new byte[3];

            // A null Tool is written as TimingToolID.Other.
            A.BasicTypeEx.WriteField(retVal, 23, 21, (byte)(Tool ?? TimingToolID.Other));

            // An out-of-range major or minor throws instead of being written truncated.
            if (Version.Major < 0 || Version.Major >= 16)
            {
                throw new A.IO(A.LN.H(45746), Version.Major, Version);
            }
            A.BasicTypeEx.WriteField(retVal, 20, 17, (byte)Version.Major);

            if (Version.Minor < 0 || Version.Minor >= 512)
            {
                throw new A.IO(A.LN.H(45863), Version.Minor, Version);
            }
            A.BasicTypeEx.WriteField(retVal, 16, 8, (ushort)Version.Minor);

            // Build and revision are passed through A.NumberHelpers.T with bounds 0 and 15 rather than being
            // rejected like major and minor.
            int build = A.NumberHelpers.T(0, Version.Build, 15);
            A.BasicTypeEx.WriteField(retVal, 7, 4, (byte)build);

            int minorRev = A.NumberHelpers.T(0, Version.MinorRevision, 15);
            A.BasicTypeEx.WriteField(retVal, 3, 0, (byte)minorRev);

            return retVal;
        }

        public override string ToString()
        {
            return (Tool != null ? Tool.ToString() : A.LN.H(45980)) + A.LN.H(35897) + Version.ToString();
        }

        public static TimingToolVersion FromAssembly(Assembly assembly)
        {
            TimingToolVersion retVal = new TimingToolVersion();
            // The version comes from LV only when the assembly carries the BA attribute; otherwise
            // the result is Other with version 0.0.0.0.
            if (assembly.GetCustomAttribute(typeof(A.BA)) != null)
            {
                retVal.Tool = TimingToolID.ClockBuilderPro;
                retVal.Version = new A.LV().P;
            }
            else
            {
                retVal.Tool = TimingToolID.Other;
                retVal.Version = new Version(0, 0, 0, 0);
            }
            return retVal;
        }

        public static TimingToolVersion GetThisAssemblysToolVersion()
        {
            // Uses the process's entry assembly, not the one containing this class, so the result
            // depends on which program is running.
            return FromAssembly(Assembly.GetEntryAssembly());
        }

        /// <summary>This program's tool version in its three-byte form.</summary>
        public static byte[] Data { get { return GetThisAssemblysToolVersion().ToBytes(); } }
    }
}
