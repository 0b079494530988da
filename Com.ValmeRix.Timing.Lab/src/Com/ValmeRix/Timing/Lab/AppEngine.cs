namespace Com.ValmeRix.Timing.Lab
{
    using System;
    using System.Security;
    using System.Text;
    using Com.ValmeRix.Timing.WPF.Misc;

    /// <summary>
    /// An application engine as the about window reads it: its version and its environment info.
    /// The Lab's engine (LabEngine) and the app's (MyAppEngine) are both such engines; the version
    /// is the WPF framework's (CoreAppEngine.Version).
    /// </summary>
    public interface AppEngine
    {
        string Version { get; }

        /// <summary>The program and the machine it runs on, as XAML blocks (DynamicFlowDocument.ContentMode.XML).</summary>
        string Get_Environment_Info();
    }

    /// <summary>
    /// The environment info that each engine gives: the program's name, version and folders, the
    /// operating system and the runtime.
    /// </summary>
    public static class AppEngineInfo
    {
        public static string Environment_Info(CoreAppEngine engine)
        {
            var sb = new StringBuilder();
            sb.Append("<Paragraph>");
            Line(sb, "Program", engine.Product_Name);
            Line(sb, "Version", engine.Version);
            Line(sb, "Program path", engine.Program_Path);
            var si = engine as SiAppEngine;
            if (si != null) Line(sb, "Settings folder", si.Settings_Dir);
            Line(sb, "Operating system", Environment.OSVersion.ToString());
            Line(sb, "64-bit process", Environment.Is64BitProcess.ToString());
            Line(sb, "Runtime", Environment.Version.ToString());
            Line(sb, "Current folder", Environment.CurrentDirectory);
            sb.Append("</Paragraph>");
            return sb.ToString();
        }

        static void Line(StringBuilder sb, string label, string value)
        {
            sb.Append("<Bold>" + SecurityElement.Escape(label) + ":</Bold> " + SecurityElement.Escape(value ?? "") + "<LineBreak/>");
        }
    }
}
