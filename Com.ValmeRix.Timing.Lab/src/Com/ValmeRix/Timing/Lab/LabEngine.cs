namespace Com.ValmeRix.Timing.Lab
{
    using System;
    using System.Net;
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
    public class LabEngine : SiAppEngine, AppEngine
    {
        public LabEngine(string name, string settings_dir, System.Windows.Media.ImageSource icon = null) : base(name, settings_dir, icon)
        {
        }

        public Version Version_Info
        {
            get { return Globals.MajorMinorAPIVersion; }
        }

        public string Get_Environment_Info()
        {
            return AppEngineInfo.Environment_Info(this);
        }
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
    /// Readies the device library for the EVB API generator: the part families are registered.
    /// </summary>
    public static class LabAPIServices
    {
        public static void Initialize()
        {
            Globals.RegisterPartFamilies();
        }
    }
}
