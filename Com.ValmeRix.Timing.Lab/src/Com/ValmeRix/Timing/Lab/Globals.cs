/*
 * Holds process-wide setup for the Lab layer. The static constructor picks the supported part
 * families, takes the build date from the assembly file, reads the release-note locations from
 * LabStrings and builds the LabEngine that is assigned to SiApp.Engine. InitializeDefault runs
 * three steps in order: it registers the part-family services, points Si538x_4x at its remote
 * config folder through SetCBProSource, and starts a background update check. The update path goes
 * GetCurrentRelease, then Load_Newest_LabAPI_Release_Notes, then
 * Aggregate_Library_Startup_Releases, which compares remote versions with the running assembly
 * versions and classifies the result.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using System.Windows.Media.Imaging;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.SwitchMatrix.Misc;
using Com.ValmeRix.Timing.Lab.Deployment;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Exc = Com.ValmeRix.Timing.Lab.LabAPIException;



namespace Com.ValmeRix.Timing.Lab
{
    /// <summary>
    /// Imported from CBPro.
    /// Our intention is to use this static class from all parts of the implementation.
    /// </summary>
    public static class Globals
    {
        /// <summary>
        /// Last write time of the executing assembly's file on disk. It supplies the YYMMDD part of
        /// APICompleteVersion.
        /// </summary>
        public static readonly DateTime LAB_API_Date;
        /// <summary>
        /// Holds only the families whose LabAPI_Supported flag is set. The list is taken once, at
        /// type initialization, so families added to TimingDeviceGlobals.Families later are not
        /// included.
        /// </summary>
        public static readonly PartFamily[] LibraryPartFamilies;
        /// <summary>
        /// Guards EnsureInitialized so that TimingUtils.Init runs once per process. There is no
        /// locking around it.
        /// </summary>
        static bool isConfigLoaded = false;

        public static string ManagedDllReleaseNotes_Dir;
        public static string ManagedDllReleaseNotes;
        public static string ReleaseNotesMirror;

        static Globals()
        {
            LibraryPartFamilies = TimingDeviceGlobals.Families.Values.Where(_ => _.LabAPI_Supported).ToArray();
            LAB_API_Date = File.GetLastWriteTime(Assembly.GetExecutingAssembly().Location);
            Com.ValmeRix.Timing.WPF.Styles.DummyClass.Func();

            // All three locations come from the LabStrings table. GetCurrentRelease reads
            // ManagedDllReleaseNotes as its URL. ManagedDllReleaseNotes_Dir is both the folder
            // that Custom_PyDesign_Directory scans and the prefix of installer URLs.
            ManagedDllReleaseNotes = LabStrings.Get(8398);
            ReleaseNotesMirror = LabStrings.Get(8544);
            ManagedDllReleaseNotes_Dir = LabStrings.Get(8571);

            // Load UI assets
            BitmapSource b = null;
            // If the icon resource is missing or unreadable, the error is swallowed and the engine
            // is built with a null bitmap instead of failing type initialization.
            try
            {
                b = UIUtils.Get_Bitmap_Source_From_Resource("LAB_API_UI.logo.ico");
            }
            catch (Exception)
            {
            }


            // Any exception here leaves the static constructor, so the runtime wraps it in a
            // TypeInitializationException and every later use of Globals fails.
            try
            {
                // SoftwareColorScheme evaluates APICompleteVersion, which reads LAB_API_Date, so
                // this line must stay after the date is assigned.
                SiApp.Engine = new LabEngine(SoftwareColorScheme, Environment.CurrentDirectory, b);

            }
            catch (Exception ex)
            {
                throw ex;
            }
        }

        public static Version MajorMinorAPIVersion
        {
            get { return Assembly.GetExecutingAssembly().GetName().Version; }
        }

        public static string APICompleteVersion
        {
            // Joins the justified assembly version, a dot, the assembly file's date in YYMMDD
            // form, and a suffix from LabStrings.
            get { return MajorMinorAPIVersion.Justify() + "." + LAB_API_Date.YYMMDD() + LabStrings.Get(7703); }
        }

        public static string SoftwareColorScheme
        {
            get { return "Releases in file://" + APICompleteVersion; }
        }

        public static string LibraryRootFolder
        {
            get { return ExeFolderToLibraryRoot(); }
        }

        public static string AppDataDirectory
        {
            // Built on the 32-bit Program Files folder and ends in a backslash. Callers append
            // segments that begin with another backslash.
            get { return Environment.GetFolderPath(Environment.SpecialFolder.ProgramFilesX86) + "\\BradeFen\\"; }
        }

        // str
        //  The path to the output directory which will house the managed deployment package to be packaged.
        public static string LibraryDir
        {
            get
            {
                // When running from the repository, the unsigned library folder is used instead of
                // the signed one.
                if (!LabUtils.Is_Running_From_Repo)
                    return LibraryRootFolder + "\\Library";
                else
                {
                    return LibraryRootFolder + "\\Library-unsigned";
                }
            }
        }

        public static void LoadCanonicalSetup()
        {
        }

        /// <summary>
        /// Registers seven part-family services. Both InitializeDefault and the MasterLabAPI static
        /// constructor call it.
        /// </summary>
        public static void RegisterPartFamilies()
        {
            Si538xPartFamilyService.Register();
            Si5332PartFamilyService.Register();
            Si535xPartFamilyService.Register();
            Si512xPartFamilyService.Register();
            Si55xxPartFamilyService.Register();
            Si533xPartFamilyService.Register();
            SwitchMatrixPartFamilyService.Register();
        }

        /// <summary>
        /// Logs the current version and checks the remote for a newer release in the background.
        /// </summary>
        public static void CheckForUpdates()
        {
            Version LabAPI_Version_Mine = GetMyCurrentLabAPIVersion();
            GetMyCurrentCBProAPIVersion();

            // The local version is read and logged on the caller's thread, before the remote
            // lookup starts.
            Logger.Info(LabStrings.Get(7848) + LabAPI_Version_Mine);

            // The remote lookup runs on a thread-pool task that nobody awaits, so CheckForUpdates
            // returns at once. An exception thrown by GetCurrentRelease stays inside the faulted
            // task.
            Task.Run(() =>
            {
                CurrentRelease release = GetCurrentRelease();

                // BadYaml has no case, so that result produces no log line.
                switch (release.Code)
                {
                    case UpdateCheckResultCode.NewVersionAvailable:
                        Logger.Warn(LabStrings.Get(13122), release.Release.Version, release.Release.Installer_Url);
                        break;
                    case UpdateCheckResultCode.HaveLatest:
                        Logger.Info(LabStrings.Get(13211));
                        break;
                    case UpdateCheckResultCode.HaveNewer:
                        Logger.Warn(LabStrings.Get(13264));
                        break;
                }
            });
        }

        public static void InitializeDefault()
        {
            // Families are registered before SetCBProSource writes per-family entries into
            // PyCBProEngine. The update check comes last.
            RegisterPartFamilies();
            SetCBProSource(PartFamilyID.Si538x_4x, CBProSourceMode.Remote, "");
            CheckForUpdates();
        }

        public static Version GetMyCurrentLabAPIVersion()
        {
            // Uses the same assembly version as MajorMinorAPIVersion, but passes it through
            // Justify and parses it again. This gives the form that
            // Aggregate_Library_Startup_Releases compares against.
            return new Version(Assembly.GetExecutingAssembly().GetName().Version.Justify());
        }

        /// <returns>
        /// The version of the installed Timing.Device library
        /// </returns>
        public static Version GetMyCurrentCBProAPIVersion()
        {
            // Reads the version from the file of the assembly that defines DeviceAPI, using
            // GetAssemblyName on its location.
            return
                new Version(
                    AssemblyName.GetAssemblyName(Assembly.GetAssembly(typeof(DeviceAPI)).Location).Version.Justify());
        }

        public static string ExeFolderToLibraryRoot()
        {
            // Climbs two levels up from the assembly file, then one more if that folder's
            // lowercased name contains "dev" or "release". Example: for
            // C:\root\Release\bin\Lab.dll the climb reaches C:\root\Release, which matches, so the
            // result is C:\root. The match is by substring, so a folder named "devices" also
            // triggers the extra step.
            var test =
                Directory.GetParent(Directory.GetParent(Assembly.GetExecutingAssembly().Location).FullName).FullName;
            var dir = Path.GetFileName(test).ToLower();
            if (dir.Contains("dev") || dir.Contains("release"))
                test = Directory.GetParent(test).FullName;
            return test;
        }

        /// <summary>
        /// Polls the remote for release notes and either returns the newest projected release, or current release based on
        /// a complicated rule. NOTE - that the LabAPI may call this function at any time; it's not only for use by the UI.
        /// </summary>
        /// <returns></returns>
        public static CurrentRelease GetCurrentRelease()
        {
            LabAPIRelease LabAPI;

            try
            {
                // Any failure to load or parse the notes is rethrown with the original exception
                // as the inner exception.
                LabAPI = Load_Newest_LabAPI_Release_Notes(Globals.ManagedDllReleaseNotes);
            }
            catch (Exception ex)
            {
                throw new Exception("Could not get release notes from remote.", ex);
            }

            // Find returns null when no entry has the type. A null r1 then throws in
            // Aggregate_Library_Startup_Releases on release.Version.
            ReleaseInfo r1 = LabAPI.Releases.Find(_ => _.Type == ProgramReleaseType.ManagedLibrary);
            CurrentRelease Official_Release = Aggregate_Library_Startup_Releases(r1, LabAPI);

            ReleaseInfo r2 = LabAPI.Releases.Find(_ => _.Type == ProgramReleaseType.UnmanagedLibrary);
            // When there is no unmanaged entry, Unmanaged_Release is null and the official release
            // is returned.
            CurrentRelease Unmanaged_Release = r2 == null ? null : Aggregate_Library_Startup_Releases(r2, LabAPI);


            if (Unmanaged_Release == null)
                return Official_Release;

            else
            {
                // When both releases exist, the higher version wins and a tie goes to the
                // unmanaged release. Example: r1 2.1 and r2 2.1 return Unmanaged_Release.
                if (r1.Version > r2.Version)
                    return Official_Release;
                else
                    return Unmanaged_Release;
            }
        }

        public static string Custom_PyDesign_Directory(Version version)
        {
            // Visits the subfolders in descending string order, and within each folder the files
            // newest first. The first full path containing "PyDesign\", the justified version and
            // the LabStrings suffix is returned. String order puts "9" before "10". The method
            // returns an empty string when nothing matches.
            using (var enumerator = Directory.GetDirectories(ManagedDllReleaseNotes_Dir).OrderByDescending(_ => _)
                .GetEnumerator())
            {
                while (enumerator.MoveNext())
                {
                    var dirinfo = new DirectoryInfo(enumerator.Current);

                    var sorted_files = dirinfo.GetFiles().OrderByDescending(_ => _.LastWriteTime).Select(_ => _.FullName);

                    foreach (var file in sorted_files)
                    {
                        if (file.Contains(@"PyDesign\" + version.Justify() + LabStrings.Get(8108)))
                            return file;
                    }
                }
            }

            return String.Empty;
        }

        #region === Updater
        static CurrentRelease Aggregate_Library_Startup_Releases(ReleaseInfo release, LabAPIRelease labAPI)
        {
            // An entry without a version yields null, and GetCurrentRelease can pass that null on.
            if (release.Version == null)
                return null;

            CurrentRelease Instance = new CurrentRelease();

            Version LabAPI_Version_Mine = GetMyCurrentLabAPIVersion();
            Version CBPro_Version_Mine = GetMyCurrentCBProAPIVersion();
            // Changes the passed ReleaseInfo in place. Example: version 3.2 with "setup.exe"
            // becomes "<dir>/3/setup.exe". Each GetCurrentRelease call loads fresh notes, so the
            // prefix is added once per loaded object.
            release.Installer_Url = ManagedDllReleaseNotes_Dir + "/" + release.Version.Major + "/" + release.Installer_Url;

            Instance.Release = release;
            Instance.CBPro_Version = labAPI.CBPro_Version;

            // An update is reported when either the remote LabAPI version or the remote CBPro
            // version is newer, even if the other is equal or older. Example: LabAPI 2.0 on both
            // sides with remote CBPro 1.5 against local 1.4 gives NewVersionAvailable.
            if (release.Version > LabAPI_Version_Mine || labAPI.CBPro_Version > CBPro_Version_Mine)
                Instance.Code = UpdateCheckResultCode.NewVersionAvailable;
            else if (LabAPI_Version_Mine > release.Version)
                Instance.Code = UpdateCheckResultCode.HaveNewer;
            else if (LabAPI_Version_Mine == release.Version)
                Instance.Code = UpdateCheckResultCode.HaveLatest;
            else
                Instance.Code = UpdateCheckResultCode.BadYaml;

            return Instance;
        }
        #endregion

        #region === Product specific initialization

        /// <summary>   
        /// This determines how the register writing utility works
        /// 2 modes: 
        /// 1. Source the BootCfg directory from a remote file store
        /// 2. Use your personal changes.
        /// </summary>
        /// <param name="family"></param>
        /// <param name="BootCfgSrc"></param>
        /// <param name="customRootDirectory"> If mode==Custom, then this parameter cannot be null</param>
        public static void SetCBProSource(PartFamilyID family, CBProSourceMode BootCfgSrc = CBProSourceMode.Remote,
            string customRootDirectory = "")
        {
            // Sets a process-wide quirk mode that every user of XNodeExtensions_Certified then
            // sees.
            XNodeExtensions_Certified.Quirks = XNodeExtensions_Certified.QuirkFlags.LabAPI;

            /// Update style paths
            CBProHyperLinkParser.LocalStylePath = AppDataDirectory + "\\Styles\\inversetocssH.xml";

            // In repository runs, the YAML path keeps whatever value it already had.
            if (!LabUtils.Is_Running_From_Repo)
            {
                YAMLLoader.LocalReleaseNotesYAML = AppDataDirectory + "\\Styles\\rel_notes.yaml";
            }

            /// Determine source
            string configRootAppData;
            bool IsRemote;
            switch (BootCfgSrc)
            {
                case CBProSourceMode.Remote:

                    // Only Si538x_4x has a remote location. Other families throw before any
                    // PyCBProEngine entry is written, but the quirk and style path set above stay
                    // changed.
                    if (family == PartFamilyID.Si538x_4x)
                        configRootAppData = AppDataDirectory + "\\venv\\BradeFen\\Si538x_DevGUI\\0.2.3";
                    else
                        throw new ArgumentException(string.Format("You can't set remote for family '{0}' since there is no remote being maintained.", family));
                    IsRemote = true;

                    break;

                case CBProSourceMode.Custom:
                    // Custom mode requires a non-empty directory, but whether the directory exists
                    // is not checked.
                    if (String.IsNullOrEmpty(customRootDirectory))
                    {
                        throw new ArgumentException("Can't use custom CBPRo source, directory can't be null.");
                    }

                    configRootAppData = customRootDirectory;
                    IsRemote = false;

                    break;
                default:
                    throw new ArgumentException("CBProSourceMode unrecognized");
            }

            // Entries are keyed by family, so a later call overwrites an earlier one. IsRemote
            // marks whether the folder is the remote copy.
            PyCBProEngine.Custom_Source_Dir[family] = configRootAppData;
            PyCBProEngine.Custom_Source_Is_CBPro_Copy[family] = IsRemote;
        }
        #endregion

        /// <summary>
        /// Called from the Logger and MasterLabAPI static constructors. Touching Globals here runs
        /// its static constructor first.
        /// </summary>
        internal static void EnsureInitialized()
        {
            if (!isConfigLoaded)
            {
                TimingUtils.Init();
                isConfigLoaded = true;
            }
        }

        static LabAPIRelease Load_Newest_LabAPI_Release_Notes(string url)
        {
            // Downloads the YAML at the given URL and deserializes it into a LabAPIRelease.
            return new YAMLLoader<LabAPIRelease>(false).Load_From_Url(url);
        }

    }
}
