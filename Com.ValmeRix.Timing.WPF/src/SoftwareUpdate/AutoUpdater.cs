using System;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate
{
    /// <summary>
    /// This value is chosen before an installer runs: Cancel stops it, and the other two decide
    /// whether the application shuts down.
    /// </summary>
    public enum BeforeRunInstallerAction
    {
        Cancel,
        Shutdown,
        NoShutdown
    }

    /// <summary>
    /// 
    /// </summary>
    public enum UpdateCheckMode
    {
        Foreground,
        Background
    }

    /// <summary>
    /// 
    /// </summary>
    public enum UpdateCheckResultCode
    {
        /// <summary>
        /// This version of the shell is newer that what the periodic update site has
        /// </summary>
        HaveNewer,
        /// <summary>
        /// The version of the shell you are running is not newer than what is on the periodic update site
        /// </summary>
        HaveLatest,
        /// <summary>
        /// A version is available on the website that is newer that what you're running
        /// </summary>
        NewVersionAvailable,
        /// <summary>
        /// UserSkipping and RemindLater record the user's choice when an update is offered, not the
        /// outcome of the check.
        /// </summary>
        UserSkipping,
        RemindLater,
        /// <summary>
        /// Some kind of error while checking for version
        /// </summary>
        Error,
        // A member the Lab's update check names (a value of its own).
        BadYaml
    }

    /// <summary>
    /// Serializable lets the release type be stored as part of serialised settings.
    /// </summary>
    [Serializable]
    public enum ProgramReleaseType
    {
        Production,
        Beta,
        Alpha,
        // The Lab API's release kinds that its release notes name.
        ManagedLibrary,
        UnmanagedLibrary
    }
}
