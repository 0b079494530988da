namespace Com.ValmeRix.Timing.Lab
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    /// <summary>
    /// Where the release-notes YAML is kept on this machine.
    /// </summary>
    public static class YAMLLoader
    {
        public static string LocalReleaseNotesYAML;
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
