namespace Com.ValmeRix.Timing.Lab
{
    using System;
    using System.Collections.Generic;
    using System.Net;
    using System.Reflection;
    using Com.ValmeRix.Timing.Lab.Deployment;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.SoftwareUpdate;

    /// <summary>
    /// The release that the update check found: the remote release, the device library version it
    /// comes with, and whether it is newer than the installed one.
    /// </summary>
    public class CurrentRelease
    {
        public UpdateCheckResultCode Code;
        public ReleaseInfo Release;
        public Version CBPro_Version;
    }

    /// <summary>
    /// The application engine of a Lab API host; it tells the updater which version runs.
    /// </summary>
    public class LabEngine : SiAppEngine
    {
        public LabEngine(string name, string settings_dir, System.Windows.Media.ImageSource icon = null) : base(name, settings_dir, icon)
        {
        }

        public Version Version_Info
        {
            get { return Globals.MajorMinorAPIVersion; }
        }
    }

    /// <summary>
    /// Where the release-notes YAML is kept on this machine.
    /// </summary>
    public static class YAMLLoader
    {
        public static string LocalReleaseNotesYAML;
    }

    /// <summary>
    /// Downloads a YAML document and reads it into a T with the updater's YAML parser.
    /// </summary>
    public class YAMLLoader<T> where T : class, new()
    {
        readonly bool Dispose_Input_On_Eof;

        public YAMLLoader(bool dispose_input_on_eof)
        {
            Dispose_Input_On_Eof = dispose_input_on_eof;
        }

        public T Load_From_Url(string url)
        {
            string data;
            using (WebClient client = new WebClient())
                data = client.DownloadString(new Uri(url));
            return new YamlParser<T>(dispose_input_on_eof: Dispose_Input_On_Eof).Parse(data);
        }
    }

    /// <summary>
    /// The style sheet that turns the hyperlinks of the device library's help text into HTML.
    /// </summary>
    public static class CBProHyperLinkParser
    {
        public static string LocalStylePath;
    }

    /// <summary>
    /// Process-wide behaviour switches of the XML readers.
    /// </summary>
    public static class XNodeExtensions_Certified
    {
        [Flags]
        public enum QuirkFlags
        {
            None = 0,
            LabAPI = 1
        }

        public static QuirkFlags Quirks;
    }

    /// <summary>
    /// Readies the device library for the EVB API generator: the part families are registered.
    /// </summary>
    public static class LabAPIServices
    {
        public static void Initialize()
        {
            Globals.RegisterPartFamilies();
        }
    }

    /// <summary>
    /// The source templates of the generated EVB API; they are not in the code and ship blank.
    /// </summary>
    public static class LabAPITemplates
    {
        public static string EVB_API_Template = string.Empty;
        public static string EVB_Family_API_Template = string.Empty;
    }

    /// <summary>
    /// Where the Lab API runs from: the base library's repository check under the Lab's names.
    /// </summary>
    public static class LabPaths
    {
        public static string Repo_Top_Dir
        {
            get { return A.GeneralUtils.Repo_Top_Dir; }
        }

        public static bool Is_Running_From_Repo
        {
            get { return A.GeneralUtils.Is_Running_From_Repo; }
        }
    }

    public static class LabUtils
    {
        public static bool Is_Running_From_Repo
        {
            get { return LabPaths.Is_Running_From_Repo; }
        }
    }

    public static class LibraryInfo
    {
        public static string LibraryName
        {
            get { return Assembly.GetExecutingAssembly().GetName().Name; }
        }
    }

    public static class CollectionUtils
    {
        public static string Join(IEnumerable<string> items, string separator)
        {
            return string.Join(separator, items);
        }
    }

    public static class LabVersionExtensions
    {
        /// <summary>
        /// The version with all four parts, an unset build or revision as 0.
        /// </summary>
        public static string Justify(this Version version)
        {
            return new Version(version.Major, version.Minor, Math.Max(version.Build, 0), Math.Max(version.Revision, 0)).ToString();
        }

        public static string YYMMDD(this DateTime date)
        {
            return date.ToString("yyMMdd");
        }
    }
}
