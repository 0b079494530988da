/*
 * Starts and coordinates the desktop clock-design program. A static facade holds one engine, the
 * splash window and app-wide helpers, and the engine decides what to show from parsed options. Run
 * stores the splash window, then creates and runs the engine, whose Run2 override passes its
 * parsed options to Launch. Later launcher events parse new arguments and call Launch again on the
 * UI thread. Launch opens one standalone tool, the engineering or IEEE 1588 GUI, or a part wizard
 * that can preload a project file, and after the EVB GUI or the wizard it starts the software
 * updater once. Modeless tool windows are tracked so that a repeated request re-shows the open
 * window, and preferences are saved when tracked windows, the preferences dialog or the update
 * window close.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Shell;
using System.Linq;
using System.Timers;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.SoftwareUpdate;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Common1.WPF.WizardFramework;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI;
using Com.ValmeRix.Timing.ClockBuilderApp.Windows;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Common
{
    public static class MyApp
    {
        /// <summary>
        /// Clearing the reference after closing makes later calls do nothing, so each branch of
        /// Launch can call this without checking whether another branch already closed the splash.
        /// </summary>
        static public void Close_Splash()
        {
            if (Splash_Window != null)
            {
                Splash_Window.Close();
                Splash_Window = null;
            }
        }

        private static MyAppEngine _engine;
        static public MyAppEngine Engine { get { return _engine; } private set { _engine = value; } }
        /// <summary>
        /// Prefs reads through Engine, so using it before Run or a launch event has created the
        /// engine throws a NullReferenceException.
        /// </summary>
        static public MainPrefs Prefs { get { return Engine.Prefs; } }

        static public bool Connected { get { return true; } }

        private static Window _splash_window;
        static public Window Splash_Window { get { return _splash_window; } private set { _splash_window = value; } }

        /// <summary>
        /// Both arguments may be null. A null launcher means later launch requests are never
        /// received, and Close_Splash tolerates a null splash window.
        /// </summary>
        static public void Run(ClockBuilderAppLauncher launcher, Window splash_window)
        {
            if (launcher != null)
            {
                _launcher = launcher;
                // Every later launch request from the launcher goes to _launcher_Launch, which
                // reuses the engine created below.
                launcher.Launch += _launcher_Launch;
            }
            
            Splash_Window = splash_window;

            Engine = new MyAppEngine();
            Engine.Run();
        }

        /// <summary>
        /// If no engine exists yet, it creates and runs one, and the event's arguments are not used
        /// on that path. Otherwise it parses the arguments into MyOpts and queues Launch on the UI
        /// thread without waiting, because Launch creates and shows windows.
        /// </summary>
        private static void _launcher_Launch(object sender, ClockBuilderAppLaunchEventArgs e)
        {
            if (Engine == null)
            {
                Engine = new MyAppEngine();
                Engine.Run();
                return;
            }

            EZDebug.Message("Args: {0}", TextUtils.To_Delimited_String(e.Arguments, ", "));

            JsonOptionParser<MyOpts> p = new JsonOptionParser<MyOpts>();
            MyOpts opts = p.Parse(e.Arguments);

            UIUtils.Run_On_UI_Thread_Async(() => Engine.Launch(opts));
        }

        /// <summary>
        /// Shows a modal OK dialog whose body is the html argument, and ignores the result.
        /// </summary>
        static public void To_Do(string html = "This feature has not been implemented yet")
        {
            var result = MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Build_Dev, html, "TO DO", "");
        }

        static public void To_Do_Multi_Family(string html = "This feature has not been implemented yet")
        {
            To_Do("This feature has not been implemented yet for the selected part.");
        }

        /// <summary>
        /// Only the Custom1 button, captioned Yes, goes on to open the web page. Cancel or closing
        /// the dialog returns, and a browser launch error is shown in a dialog instead of being
        /// thrown.
        /// </summary>
        static public void To_Do_OPN()
        {
            var mw = new MessageWindow()
            {
                Buttons = MessageWindow.MessageButtons.Custom1Cancel,
                Custom1_Caption = "Yes",
                Header = "OPN Programming",
                Markup = "This feature is comming soon.<par>Would you like to read more BradeFen resources for One-Time Purchase (OPN) parts?</par>",
                Markup_Mode = DynamicFlowDocument.ContentMode.HTML
            };
            var result = mw.Show_Dialog();
            if (result != MessageWindow.ResultID.Custom1) return;
            try
            {
                UIUtils.Launch_URL("https://www.valmerix.com/whats-new/end-of-life-products/box-build", GlobalStrings.Default_Website);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("Internet web browser error", ex);
            }
        }

        /// <summary>
        /// When api is null, it bootstraps one from the non-legacy selector, and a null result
        /// returns silently. Only IDUTEVBDeviceAPI is opened; any other API type, or EVBGUI.Show
        /// returning false, gives an error dialog naming the board. Exceptions are logged and
        /// shown, never rethrown.
        /// </summary>
        static public void Open_Engineering_GUI(IDeviceAPI api, bool show_splash)
        {
            try
            {
                if (api == null)
                {
                    api = TimingUIUtils.Bootstrap_API(DeviceAPI.Non_Legacy_API_Selector);
                    if (api == null) return;
                }

                bool ok = false;
                if (api is IDUTEVBDeviceAPI)
                {
                    ok = EVBGUI.Show((IDUTEVBDeviceAPI)api, show_splash);
                }
                if (!ok)
                {
                    MessageWindow.Do_Show_Error_Dialog("This application does not support the " + api.Board_Label_Long, "Error", "");
                }
            }
            catch (Exception e)
            {
                EZDebug.Fatal("4U43LR");
                EZDebug.Exception(e);
                MessageWindow.Do_Show_Ex_Messages_Dialog(e, "Error", "");
            }
        }

        /// <summary>
        /// A null api opens the legacy Windows Forms programmer form instead. Otherwise there is
        /// one burn window per api: Show_If_Registered re-shows a window already registered under
        /// this type and api, and if none exists a new one is created, owned by Last_Active_Window,
        /// and registered with both the tracker and the engine.
        /// </summary>
        static public void Open_Burn_Tool(FieldProgrammerDeviceAPI api)
        {
            if (api == null)
            {
                var frm = (System.Windows.Forms.Control)LegacyFieldProgrammer.Get_Main_Form();
                frm.Show();
                frm.BringToFront();
                return;
            }

            var burn_tool_window_type = typeof(FieldProgrammerNVMBurnWindow);

            if (!_modeless_windows.Show_If_Registered(burn_tool_window_type, api))
            {
                UIUtils.Cursor_Busy();        // Because of database load time and the show may not paint immediately.

                var w = new FieldProgrammerNVMBurnWindow(api, Prefs.FP_Burn_Tool);
                w.Owner = Last_Active_Window;
                w.Show();

                // Registration lets a later call for the same api reuse this window, and lets its
                // closing trigger the preference save in _modeless_windows_WindowStateChanged.
                _modeless_windows.Register(w, api);
                Engine.Register_Window(w);
            }
        }

        /// <summary>
        /// Any failure to start the utility is reported in a dialog as the executable not being
        /// found, whatever the exception was.
        /// </summary>
        static public void Launch_Flash_Util()
        {
            string exe_file = System.IO.Path.Combine(DirectoryPaths.Apps_Dir, "FlashUtility.exe");

            try
            {
                ExternalProgram.Start_Hidden_Program(exe_file);
            }
            catch (Exception e)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog("The " + exe_file + " executable program was not found.", e, "", "Error");
            }
        }

        /// <summary>
        /// Sets preferences on newly added field programmers. The Prefs.FP instance itself goes
        /// only to the first new programmer, and only when no field programmer was already present;
        /// every other one gets its own clone. Example: none present and two added gives index 0
        /// the shared object and index 1 a clone; one already present and two added gives both new
        /// ones clones.
        /// </summary>
        static private void _api_DeviceChange(object sender, DeviceChangeEventArgs e)
        {
            var old_fps = e.Same.OfType<FieldProgrammerDeviceAPI>().ToArray();
            var new_fps = e.Added.OfType<FieldProgrammerDeviceAPI>().ToArray();
            for (int i = 0; i < new_fps.Length; i++)
            {
                bool use_clone = (old_fps.Length > 0 || (i > 0));       // The EVB GUI sets the object at the position array index = 0

                var fp = new_fps[i];
                if (use_clone)
                {
                    fp.FP_Prefs = Prefs.FP.Clone();
                }
                else
                {
                    fp.FP_Prefs = Prefs.FP;
                }
            }
        }

        /// <summary>
        /// Auto-discovery always starts. Polling starts only when the preference enables it and it
        /// is not already running, so repeated calls never start it twice.
        /// </summary>
        static public void Start_EVB_Monitoring()
        {
            MasterDeviceAPIFactory.Start_Auto_Discover();
            if (Prefs.Enable_Other_Polling)
            {
                if (!MasterDeviceAPIFactory.Is_Polling)
                {
                    MasterDeviceAPIFactory.Start_Polling();
                }
            }
        }

        /// <summary>
        /// Stops both discovery and polling whatever the polling preference says.
        /// </summary>
        static public void Stop_EVB_Monitoring()
        {
            MasterDeviceAPIFactory.Stop_Auto_Discover();
            MasterDeviceAPIFactory.Stop_Polling();
        }

        /// <summary>
        /// Set only while the About dialog is open, so the update code can close it or use it as
        /// the owner of the update window.
        /// </summary>
        static public AboutWindow About_Window;
        static public void Show_About(Window owner)
        {
            About_Window = new AboutWindow();
            About_Window.Owner = owner;
            // ShowDialog blocks until the dialog closes, so the reference is cleared only
            // afterwards.
            About_Window.ShowDialog();
            About_Window = null;
        }

        public static SoftwareUpdater Updater;
        public static Window Last_Active_Window;
        /// <summary>
        /// Builds the updater options from the configured data URL, the base program name, and the
        /// version of SiApp.Engine cast to VersionedAppEngine. MyAppEngine sets SiApp.Engine in its
        /// constructor. The first check is delayed by 5 seconds, and Launch calls this only while
        /// Updater is null.
        /// </summary>
        static public void Init_Updater()
        {
            string url = Properties.Settings.Default.Updater_Data_File_Url;

            var sui_op = new SoftwareUpdater.Options()
            {
                Data_File_Url = url,
                Prog_Name = GlobalStrings.Application_Name_Base,
                Prog_Version = ((VersionedAppEngine)SiApp.Engine).Version,
                Delay_Before_First_Check = TimeSpan.FromSeconds(5),
                Update_Type = SoftwareUpdater.UpdateType.URL_Redirect,
            };

            Updater = new SoftwareUpdater(sui_op, Prefs.Updater);
            Updater.Start();
            Updater.UpdateAvailable += Updater_UpdateAvailable;
        }

        /// <summary>
        /// Each update-available event opens the update window in the mode that offers Skip and
        /// Remind.
        /// </summary>
        static void Updater_UpdateAvailable(object sender, SoftwareUpdater.UpdateAvailableEventArgs e)
        {
            Show_Update_Available_Window(SoftwareUpdateAvailableWindow.ModeID.ShowSkipAndRemind, e.Info);
        }

        /// <summary>
        /// Runs just before the installer starts. It saves preferences, then asks the registered
        /// wizards through _wa_lock to accept closing everything. If they accept, all EVB GUI
        /// windows close; if not, the installer run is cancelled.
        /// </summary>
        static private void _Updater_BeforeRunInstaller(object sender, BeforeRunInstallerEventArgs e)
        {
            Engine.Save_Prefs();

            //if we're showing the About window, close it because the [Check For Updates] button calls this directly.
            if (About_Window != null) About_Window.Close();

            if (_wa_lock.Try_Enter(WindowAction.Close_All_USER_ACCEPTED))
            {
                EVBGUI.Close_All();
            }
            else
            {
                e.Action = BeforeRunInstallerAction.Cancel;
            }
        }

        /// <summary>
        /// The owner is picked in order: the About window if open, then the last active window if
        /// it is still loaded, then the centre of the screen. A minimized owner is restored first
        /// so that the centred dialog is visible.
        /// </summary>
        static public void Show_Update_Available_Window(SoftwareUpdateAvailableWindow.ModeID mode, ProgramRelease release_info)
        {
            var w = new SoftwareUpdateAvailableWindow(mode, Updater, release_info, Prefs.Updater);
            w.BeforeRunInstaller += _Updater_BeforeRunInstaller;
            if (About_Window != null)
            {
                w.Owner = About_Window;
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else if ((Last_Active_Window != null) && (Last_Active_Window.IsLoaded))
            {
                if (Last_Active_Window.WindowState == WindowState.Minimized)
                {
                    Last_Active_Window.WindowState = WindowState.Normal;
                }
                w.Owner = Last_Active_Window;
                w.WindowStartupLocation = WindowStartupLocation.CenterOwner;
            }
            else
            {
                w.WindowStartupLocation = WindowStartupLocation.CenterScreen;
            }
            
            // The window is given Prefs.Updater, so preferences are saved once it closes to keep
            // any change it made.
            w.Closed += delegate
            {
                MyApp.Engine.Save_Prefs();
            };

            w.ShowDialog();
        }

        static public void Launch_Embedded_File(string relative_path, string short_description)
        {
            SiApp.Engine.Launch_Aux_File(relative_path, short_description);
        }

        /// <summary>
        /// Only a wizard that is an IPartWizardEngine supplies its design; any other wizard, or
        /// null, gives the preferences window a null design. The owner is set only when there is a
        /// wizard, and preferences are saved whatever the dialog returns.
        /// </summary>
        static public void Show_Preferences(IWizard wizard)
        {
            var pe = wizard as IPartWizardEngine;
            ISingleDeviceDesignWithPlan sdd = null;
            if (pe != null) sdd = pe.Design_Common;

            var wind = new Wizard.Windows.PreferencesWindow(sdd);
            if (wizard != null) wind.Owner = wizard.Host_Window;
            var rv = wind.ShowDialog();

            Engine.Save_Prefs();
        }

        public static string Design_File = "";
        public static string Coming_Soon_Title;

        public static readonly CBProMemoryLeakHelper Memory_Leak_Helper;
        /// <summary>
        /// Keys open modeless tool windows by window type and an optional api, so each Show_ method
        /// re-shows an existing window instead of opening a duplicate.
        /// </summary>
        private static ModelessWindowsTracker _modeless_windows = new ModelessWindowsTracker();

        private static ClockBuilderAppLauncher _launcher;
        /// <summary>
        /// The open wizards register here, so that an app-wide action asks them first.
        /// </summary>
        internal static readonly EZLock<WindowAction> _wa_lock = new EZLock<WindowAction>();

        /// <summary>
        /// Runs before the first use of any MyApp member, so device libraries, the design scripting
        /// layer and the wizard UI engine are ready before Run. It also turns off DevExpress grid
        /// threading-problem detection for the whole program and hooks device-change and
        /// tracked-window events once.
        /// </summary>
        static MyApp()
        {
            DevExpress.Xpf.Core.DXGridDataController.DisableThreadingProblemsDetection = true;

            Com.ValmeRix.Timing.Device.Misc.TimingUtils.Init();
            PyDesignUtils.Bootstrap_CBPro();
            Wizard.CBProUIUtilEngine.Bootstrap();

            AppRuntime.Configure(AppRuntime.ModeID.CBPro);
            Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.DeviceChange += _api_DeviceChange;
            _modeless_windows.WindowStateChanged += _modeless_windows_WindowStateChanged;
        }

        /// <summary>
        /// Any tracked modeless window closing saves preferences, which keeps settings that windows
        /// were given, such as Prefs.Frac_Calc.
        /// </summary>
        static void _modeless_windows_WindowStateChanged(object sender, ModelessWindowsTracker.WindowStateChangedEventArgs e)
        {
            if (e.Closed)
            {
                Engine.Save_Prefs();
            }
        }

        /// <summary>
        /// Same reuse pattern as the burn tool, keyed by window type only with a null api. The
        /// owner is null when Launch opens this as a standalone tool.
        /// </summary>
        static public void Show_Rational_Fraction_Calculator(Window owner)
        {
            var window_type = typeof(RationalFractionExpressionEvaluateWindow);
            if (!_modeless_windows.Show_If_Registered(window_type, null))
            {
                var win = new RationalFractionExpressionEvaluateWindow(Prefs.Frac_Calc);
                win.Owner = owner;
                win.Show();

                _modeless_windows.Register(win);
                Engine.Register_Window(win);
            }
        }

        /// <summary>
        /// Reuses an open recovery window if there is one, otherwise creates, shows and registers a
        /// new one, the same way as the calculator.
        /// </summary>
        static public void Show_Field_Programmer_Recover_Tool(Window owner)
        {
            var window_type = typeof(FieldProgrammerFirmwareRecoveryWindow);
            if (!_modeless_windows.Show_If_Registered(window_type, null))
            {
                var win = new FieldProgrammerFirmwareRecoveryWindow();
                win.Owner = owner;
                win.Show();

                _modeless_windows.Register(win);
                Engine.Register_Window(win);
            }
        }

        /// <summary>
        /// Same single-window pattern. The patch window is built with a null argument.
        /// </summary>
        static public void Show_Patch_Si5332_Multiprofile(Window owner)
        {
            var window_type = typeof(PatchSettingsWindow);
            if (!_modeless_windows.Show_If_Registered(window_type, null))
            {
                var win = new PatchSettingsWindow(null);
                win.Owner = owner;
                win.Show();

                _modeless_windows.Register(win);
                Engine.Register_Window(win);
            }
        }
    }

    /// <summary>
    /// Application engine. The base class supplies MainPrefs preferences and MyOpts options, and
    /// the interfaces expose version and environment details.
    /// </summary>
    public class MyAppEngine : SiAppEngineWithPrefsAndOpts<MainPrefs, MyOpts>, VersionedAppEngine, Lab.AppEngine, ClockBuilderEngine
    {
        /// <summary>
        /// Read by Init_Updater as the program version reported to the updater.
        /// </summary>
        Version VersionedAppEngine.Version { get { return typeof(MyAppEngine).Assembly.GetName().Version; } }

        public string Get_Environment_Info() { return Lab.AppEngineInfo.Environment_Info(this); }

        /// <summary>The program's name and version, as the NVM mashup tool names the creator of what it writes.</summary>
        public string NVM_Mashup { get { return Long_Version; } }

        /// <summary>The program's build time.</summary>
        public DateTime Release_Date { get { return XBuild_dt; } }

        public MyAppEngine()
            : base()
        {
            Only_Allow_Single_Instance = false;
            Display_Name = Prog_Name = GlobalStrings.Application_Name_Base;
            Icon = UIUtils.Get_Bitmap_Source_From_Resource(DirectoryPaths.Make_Embedded_Resource_Path("ico", "CBPro.ico"));

            // Publishing itself here lets Init_Updater and Launch_Embedded_File reach this engine,
            // so the constructor must run before either of them.
            SiApp.Engine = this;
        }

        /// <summary>
        /// Startup hook that sends the parsed command-line options through the same Launch path the
        /// launcher event uses.
        /// </summary>
        protected override void Run2()
        {
            Launch(this.Opts);
        }

        /// <summary>
        /// The first standalone-tool flag that is true wins, checked in this order: internal tools,
        /// fraction calculator, recovery, Si5332 patch, Si538x I2C burn, Si538x NVM fix. Each
        /// closes the splash and returns before the updater starts. Otherwise it applies the
        /// engineering password and names, then opens the EVB GUI, the IEEE 1588 GUI (which also
        /// returns early) or the part wizard.
        /// </summary>
        public void Launch(MyOpts opts)
        {
            if (opts.internal_tools)
            {
                MyApp.Close_Splash();

                // The internal tools window opens only if the password check allows it; otherwise
                // the method returns with nothing shown.
                if (!ValmeRixMasterEngineeringPasswordFeatureEnableWindow.Is_Allowed(MyApp.Prefs)) return;
                var tlw = new ToolLauncherWindow();
                tlw.Show();
                return;
            }
            else if (opts.frac_calc)
            {
                MyApp.Close_Splash();
                MyApp.Show_Rational_Fraction_Calculator(null);
                return;
            }
            else if (opts.fp_recovery)
            {
                MyApp.Close_Splash();
                MyApp.Show_Field_Programmer_Recover_Tool(null);
                return;
            }
            else if (opts.si5332_patch_mp)
            {
                MyApp.Close_Splash();
                MyApp.Show_Patch_Si5332_Multiprofile(null);
                return;
            }
            else if (opts.si538x_i2c_addr_burn)
            {
                MyApp.Close_Splash();

                var w = new Device.Si538x.WPF.Windows.Si538xBurnI2CAddressWindow();
                MyApp.Engine.Register_Window(w);
                w.Show();
                return;
            }
            else if (opts.si538x_nvm_fix)
            {
                MyApp.Close_Splash();

                var w = new Device.Si538x.WPF.Windows.Si538xNVMFixWindow();
                MyApp.Engine.Register_Window(w);
                w.Show();
                return;
            }
            else
            {
                // Engineering preferences are applied before any GUI path so that every path sees
                // the same feature state.
                EngineeringPassword.Apply(MyApp.Prefs.Protected_Features_Password);
                MyApp.Prefs.Set_Engineering_Name_Enable_Disable();

                if (opts.eng_gui == true)
                {
                    MyApp.Open_Engineering_GUI(null, true);
                }
                else if (opts.ieee1588_gui == true)
                {
                    PTPStackGUI.PTPApp.Display();
                    return;
                }
                else
                {
                    // An existing file given as the first raw argument replaces opts.project,
                    // except when running from the repository. Example: a first argument naming an
                    // existing file sets project to that path, while an empty or nonexistent one
                    // keeps the parsed project option.
                    if ((!ExternalProgram.Is_Running_From_Repo) && (opts.Original_Args != null) && (opts.Original_Args.Length >= 1) && (!string.IsNullOrEmpty(opts.Original_Args[0])) && (System.IO.File.Exists(opts.Original_Args[0])))
                    {
                        opts.project = opts.Original_Args[0];
                    }

                    ISingleDeviceDesignWithPlan sdd = null;
                    var op = new PartWizardEngineOptions(opts.project, WizardDesignMode.NewDesign);
                    if (!String.IsNullOrEmpty(op.Project_Filename_To_Open))
                    {
                        try
                        {
                            // Takes the first device of the loaded project. An unexpected
                            // collection type, an empty device list, or a design without a plan
                            // all end in an exception. Each is caught, logged and shown, sdd stays
                            // null, and the wizard then opens without a preloaded design.
                            sdd = ((List<SingleDeviceDesign>)XmlSerializableClass<TimingProject>.Load_From_File(op.Project_Filename_To_Open).Devices)[0] as ISingleDeviceDesignWithPlan;
                            if (sdd == null) throw new Exception("This project does not support single device projects.");
                        }
                        catch (Exception e)
                        {
                            EZDebug.Exception(e, "Attempt to open file from command line");
                            MessageWindow.Do_Show_Ex_Messages_Dialog("There was an error opening the file.", e, "", "Error");
                        }
                    }
                    // The wizard window and its engine are created and revealed first. When a
                    // design was loaded, a part-family wizard is built on the same window and
                    // revealed, and pending UI events are processed before the window is shown.
                    var w = new Wizard.PartWizardWindow(op);
                    base.Register_Window(w);
                    var we = new Wizard.CBProWizardEngine(w, op);
                    we.Reveal();
                    if (sdd != null)
                    {
                        var ewe = (IWizard)PartFamilyUIServices.Create_Wizard(w, sdd, new PartWizardBridge(w), op, false);
                        ewe.Reveal();
                        UIUtils.Do_Events();
                    }

                    w.Show();
                    w.Activate();
                }
            }

            // Keeps the updater to a single instance across repeated launches.
            if (MyApp.Updater == null)
            {
                MyApp.Init_Updater();
            }
        }

        /// <summary>
        /// Stops the updater, if one was started, after the base exit work.
        /// </summary>
        protected override void Before_Exit()
        {
            base.Before_Exit();
            if (MyApp.Updater != null)
            {
                MyApp.Updater.Stop(false);
            }
        }

        /// <summary>
        /// Starts a timer that repeats every 2 seconds. Each tick logs whether a modal window is
        /// showing, and because the Elapsed event of System.Timers.Timer is raised on a thread-pool
        /// thread, the check is queued on the UI thread.
        /// </summary>
        private void Debug_Note_If_Modal_Showing()
        {
            var aTimer = new System.Timers.Timer(2000);

            // Hook up the Elapsed event for the timer. 
            aTimer.Elapsed += OnTimedEvent_Debug_Note_If_Modal_Showing;
            aTimer.AutoReset = true;
            aTimer.Start();
        }

        private void OnTimedEvent_Debug_Note_If_Modal_Showing(Object source, ElapsedEventArgs e)
        {
            UIUtils.Run_On_UI_Thread_Async(() =>
            {
                EZDebug.Message("{0}", UIUtils.Is_Showing_Modal_Window());
            });
        }
    }

    /// <summary>
    /// Options read from the command line or from a launcher's arguments. Each attribute gives an
    /// option's help text and argument count: project takes zero or one pathname and every flag
    /// takes none.
    /// </summary>
    [Serializable]
    [JsonOptionClass]
    public class MyOpts : CommandLineProgramOptions
    {
        [JsonOptionField("Define a project file to open.")]
        [OptionArguments(ArgumentRange.ZeroOrOneArgument)]
        [ValueName("pathname")]
        public string project;

        [JsonOptionField("Launch the internal tools window.")]
        [OptionArguments(ArgumentRange.None)]
        public bool internal_tools;

        [JsonOptionField("Launch the EVB GUI.")]
        [OptionArguments(ArgumentRange.None)]
        public bool eng_gui;

        [JsonOptionField("Launch the IEEE 1588 Stack GUI.")]
        [OptionArguments(ArgumentRange.None)]
        public bool ieee1588_gui;

        [JsonOptionField("Launch the rational fraction calculator.")]
        [OptionArguments(ArgumentRange.None)]
        public bool frac_calc;

        [JsonOptionField("Launch the field programmer firmware recovery tool.")]
        [OptionArguments(ArgumentRange.None)]
        public bool fp_recovery;

        [JsonOptionField("Launch the Si538x/4x I2C address burn tool.")]
        [OptionArguments(ArgumentRange.None)]
        public bool si538x_i2c_addr_burn;

        [JsonOptionField("Launch the Si538x/4x NVM fix tool.")]
        [OptionArguments(ArgumentRange.None)]
        public bool si538x_nvm_fix;

        [JsonOptionField("Launch the Si5332 multi-profile patch tool.")]
        [OptionArguments(ArgumentRange.None)]
        public bool si5332_patch_mp;
    }    
}
