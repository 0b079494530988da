using System;
using System.Globalization;
using System.Reflection;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>
    /// The package codes that the part labels hold, as the power estimates look them up.
    /// </summary>
    public static class PackageLabels
    {
        public const string FBM = "FBM";
        public const string RMM = "RMM";
    }

    /// <summary>
    /// Separators of the grade lists' text.
    /// </summary>
    public static class GradeListSeparators
    {
        public const string CommaString = ", ";
    }

    /// <summary>
    /// The program that writes an export, named in its header.
    /// </summary>
    public static class ToolInfo
    {
        public static string Creator
        {
            get
            {
                AssemblyName program = (Assembly.GetEntryAssembly() ?? Assembly.GetExecutingAssembly()).GetName();
                return program.Name + " " + program.Version;
            }
        }
    }

    /// <summary>
    /// The user's messages of the Si538x library: this library has no window, so they go to the log.
    /// </summary>
    public static class UIMisc
    {
        public static void ShowWarningMessage(string format, params object[] args) { Log.Warning(format, args); }
    }

    /// <summary>
    /// File helpers of the Si538x library.
    /// </summary>
    public static class CommonUtils
    {
        public static void Delete_File(string path, bool should_quarantine) { FileUtils.Delete_File(path, should_quarantine); }

        /// <summary>A task already finished, for the views' synchronous Task methods.</summary>
        public static System.Threading.Tasks.Task Task_From_Result() { return System.Threading.Tasks.Task.FromResult(0); }
    }

    /// <summary>The Si538x EVB views' name for the log.</summary>
    public class SiTimingLog : Log
    {
    }

    /// <summary>The Si538x EVB views' name for an exception's messages (Explain_Exception).</summary>
    public static class Si538xExceptionNames
    {
        public static string Format_Exception(this Exception ex) { return ex.Explain_Exception(); }
    }

    /// <summary>
    /// Value parsers of the Si538x edits.
    /// </summary>
    public static class C1UtilsBase
    {
        /// <summary>
        /// A ppm value, with or without its unit ("10", "10 ppm"); null when the text is not one.
        /// </summary>
        public static double? Ppm_Value(string text)
        {
            if (text == null) return null;
            string number = text.Trim();
            if (number.EndsWith("ppm", StringComparison.OrdinalIgnoreCase)) number = number.Substring(0, number.Length - 3).Trim();
            double value;
            return double.TryParse(number, NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : (double?)null;
        }
    }

    /// <summary>
    /// Text helpers of the Si5363 prototype export.
    /// </summary>
    public static class CS_String
    {
        public static string Format(string format, params object[] args) { return string.Format(CultureInfo.InvariantCulture, format, args); }

        /// <summary>The text with its lines wrapped at the width.</summary>
        public static string Split(string text, int width) { return A.TextFunctions.WrapText(text, width); }

        /// <summary>The text with the suffix after its end.</summary>
        public static string Format_Append_At_End(string text, string suffix) { return text + suffix; }
    }

    public static class CS_Enumerable
    {
        public static string Join(System.Collections.Generic.IEnumerable<string> items, string separator) { return string.Join(separator, items); }
    }

    /// <summary>
    /// The files deployed with the program (firmware images, EVB test projects), by their path in
    /// the deployment.
    /// </summary>
    public static class HMDeploy
    {
        /// <summary>The full path of the deployed file.</summary>
        public static string Unpack(string path) { return Utils.Resolve_Path(path); }
    }
}

namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>
    /// The program's run state. Only a brand-new run lets the parts' factory-written (PTE)
    /// registers be written; the code states no way to start one, so it runs as usual.
    /// </summary>
    public static class MiscU
    {
        public enum RunState { Brand_New, Running }

        public static RunState Run_State = RunState.Running;
    }
}
