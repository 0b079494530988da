/*
 * Periodically downloads a YAML file describing program releases, compares this program's first
 * production release with the running version, and raises UpdateAvailable on the UI thread when a
 * newer release should be offered. Start and Stop reference-count a one-shot System.Timers.Timer.
 * Its Elapsed handler runs a check and then re-arms the timer with the error or success delay, or
 * hands off to On_New_Version, which stops the timer. Check_For_Update is the user-driven path: it
 * runs the same check on the thread pool while ignoring skip and remind-later preferences, then
 * shows a dialog for each outcome. It marks the resulting event as foreground through a shared
 * counter.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using Timer = System.Timers.Timer;

namespace Com.ValmeRix.Timing.WPF.SoftwareUpdate
{
    public class SoftwareUpdater
    {
        /// <summary>
        /// Backing delegate for UpdateAvailable; the accessors change it only through
        /// compare-and-swap.
        /// </summary>
        private EventHandler<UpdateAvailableEventArgs>               m_Update_Available;
        private Options                                              m_Opts;
        private SoftwareUpdaterUserPreferences                       m_Prefs;
        /// <summary>
        /// Number of outstanding Start calls; the timer is torn down when Stop brings it to zero.
        /// </summary>
        private int                                                  m_Running_Counter;
        /// <summary>
        /// Null whenever no check is scheduled; Start and Is_Running both test it.
        /// </summary>
        private Timer                                                m_Timer;
        /// <summary>
        /// Nonzero only while Check_For_Update is inside On_New_Version, which reads it to tell a
        /// user-initiated call from a background one.
        /// </summary>
        private int                                                  m_Call_OnUpdateAvailable_Counter;

        /// <summary>
        /// Rejects missing options, preferences, name, URL or version. A version of 0.0 counts as
        /// empty, which is also the value Check_For_Update writes into the preferences to clear
        /// them.
        /// </summary>
        public SoftwareUpdater(Options opts, SoftwareUpdaterUserPreferences prefs)
        {
            if (prefs == null)
            {
                throw new ArgumentNullException("prefs");
            }

            if (opts == null)
            {
                throw new ArgumentNullException("opts");
            }

            if (string.IsNullOrWhiteSpace(opts.Prog_Name))
            {
                throw new Exception("empty prog name");
            }

            if (string.IsNullOrWhiteSpace(opts.Data_File_Url))
            {
                throw new Exception("empty data file url");
            }

            if ((opts.Prog_Version == null) || (opts.Prog_Version == new Version(0, 0)))
            {
                throw new Exception("empty prog version");
            }

            Opts = opts;
            Prefs = prefs;
            Opts.Prog_Version = new Version(opts.Prog_Version.ToString(2));                 // remove build, revision
        }

        /// <summary>
        /// Add and remove retry until Interlocked.CompareExchange installs the new delegate over an
        /// unchanged snapshot, so concurrent subscriptions are not lost and no lock is taken.
        /// </summary>
        public event EventHandler<UpdateAvailableEventArgs> UpdateAvailable
        {
            add
            {
                EventHandler<UpdateAvailableEventArgs> snapshot;
                EventHandler<UpdateAvailableEventArgs> desired;
                do
                {
                    snapshot = m_Update_Available;
                    desired = (EventHandler<UpdateAvailableEventArgs>)Delegate.Combine(snapshot, value);
                }
                while (Interlocked.CompareExchange(ref m_Update_Available, desired, snapshot) != snapshot);
            }
            remove
            {
                EventHandler<UpdateAvailableEventArgs> snapshot;
                EventHandler<UpdateAvailableEventArgs> desired;
                do
                {
                    snapshot = m_Update_Available;
                    desired = (EventHandler<UpdateAvailableEventArgs>)Delegate.Remove(snapshot, value);
                }
                while (Interlocked.CompareExchange(ref m_Update_Available, desired, snapshot) != snapshot);
            }
        }

        public Options Opts
        {
            get
            {
                return m_Opts;
            }
            private set
            {
                m_Opts = value;
            }
        }

        public SoftwareUpdaterUserPreferences Prefs
        {
            get
            {
                return m_Prefs;
            }
            private set
            {
                m_Prefs = value;
            }
        }

        public bool Is_Running
        {
            get
            {
                // Both tests are needed because a forced Stop nulls the timer without resetting
                // the counter, so the counter can still be positive afterward.
                return ((m_Running_Counter > 0) && (m_Timer != null));
            }
        }

        public void Start()
        {
            if (m_Timer == null)
            {
                UpdaterLog.Write("starting");

                // A zero delay becomes 250 ms, since a System.Timers.Timer interval must be
                // positive.
                var interval = Opts.Delay_Before_First_Check.TotalMilliseconds;
                if (interval == 0)
                {
                    interval = 250;
                }

                // AutoReset will be set to false and the timer will auto-stop on elapsed; we may or may not want to repeat, depending on what was the result of the last check:
                m_Timer = new Timer(interval);
                m_Timer.AutoReset = false;
                m_Timer.Elapsed += M_Timer_Elapsed;
                m_Timer.Start();
            }

            // Every call counts, even when the timer already exists, so each Start needs a
            // matching Stop.
            ++m_Running_Counter;
        }

        public void Stop(bool force = false)
        {
            // Extra Stop calls clamp at zero instead of going negative, so one later Start is
            // enough to run again.
            --m_Running_Counter;
            if (m_Running_Counter < 0)
            {
                m_Running_Counter = 0;
            }

            // force tears down the timer whatever the count is, and leaves the count unchanged.
            if ((m_Running_Counter == 0) || force)
            {
                if (m_Timer != null)
                {
                    UpdaterLog.Write("stopping");

                    m_Timer.Stop();
                    m_Timer.Elapsed -= M_Timer_Elapsed;
                    m_Timer = null;
                }
            }
        }

        private void M_Timer_Elapsed(object sender, ElapsedEventArgs e)
        {
            // Elapsed runs on a thread-pool thread and can still arrive after Stop; Is_Running is
            // then false, so the handler exits without checking or re-arming.
            if (!Is_Running)
            {
                return;
            }

            // This is a background check, so skipped and postponed versions are respected.
            // AutoReset is false, so each branch below decides whether the timer fires again.
            var result = Do_Check_For_Update(false);
            if (result.Code == UpdateCheckResultCode.Error)
            {
                UpdaterLog.Write(result.Exception, "check error");
                m_Timer.Interval = Opts.Delay_Between_Checks_When_Error.TotalMilliseconds;
                m_Timer.Start();
                return;
            }

            // No restart here: On_New_Version force-stops the timer, so background checks end once
            // a new version has been reported.
            if (result.Code == UpdateCheckResultCode.NewVersionAvailable)
            {
                On_New_Version(result.Info);
                return;
            }

            UpdaterLog.Write("check result: {0}", result.Code);
            // HaveLatest, HaveNewer, UserSkipping and RemindLater all wait the success delay, six
            // hours by default.
            m_Timer.Interval = Opts.Delay_Between_Checks_When_Success.TotalMilliseconds;
            m_Timer.Start();
        }

        /// <summary>
        /// Every failure, including download, YAML parsing and a missing program entry, is caught
        /// and returned as an Error result, so callers get no exception from here.
        /// </summary>
        private UpdateCheckResult Do_Check_For_Update(bool also_check_for_skipped_and_remind_me_later)
        {
            var result = new UpdateCheckResult();
            try
            {
                var all = Get_All_Program_Info_From_Web();
                foreach (var pi in all.Programs)
                {
                    // Names compare case-insensitively. An entry without releases is passed over,
                    // and the loop goes on to the next entry.
                    if (pi.Name.ToLower() == Opts.Prog_Name.ToLower())                                                  // got our program
                    {
                        if (pi.Releases != null)
                        {
                            // List.Find returns the first production release in file order.
                            var pr = pi.Releases.Find(r => (r.Type == ProgramReleaseType.Production));                  // ignore alphas and betas
                            if (pr != null)
                            {
                                pr.Version = new Version(pr.Version.ToString(2));                                       // remove build and revision
                                pr.Release_Notes_Url = Fix_Url_If_Needed(pr.Release_Notes_Url);
                                pr.Installer_Url = Fix_Url_If_Needed(pr.Installer_Url);
                                result.Info = pr;

                                // Outcomes are tested in order. Example: local 2.3, remote 2.4,
                                // Version_To_Remind_Of_Later 2.4, with the remind request 10 hours
                                // old under the 24-hour default, gives RemindLater in a background
                                // check. Once 24 hours have passed, or from a manual check, the
                                // result is NewVersionAvailable.
                                if (pr.Version < Opts.Prog_Version)
                                {
                                    result.Code = UpdateCheckResultCode.HaveNewer;
                                }
                                else
                                if (pr.Version == Opts.Prog_Version)
                                {
                                    result.Code = UpdateCheckResultCode.HaveLatest;
                                }
                                else
                                if ((Prefs.Version_To_Skip == pr.Version) && !also_check_for_skipped_and_remind_me_later)
                                {
                                    // A skipped version stays silent in background checks until
                                    // the file offers a different one.
                                    result.Code = UpdateCheckResultCode.UserSkipping;
                                }
                                else
                                if (Prefs.Version_To_Remind_Of_Later == pr.Version)
                                {
                                    if ((DateTime.Now.Subtract(Prefs.When_User_Said_Remind_Me_Later) < Opts.Delay_Between_Notify_In_Remind_Me_Later_Mode) && !also_check_for_skipped_and_remind_me_later)
                                    {
                                        result.Code = UpdateCheckResultCode.RemindLater;
                                    }
                                    else
                                    {
                                        result.Code = UpdateCheckResultCode.NewVersionAvailable;
                                    }
                                }
                                else
                                {
                                    result.Code = UpdateCheckResultCode.NewVersionAvailable;
                                }
                                
                                UpdaterLog.Write("check result for {0}: remote {1} => {2}", pi.Name, pr.Version, result.Code);
                                return result;
                            }
                        }
                    }
                }

                // Reached when no entry matches the name or no matching entry has a production
                // release; the catch below turns this into an Error.
                throw new LocalException("file does not contain info about program \"{0}\"", Opts.Prog_Name);
            }
            catch (Exception e)
            {
                result.Code = UpdateCheckResultCode.Error;
                result.Exception = e;
                return result;
            }
        }

        // ----------

        private void On_New_Version(ProgramRelease pr)
        {
            Stop(true);                                      // we've got the info, and the UX software update window is now activated; therefore stop our timer, so we won't accidentally start another instance of the window!

            UpdaterLog.Write("On_New_Version(): {0}", pr.Version);

            // Only background notifications wait. While a modal window is open, the UI thread is
            // polled every three seconds, which blocks this thread-pool thread. A manual check,
            // with the counter above zero, skips the wait.
            if (Opts.Wait_For_Non_Modal_State && (m_Call_OnUpdateAvailable_Counter == 0))
            {
                while (true)
                {
                    var is_modal = false;
                    // The query must run on the UI thread; its answer comes back through the
                    // captured local.
                    UIUtils.Run_On_UI_Thread_Sync(() => { is_modal = UIUtils.Is_Showing_Modal_Window(); });
                    if (!is_modal)
                    {
                        break;
                    }

                    Thread.Sleep(3000);
                }
            }

            // The mode is read now: the queued call runs after Check_For_Update has reset the counter.
            var check_mode = (m_Call_OnUpdateAvailable_Counter > 0 ? UpdateCheckMode.Foreground : UpdateCheckMode.Background);
            // Posting asynchronously lets On_New_Version return without waiting for the handlers,
            // which may show the update window.
            UIUtils.Run_On_UI_Thread_Async(() =>                                                                                // must be called on main thread for host apps using WPF!
            {
                var args = new UpdateAvailableEventArgs()
                {
                    Info = pr,
                    Check_Mode = check_mode
                };
                OnUpdateAvailable(args);
            });
        }

        /// <summary>
        /// Download and parsing failures are wrapped with distinct messages, so an Error result's
        /// exception tells which step failed and keeps the cause as its inner exception.
        /// </summary>
        private AllProgramInfo Get_All_Program_Info_From_Web()
        {
            string data;
            try
            {
                var wc1 = Free.WPF.WebClientWrapper.Get();
                data = wc1.DownloadString(new Uri(Opts.Data_File_Url));
            }
            catch (Exception e)
            {
                throw new LocalException(e, "download error");
            }

            try
            {
                var parser1 = new YamlParser<AllProgramInfo>(dispose_input_on_eof: false);
                return parser1.Parse(data);
            }
            catch (Exception e)
            {
                throw new LocalException(e, "yaml parsing error");
            }
        }

        protected virtual void OnUpdateAvailable(UpdateAvailableEventArgs e)
        {
            // Copying the field first means a handler removed on another thread between the null
            // test and the call cannot cause a null invocation.
            EventHandler<UpdateAvailableEventArgs> handler = m_Update_Available;
            if (handler != null)
            {
                handler(this, e);
            }
        }

        /// <summary>
        /// Resolves relative URLs from the data file against the data file's own folder. For
        /// example, a data URL ending in /dir/programs.yaml gives a base ending in /dir/, so
        /// "setup.exe" resolves inside /dir/. Null or empty input yields an empty string.
        /// </summary>
        private string Fix_Url_If_Needed(string url)
        {
            if (string.IsNullOrEmpty(url))
            {
                return "";
            }

            if (Regex.IsMatch(url, @"^https?://"))             // is absolute url?
            {
                return url;
            }

            // The pattern strips the trailing run of word characters and dots, i.e. the file name,
            // and keeps the trailing slash so that Uri treats the base as a folder.
            const string pattern = @"([\w\d\.]+)$";                         // last path segment to replace
            var base1 = new Uri(Regex.Replace(Opts.Data_File_Url, pattern, ""));
            var rel1 = new Uri(base1, url);
            return rel1.AbsoluteUri;
        }

        // ----------

        public enum UpdateType
        {
            File_Download,          
            URL_Redirect
        }

        /// <summary>
        /// Timing and identity settings read by the timer loop and the check; the updater's
        /// constructor shortens Prog_Version.
        /// </summary>
        public class Options
        {
            public UpdateType Update_Type;
            /// <summary>
            /// Start raises a zero value to 250 ms.
            /// </summary>
            public TimeSpan Delay_Before_First_Check;
            public TimeSpan Delay_Between_Checks_When_Error;
            public TimeSpan Delay_Between_Checks_When_Success;
            public TimeSpan Delay_Between_Notify_In_Remind_Me_Later_Mode;
            public string Data_File_Url;
            public string Prog_Name;
            public Version Prog_Version;
            /// <summary>
            /// When true, background notifications wait until no modal window is shown.
            /// </summary>
            public bool Wait_For_Non_Modal_State = true;

            public Options()
            {
                Delay_Before_First_Check = TimeSpan.FromSeconds(5);
                Delay_Between_Checks_When_Error = TimeSpan.FromHours(3);
                Delay_Between_Checks_When_Success = TimeSpan.FromHours(6);
                Delay_Between_Notify_In_Remind_Me_Later_Mode = TimeSpan.FromHours(24);
            }
        }

        public class UpdateAvailableEventArgs : EventArgs
        {
            /// <summary>
            /// The production release being offered, with its version and URLs already normalized
            /// by the check.
            /// </summary>
            public ProgramRelease Info;
            /// <summary>
            /// Foreground when raised from Check_For_Update, otherwise Background.
            /// </summary>
            public UpdateCheckMode Check_Mode;
        }

        // ----------

        // API for UX apps:

        public async Task<UpdateCheckResult> Check_For_Update_Only_Async()
        {
            // The check downloads synchronously, so it runs on the thread pool to keep the UI
            // responsive while this awaits.
            return await Task.Run(() => Do_Check_For_Update_Only());
        }

        public async Task Check_For_Update()
        {
            // Appended to the up-to-date dialogs below their text.
            var footer = "<p>" + SiApp.Engine.Long_Version + "</p>";

            UIUtils.Cursor_Busy();

            // Do_Check_For_Update catches its own exceptions, so failures arrive in the result and
            // the cursor is always restored.
            var result = await Check_For_Update_Only_Async();

            UIUtils.Cursor_Normal();

            switch(result.Code)
            {
                case UpdateCheckResultCode.Error:
                    MessageWindow.Do_Show_Error_Dialog("check error:\r\n\r\n" + Core.Misc.Utils.Get_Inner_Exceptions_Messages(result.Exception), "Software Update Error", "");
                    break;
                case UpdateCheckResultCode.HaveLatest:
                    MessageWindow.Do_Show_Html_Dialog("<p>The program is up to date.</p>" + "<p>You are using the latest version available: " + SiApp.Engine.Long_Version + "</p>" + footer, "Software Update", "");
                    break;

                // HaveNewer means the running version is ahead of the newest production release in
                // the file.
                case UpdateCheckResultCode.HaveNewer:
                    MessageWindow.Do_Show_Html_Dialog(
                        "<p>The program is up to date.</p>" +
                        "<p>This version: " + SiApp.Engine.Long_Version +
                        " (" + Opts.Prog_Version +
                        ")</p>" +
                        "<p>Current downloadable version: <b>" + result.Info.Version +
                        "</b></p>" + footer,
                        "Software Update",
                        "");
                    break;

                case UpdateCheckResultCode.NewVersionAvailable:
                    Prefs.Version_To_Skip = new Version(0, 0);                                                                       // so we will not consider the recently ignored version as "skipped"
                    Prefs.Version_To_Remind_Of_Later = new Version(0, 0);
                    try
                    {
                        // Raising the counter makes On_New_Version skip the modal wait and tag the
                        // event Foreground; the finally restores it even if On_New_Version throws.
                        // On_New_Version also force-stops the background timer.
                        ++m_Call_OnUpdateAvailable_Counter;
                        On_New_Version(result.Info);
                    }
                    finally
                    {
                        --m_Call_OnUpdateAvailable_Counter;
                    }
                    break;

                default:
                    // With skip and remind-later ignored, this check never yields UserSkipping or
                    // RemindLater, so this throws only for a code the switch does not handle.
                    throw new LocalException("unexpected check result code {0}", result.Code);
            }
        }

        private UpdateCheckResult Do_Check_For_Update_Only()
        {
            var result = Do_Check_For_Update(also_check_for_skipped_and_remind_me_later: true);                             // also_check_for_skipped_and_remind_me_later: so we will not consider skipped versions for now
            return result;
        }
    }
}
