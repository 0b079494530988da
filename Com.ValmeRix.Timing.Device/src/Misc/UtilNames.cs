using System;
using System.IO;
using System.Reflection;
using System.Text;
using A;

namespace Com.ValmeRix.Timing.Device.Misc
{
    /// <summary>Where the program runs from and how it was built (GeneralUtils), and value comparison.</summary>
    public static class Util
    {
        public static bool Values_Equal(object first, object second) { return GeneralUtils.AreEqual(first, second); }

        /// <summary>True in a debug build.</summary>
        public static bool Is_Debug
        {
            get
            {
#if DEBUG
                return true;
#else
                return false;
#endif
            }
        }

        public static bool Is_Running_From_Repo { get { return GeneralUtils.Is_Running_From_Repo; } }
        public static string Repo_Top_Dir { get { return GeneralUtils.Repo_Top_Dir; } }

        /// <summary>The file embedded in assembly at path ("Baselines/X.xml", named with dots in the assembly); throws when there is none.</summary>
        public static Stream Assembly_Stream(Assembly assembly, string path) { return GeneralUtils.GetResourceStream(assembly, path.Replace('/', '.').Replace('\\', '.')); }
    }

    /// <summary>The top folder of the source tree the program runs from (GeneralUtils.Repo_Top_Dir).</summary>
    public static class RepoPaths
    {
        public static string Repo_Top_Dir { get { return GeneralUtils.Repo_Top_Dir; } }
    }

    /// <summary>The validation report templates (Resources, blank placeholders).</summary>
    public static class ResourceUtils
    {
        public static string ValidateAPIResultsTemplate { get { return Resources.ValidateAPIResultsTemplate; } }
    }

    /// <summary>A script text put together from parts: A adds one part as a line.</summary>
    public class SiSB : SiStringBuilder
    {
        public void A(string text) { Append_Line(text); }
    }

    /// <summary>A register script (RegisterScript) that register writes are added to; ToString gives one step a line.</summary>
    public class EUT_RAccessList : RegisterScript
    {
        /// <summary>Adds the write of value to the register at address, of the bits in mask (0xFF the whole byte).</summary>
        public RegisterScriptItem A_R(uint address, byte value, byte mask)
        {
            var write = new RegisterScriptWrite(address, value) { Mask = mask, Op = mask == 0xFF ? RegisterScriptItem.RegWriteOperation.DIRECT_WRITE : RegisterScriptItem.RegWriteOperation.MASKED_WRITE };
            Add(write);
            return write;
        }

        public override string ToString()
        {
            var sb = new StringBuilder();
            foreach (RegisterScriptItem step in this)
                sb.AppendLine(step.ToString());
            return sb.ToString();
        }
    }

    /// <summary>The part-number reader, made once; TimingUtils.Init makes it before any design is read.</summary>
    public static class Hapser
    {
        public sealed class PartNumber
        {
            public static readonly PartNumber Instance = new PartNumber();

            PartNumber() { }
        }
    }
}
