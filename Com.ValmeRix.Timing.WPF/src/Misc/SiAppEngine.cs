/*
 * Supplies the application engine for a WPF desktop program: it works out the app name and
 * settings folder, starts a rotating file log, runs a bootstrap queue, enforces a single running
 * instance, and coordinates showing, hiding, restarting and exiting the main window. Exit is
 * guarded by the shared Exiting counter, so a second exit request that arrives while one is in
 * progress returns at once. The generic engine layers preferences and command-line options on top.
 * Its Run method fixes the start-up order (exception handling, theme, bootstrap, instance check,
 * logging, preferences, program). It then ends the app once every registered window has closed.
 * UIConfig holds shared static UI defaults.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Logging;
using System.Windows;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    public class SiAppEngine: CoreAppEngine
    {
        /// <summary>
        /// Names of files that Delete_Settings_Files removes; relative names are resolved against
        /// Settings_Dir.
        /// </summary>
        public List<String> Settings_Files = new List<String>();

        public ImageSource Icon = null;
        /// <summary>
        /// Counter used as a re-entrancy guard by Exit_Forced and Exit_Query_User; greater than
        /// zero while an exit is in progress.
        /// </summary>
        protected int Exiting;

        private XRunQueue Bootstrap_Queue;
        private SingleProcessApplication Already_Running_Checker;
        /// <summary>
        /// Derives the name from the executable file name, e.g. "Timer.exe" becomes "Timer".
        /// Setting ShutdownMode to OnExplicitShutdown means closing windows does not end the WPF
        /// app; it only ends through Application.Shutdown, and the Exit event then runs
        /// Before_Exit.
        /// </summary>
        public SiAppEngine()
        {
            String this_Name = App_Name = AppName = IO_Utilities.EXE_Filename.Replace(".exe", "");
            // Without a running WPF Application there is nothing to hook, so the constructor stops
            // before touching Application.Current.
            if (Application.Current == null)
            {
                Settings_Dir = Environment.NewLine;
                return;
            }

            Application.Current.ShutdownMode = ShutdownMode.OnExplicitShutdown;
            Application.Current.Exit += _Main_Form_Closed;

            // Developer mode keeps settings beside the executable; otherwise they go under the
            // user's local application data, in a fixed folder followed by the app name.
            if (Developer_Mode)
                Settings_Dir = Path.Combine(IO_Utilities.EXE_Directory, Developer_Settings_Folder);
            else
                Settings_Dir = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData),
                    "ValmeRix", this_Name);

            if (!Directory.Exists(Settings_Dir))
                try { Directory.CreateDirectory(Settings_Dir); }
                catch (Exception ex) { Fatal_Error("Error creating settings dir: " + Settings_Dir + ": " + ProcessUtilities.Exception_Messages(ex) + Environment.NewLine); }
        }

        /// <summary>
        /// Allow construction inside a static method
        /// </summary>
        public SiAppEngine(String name, String settings_dir, ImageSource icon = null)
        {
            AppName = App_Name = name;
            Settings_Dir = settings_dir;
            Icon = icon;
        }

        public bool Handling_Uncaught_Exceptions { get => UnhandledError.Is_Registered; }
        public Window Main_Window
        {
            get => Application.Current.MainWindow;
            set => Application.Current.MainWindow = value;
        }
        public System.Windows.Threading.Dispatcher Dispatcher { get => Application.Current.Dispatcher; }

        public System.Threading.Thread Thread { get => Dispatcher.Thread;  }

        protected virtual String Developer_Settings_Folder => "Settings";

        /// <summary>
        /// If another instance holds the lock, the checker shows its switch help and exits;
        /// otherwise the checker stays referenced in a field.
        /// </summary>
        public virtual void Stop_If_Already_Running()
        {
            Already_Running_Checker = new SingleProcessApplication();
            Already_Running_Checker.App_Name = App_Name;
            if (Already_Running_Checker.App_Is_Already_Running(SingleProcessApplication.LockMode.ReturnImmediately) ==
                SingleProcessApplication.LockResult.Failure)
                Already_Running_Checker.Show_Switch_Help_And_Exit();


        }

        public virtual void Bootstrap()
        {
            SimpleFileLog.Log_Debug("App_Name={0}, Version={1}", App_Name, App_Version);
            Bootstrap_Queue = new XRunQueue("Bootstrap " + AppName);
            // Execute returns true when the queue did work, which is logged as done, and false
            // when nothing was required.
            if (Bootstrap_Queue.Execute(AMSI: false))
            {
                SimpleFileLog.Log_Debug("@@@ Bootstrap: Done");
            }
            else
            {
                SimpleFileLog.Log_Debug("@@@ Bootstrap: Not required");
            }
        }

        #region Settings Dir
        private String Settings_Dir_;

        public virtual String Settings_Dir {
            get => Settings_Dir_;
            protected set => Settings_Dir_ = value;
        }

        public virtual String Settings_File(String filename)
        {
            return Path.Combine(Settings_Dir, filename);
        }



        #endregion Settings Dir

        /// <summary>
        /// Tries AppLog.txt, then AppLog-2.txt through AppLog-9.txt, and stops at the first file
        /// Begin opens without throwing; e.g. if AppLog.txt is held by another process, i=2 gives
        /// AppLog-2.txt. Only a failure on the ninth try is logged.
        /// </summary>
        public virtual void Start_Logging()
        {
            for (Int32 i = 1; i <= 9; i++)
                try
                {
                    String f = i == 1 ? "AppLog.txt" : "AppLog-" + i.ToString() + ".txt";
                    // Overwrite the log if it can be deleted and recreated...
                    SimpleFileLog.Begin(Settings_File(f), append: false, print_header: false);
                    break;
                }
                catch (Exception ex)
                {
                    if (i == 9)
                        SimpleFileLog.Log_Error(ex, "Error initializing Log");
                    continue;
                }
        }



        public virtual void Fatal_Error(String error_msg)
        {
            UnhandledError.Show_Dialog(error_msg, true);
        }

        public virtual void Fatal_Error(Exception ex)
        {
            UnhandledError.Show_Dialog(ex, true);

        }

        /// <summary>
        /// With force_exit the launch runs inside Exit_Forced, after the main window closes and
        /// before Application.Shutdown; without it the new process starts while this one keeps
        /// running.
        /// </summary>
        public virtual void Restart(Boolean force_exit, params String[] arguments)
        {
            Action action = () => ProcessUtilities.Launch_Independent_Process(Program_Path, arguments);
            if (force_exit)
                Exit_Forced(action);
            else
                action();
        }

        public virtual void Restart(Boolean force_exit, String arguments)
        {
            Action action = () => ProcessUtilities.Launch_Independent_Process(Program_Path, arguments);
            if (force_exit)
                Exit_Forced(action);
            else
                action();
        }

        public void Restart(Boolean force_exit)
        {
            Restart(force_exit, "");
        }

        /// <summary>
        /// Defaults to a forced exit with no arguments.
        /// </summary>
        public void Restart()
        {
            Restart(true);
        }

        public void Exit_Forced()
        {
            Exit_Forced(null);
        }

        public virtual void Exit_Forced(Action run_before_exit_delegate)
        {
            // A nested or repeated exit request returns immediately; the finally block restores
            // the counter even if closing throws.
            if (Exiting > 0) return;
            Exiting++;


            try
            {
                Exit_Forced_(run_before_exit_delegate);
            }
            finally { Exiting--; }
        }

        /// <summary>
        /// Ends the log first, then closes the main window, runs the optional delegate, and finally
        /// calls Application.Shutdown, which raises the Exit event. Window-close and shutdown
        /// failures are caught, so the delegate still runs and shutdown is still attempted.
        /// </summary>
        private void Exit_Forced_(Action run_before_exit_delegate)
        {
            SimpleFileLog.Log_Debug("+Exit_Forced_");
            SimpleFileLog.End();
            try
            {
                if (Main_Window != null)
                    Main_Window.Close();
                SimpleFileLog.Log_Debug("-Exit_Forced_(1)");
            }
            catch (Exception ex)
            {
                SimpleFileLog.Log_Error("Failed closing main window: {0}", ex); 
            }
            if (run_before_exit_delegate != null)
                run_before_exit_delegate();

            try
            {
                Application.Current.Shutdown();
            }
            catch { }

        }

        private void _Main_Form_Closed(object sender, ExitEventArgs e)
        {
            Before_Exit();
        }

        /// <summary>
        /// Exit app asking for user confirmation
        /// </summary>
        public virtual void Exit_Query_User()
        {
            // Exiting is raised before the dialog, so Exit_Forced would return at once here; that
            // is why a Yes answer calls the private Exit_Forced_ directly.
            if (Exiting > 0) return;
            try
            {
                Exiting++;
                Before_Query_Exit();
                var response = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.YesNo, DialogPictureID.Alert, "Are you sure you want to exit " + App_Name + "?", "Exit");
                if (response == MessageWindow.ResultID.Yes)
                    Exit_Forced_(null);
            }
            finally { Exiting--; }
            SimpleFileLog.Log_Debug("-Exit_Query_User");

        }

        /// <summary>
        /// Hides a visible main window; otherwise shows it and gives it focus.
        /// </summary>
        public virtual void Form_Toggle_Popup()
        {
            if (Main_Window.IsVisible)
                Form_Popdown();
            else
            {
                Form_Popup();
                Main_Window.Focus();
            }
        }

        public virtual void Form_Popup()
        {
            Main_Window.Show();

        }

        public virtual void Form_Popdown()
        {
            Main_Window.Hide();
        }

        public virtual void Form_Bring_To_Front()
        {
            Main_Window.BringIntoView();
        }

        /// <summary>
        /// For example "Settings" becomes "Settings - " followed by App_Name.
        /// </summary>
        public virtual String Form_Title(String sub_title)
        {
            return sub_title + " - " + App_Name;
        }

        #region Misc aux items

        public virtual String Aux_Item_Path(String relative_path)
        {
            return Path.Combine(Aux_Item_Dir, relative_path);
        }

        public void Launch_Aux_File(String relative_path, String short_description)
        {
            var path = Aux_Item_Path(relative_path);

            try { ProcessUtilities.Start_Process(path); }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Error launching " + short_description + " at:\n"
                    + path + ".", ex, "", short_description + " Error");
            }
        }

        public virtual String Aux_Item_URL(String relative_path)
        {
            return "file:///" + Aux_Item_Path(relative_path);
        }
        public virtual void Launch_Support()
        {
            UIUtils.Launch_URL(Support_URL, FILE_PROTOCOL_HEADER);
        }

        public virtual void Launch_Vendor_Home()
        {
            var r = UIUtils.Launch_URL(Program_Vendor_URL, FILE_PROTOCOL_HEADER);
        }

        public virtual void Launch_License()
        {
            throw new Exception("Not implemented yet");
        }

        #endregion Misc aux items

        /// <summary>
        /// Missing files are skipped; the first delete failure is wrapped in ApplicationException,
        /// so later files in the list are not attempted.
        /// </summary>
        public virtual void Delete_Settings_Files()
        {
            foreach (var f in Settings_Files)
            {
                String path = f;
                if (!Path.IsPathRooted(path))
                    path = Path.Combine(Settings_Dir, path);
                if (File.Exists(path))
                {
                    try
                    { File.Delete(path); }
                    catch (Exception ex)
                    { throw new ApplicationException("Error deleting settings file " + path, ex); }
                }
            }

        }

        public virtual AppMessenger<T> Create_App_Messenger<T>() where T : EventArgs
        {
            // Builds the path by concatenating a backslash and "AppComm.sa" onto Settings_Dir.
            return new AppMessenger<T>(Settings_Dir + @"\AppComm.sa");
        }

        /// <summary>
        /// Builds an HTML message using &lt;br/&gt; line breaks, with the program name and the
        /// XVersion and XBuild_dt values, and shows it in an OK dialog.
        /// </summary>
        public void Show_About_Dialog()
        {
            // Show the default dialog
            String msg = "Program: " + AppName + "<br/>"
            + "Scripting Server version: " + XVersion + "<br/>"
                + "Scripting Server atTimestamp: " + XBuild_dt + "<br/>"+ "<br/>"
                + "<br/>"
                + "Copyright ©2014-2018 Contoso Devices. Patent Pending." + "<br/>"
                + "Contoso Devices is a registered trademark of Contoso Devices, Inc."
                ;
            MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Info, msg, "", "About " + App_Name);
        }

        protected virtual void Handle_Exceptions()
        {
            UnhandledError.Register(true);
        }

        protected virtual void Before_Query_Exit()
        {
        }

        protected virtual void Before_Exit()
        {

        }

        protected virtual void Unhandled_Error_BeforeDisplay()
        {

        }

    }


    /// <summary>
    /// Adds XML-backed preferences of type TPrefs and parsed command-line options of type TOpt. It
    /// tracks open windows so that closing the last one forces the app to exit.
    /// </summary>
    public abstract class SiAppEngineWithPrefsAndOpts<TPrefs, TOpt> : A.WindowedAppEngine where TPrefs : WindowAppPrefs, new() where TOpt : CommandLineProgramOptions, new()
    {
        private TPrefs Prefs_;
        /// <summary>
        /// Adapter that lets the abstract Run2 serve as the Execute body of a
        /// WindowsProgram&lt;TOpt&gt;.
        /// </summary>
        protected class ApplicationProgram : WindowsProgram<TOpt>
        {
            private Action Run_Callback;
            public ApplicationProgram(Action run_callback)
            {
                Run_Callback = run_callback;
            }

            public override void Execute()
            {
                Run_Callback();
            }
        }

        public SiAppEngineWithPrefsAndOpts()
        {
            Windows = new List<Window>();
            Settings_Files.Add("Preferences.xml");
            // The database path comes from the virtual Prefs_DB_Filename, so an override in a
            // further subclass takes effect here.
            Prefs_DB = new SimpleObjectXMLDatabase<TPrefs>(Settings_File(Prefs_DB_Filename), true);
        }

        public virtual String Prefs_DB_Filename => "Preferences.xml";

        protected abstract void Run2();
        public TPrefs Prefs
        {
            get => Prefs_;
            private set => Prefs_ = value;
        }
        /// <summary>
        /// Program is null until Run creates it, so reading Opts or Opt_Parser before Run throws a
        /// NullReferenceException.
        /// </summary>
        public TOpt Opts { get => Program.App_Opts; }
        public CommandLineOptionParser Opt_Parser { get => Program.Opt_Parser; }
        public Boolean Only_Allow_Single_Instance = true;
        public List<Window> Windows { get; private set; }
        SimpleObjectXMLDatabase<TPrefs> Prefs_DB;

        protected ApplicationProgram Program { get; private set; }

        /// <summary>
        /// Exception handling is registered first so errors during theme setup and bootstrap reach
        /// its dialog, and logging starts before Init_Prefs so preference read errors are written
        /// to the log.
        /// </summary>
        public void Run()
        {

            Handle_Exceptions();
            Set_Theme();
            Bootstrap();

            if (Developer_Mode)
            {
                // Developer mode forces timing, diagnostic and status log content to always
                // display.
                SimpleFileLog.Min_Display_Levels[LogContentFlag.TimingAndDiagnosticsOnly] = LogLevel.Always;
                SimpleFileLog.Min_Display_Levels[LogContentFlag.StatusOnly] = LogLevel.Always;
            }
            if (Only_Allow_Single_Instance)
                Stop_If_Already_Running();

            Start_Logging();
            Init_Prefs();

            Program = new ApplicationProgram(Run2);
            // Per its name, this flag keeps the app open when Run2 throws.
            Program.Catch_Exceptions_From_Run_And_Leave_App_Open = true;
            Program.Program_Name = AppName;
            Program.Usage_Name = IO_Utilities.EXE_Filename + "<suffix>";
            Program.Run(IO_Utilities.Command_Line_Args);
            // If no window was registered, or all registered windows have already closed, the app
            // is forced to exit here.
            _Check_If_All_Windows_Are_Closed();
        }

        public void Register_Window(Window window)
        {
            // A null window throws; a window that is already registered is ignored, so its Closed
            // handler is attached only once.
            if (window == null)
                throw new ArgumentNullException("The window parameter cannot be null");
            if (Windows.Contains(window))
                return;
            Windows.Add(window);
            window.Closed += _Child_Window_Closed_;
        }

        public virtual void Save_Prefs()
        {
            // Stamps the current App_Version into the preferences before writing them.
            Prefs.App_Version = App_Version;
            Prefs_DB.Write(Prefs);
        }

        /// <summary>
        /// Detaches the handler and removes the window; when the list becomes empty, Exit_Forced
        /// ends the app.
        /// </summary>
        private void _Child_Window_Closed_(object sender, EventArgs e)
        {
            Window w = (Window)sender;
            w.Closed -= _Child_Window_Closed_;
            Boolean found = Windows.Remove(w);
            if (Windows.Count == 0)
                Exit_Forced(null);
        }

        protected override void Before_Exit()
        {
            // Save errors are logged and swallowed so the exit continues.
            try
            {
                Save_Prefs();
            }
            catch (Exception ex)
            {
                SimpleFileLog.Log_Error("############ Error saving preferences: {0}", ex);
            }
        }
        protected virtual void Set_Theme()
        {
            DevExUtil.Set_Theme();
        }

        protected virtual void Init_Prefs()
        {
            Init_Prefs(null);
        }

        /// <summary>
        /// An unreadable preferences file is logged and replaced by a default TPrefs;
        /// Post_Deserialize runs in both cases, and the popup preferences are then published
        /// globally.
        /// </summary>
        protected virtual void Init_Prefs(SiWindow main_window)
        {
            Stopwatch timer = new Stopwatch(true);
            try
            {
                Prefs = Prefs_DB.Read();
            }
            catch (Exception ex)
            {
                SimpleFileLog.Log_Error(ex, "Error reading Prefs");
                Prefs = new TPrefs();
            }
            Prefs.Post_Deserialize();
            SimpleFileLog.Log_Debug("Preferenes read in {0}", timer.Elapsed);
            PopupManagerPrefs.Global = Prefs.Popup;

        }


        void _Check_If_All_Windows_Are_Closed()
        {


            if (Windows.Count == 0)
                Exit_Forced(null);

        }

    }


    /// <summary>
    /// Shared, mutable static UI defaults; the hover and pressed fills use the same color, and the
    /// null-text and hex format fields start at their type defaults.
    /// </summary>
    public static class UIConfig
    {
        public static Double Text_Font_Size = 13;
        public static Brush Fill_Solid_Normal = new SolidColorBrush(Color.FromRgb(0x74, 0xA5, 0xDE));
        public static Brush Fill_Solid_Hover = new SolidColorBrush(Color.FromRgb(0x5d, 0x7f, 0xb1));
        public static Brush Fill_Solid_Pressed = new SolidColorBrush(Color.FromRgb(0x5d, 0x7f, 0xb1));
        public static Brush Fill_Solid_Disabled = Brushes.LightGray;
        public static Brush Fill_Text_Disabled = new SolidColorBrush(Color.FromRgb(0x6D, 0x6D, 0x6D));//109 109 109
        public static Int32 Default_Tooltip_Wrap_Length = 55;
        public static String Default_Null_Text;
        public static HexFormat Default_Hex_Display_Format;
        public static HexFormat Default_Hex_Edit_Format;

    }
}
