/*
 * Runs one engineering window per connected evaluation-board API. Static lookups register or find
 * an EVBGUI for an api, and Show either reactivates that GUI's open window or builds a new one;
 * closing the window saves the panel layout and unregisters everything. Menu handlers added by
 * Define_Menus check the board and part family, then pass work to shared UI utilities that open
 * and write files or designs, and refresh the panels afterwards. Design writes go through
 * Write_Design, which suspends USB polling, runs the write plan with service hooks before and
 * after the write, and raises the static DesignWriteCompleted event. A static dictionary caches
 * one helper per api.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Windows;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Lab;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using DevExpress.Xpf.Bars;
using ValmeRix.Timing.Core;
using ValmeRix.Timing.Core.OS;
using IUnbind = A.IUnbindable;

namespace Com.ValmeRix.Timing.ClockBuilderApp.EngineeringGUI {
 public class EVBGUI : IEVBGUI {
  /// <summary>
  /// Static, so subscribers hear about writes from every board. The sender is always null; the API
  /// field in the args tells boards apart.
  /// </summary>
  public static event EventHandler<DesignWriteCompletedEventArgs> DesignWriteCompleted; 

  /// <summary>
  /// Design holds the design exactly as passed to Write_Design, so it stays null when the user
  /// picked the project from a prompt. Success matches the value Write_Design returns.
  /// </summary>
  public class DesignWriteCompletedEventArgs : EventArgs {
   public bool Success;
   public ISingleDeviceDesignWithPlan Design;
   public IDUTEVBDeviceAPI API;
  }

  public string App_Name = "ClockBuilder Pro";

  private StartupSplashWindow splash;
  private BarButtonItem menuItemWritePTENVM;
  private BarButtonItem menuItemDocumentation;
   
  /// <summary>
  /// The licence handler attached here is removed only in On_Window_Closed.
  /// </summary>
  public EVBGUI(IDUTEVBDeviceAPI api) {
   if (api == null) { throw new ArgumentNullException("api"); }
   API = api;
   DRMService.Changed += On_Shared_Device_Changed;
  }

  /// <summary>
  /// Shared by all instances and keyed by api. Helper(api) adds entries and On_Window_Closed
  /// removes them, so a reopened window gets a freshly created helper.
  /// </summary>
  private static Dictionary<IDUTEVBDeviceAPI, IEVBGUIHelper> helpers = new Dictionary<IDUTEVBDeviceAPI, IEVBGUIHelper>();

  private ImageSource icon;
  public ImageSource Icon {
   get { return icon; }
   private set { icon = value; }
  }

  private IDUTEVBDeviceAPI api;
  public IDUTEVBDeviceAPI API {
   get { return api; }
   private set { api = value; }
  }

  /// <summary>
  /// Null whenever API does not implement ICommonEEVBAPI1.
  /// </summary>
  public ICommonEEVB1 EEVB {
   get { return API_Common_EEVB == null ? null : API_Common_EEVB.EEVB; }
  }

  /// <summary>
  /// This and the following typed views are as-casts of the same API object. Each yields null when
  /// the board's API is of another kind, so callers such as Define_Menus test them before use.
  /// </summary>
  public Si538xAPI API_8x {
   get { return API as Si538xAPI; }
  }

  public FieldProgrammerDeviceAPI API_FP {
   get { return API as FieldProgrammerDeviceAPI; }
  }

  public ICommonEEVBAPI1 API_Common_EEVB {
   get { return API as ICommonEEVBAPI1; }
  }

  public ICommonDeviceAPI1 API_Common {
   get { return API as ICommonDeviceAPI1; }
  }

  /// <summary>
  /// Comes from the application-wide preference store, so every EVBGUI reads and overwrites the
  /// same panel layout and selected tab.
  /// </summary>
  public EVBGUIPrefs Prefs { get { return MyApp.Prefs.EVB_GUI; } }
  IEVBGUIPrefs IEVBGUI.Prefs { get { return Prefs; } }


  private Window window;
  public Window Window {
   get { return window; }
   private set { window = value; }
  }

  public EVBWindow EVB_Window { get { return Window as EVBWindow; } }

  /// <summary>
  /// Set only by the post-write callback in Write_Device_Write_Plan_Using_EVB.
  /// Compare_Estimated_To_Actual_Power refuses to run while it is null.
  /// </summary>
  private ISingleDeviceDesignWithPlan last_design_written;
  public ISingleDeviceDesignWithPlan Last_Design_Written {
   get { return last_design_written; }
   private set { last_design_written = value; }
  }

  /// <summary>
  /// False when the part ID (or its fallback) is missing from the global parts table; otherwise it
  /// is that entry's wizard-support flag.
  /// </summary>
  public bool Fully_Supported_Part {
   get {
    if (!TimingDeviceGlobals.Parts.ContainsKey(API.Part_ID_Or_Fallback)) return false;
    return TimingDeviceGlobals.Parts[API.Part_ID_Or_Fallback].Supported_By_Wizard;
   }
  }

  public IPartFamilyUIService Part_UI_Service { get {
    return PartFamilyUIServices.Service(API.Part_Family_ID); }
  }

  /// <summary>
  /// Steps run in order: choose the window, register it with the engine, start monitoring, then
  /// wire Loaded and Closed before Show. Because Loaded is wired first, On_Window_Loaded can close
  /// the splash. CEVB1 and CEVB2 boards ask the part-family service for a custom window. If the
  /// service returns null, or the board is another type, the generic EVBWindow is used.
  /// </summary>
  public void Create_Window(bool show_splash) {
   Icon = SiApp.Engine.Icon;
   MyApp.Close_Splash();
   if (show_splash) {
    splash = new StartupSplashWindow();
    splash.Show();
   }
   if (API.Board_Type == BoardTypeID.CEVB1 || API.Board_Type == BoardTypeID.CEVB2) {
    // Create custom CEVB1 window
    Window = Part_UI_Service.Create_Custom_CEVB_Window(API);
   }


   if (Window == null) {
    Window = new EVBWindow(this);
   }
   MyApp.Engine.Register_Window(Window);

   MyApp.Start_EVB_Monitoring();

   Window.Loaded += On_Window_Loaded;
   Window.Closed += On_Window_Closed;
   Window.Show();
   Window.Activate();
  }

  /// <summary>
  /// Creates and registers an EVBGUI for the api the first time it is asked for. Returns null if
  /// the GUI registered for that api is a different IEVBGUI implementation.
  /// </summary>
  public static EVBGUI EVB_GUI(IDUTEVBDeviceAPI api) {
   if (api == null) { throw new ArgumentNullException("api"); }
   if (!EVBGUIs.Has(api)) {
    EVBGUIs.Register(new EVBGUI(api));
   }
   return EVBGUIs.Find(api) as EVBGUI;
  }

  /// <summary>
  /// An existing GUI with an open window is only activated. Otherwise a window is built while the
  /// busy cursor shows. Creation errors are logged and turned into false rather than thrown, and
  /// the finally block restores the cursor on every path.
  /// </summary>
  public static bool Show(IDUTEVBDeviceAPI api, bool show_splash) {
   if (api == null) { throw new ArgumentNullException("api"); }
   if (EVBGUIs.Has(api)) {
    IEVBGUI gui = EVBGUIs.Find(api);
    if (gui.Window != null) { UIUtils.Activate(gui.Window); return true; }
   }
   UIUtils.Cursor_Busy();
   try {
    EVB_GUI(api).Create_Window(show_splash);
    return true;
   } catch (Exception e) {
    Debug.LOG_EXCEPTION(e, "EVBGUI.Create_Window: {0}");
    return false;
   } finally {
    UIUtils.Cursor_Normal();
   }
  }

  /// <summary>
  /// Ends the splash and the busy cursor once the new window has loaded.
  /// </summary>
  private void On_Window_Loaded(object sender, System.Windows.RoutedEventArgs e) {
   Close_Splash();
   UIUtils.Cursor_Normal();
  }

  public void Close_Splash() {
   MyApp.Close_Splash();
   if (splash != null) { splash.Close(); }
  }

  public void To_Do() {
   MessageWindow.ResultID result = MessageWindow.Do_Show_Dialog("This command is not available yet", "Not Available");
  }

  
  /// <summary>
  /// Panel layout and the selected tab are saved only when the window is an EVBWindow; custom CEVB
  /// windows skip that step. The rest undoes the constructor, Create_Window and
  /// Monitor_For_Disconnect: it detaches the licence and USB handlers, drops the cached helper,
  /// stops monitoring and unregisters this GUI, so the next EVB_GUI call builds a new instance.
  /// </summary>
  private void On_Window_Closed(object sender, EventArgs e) {
   if (sender is EVBWindow) {
    Prefs.Panel_Logger.Save(Orientation.Vertical, EVB_Window.panelLogger);
    Prefs.Panel_Quick.Save(Orientation.Horizontal, EVB_Window.panelQuick);
    Prefs.Selected_Tab = EVB_Window.tabGroupCenter.SelectedItem.Caption.ToString();
   }
   DRMService.Changed -= On_Shared_Device_Changed;
   Window.Closed -= On_Window_Closed;
   // With Window cleared, Show no longer treats this api as having an open window.
   Window = null;
   helpers.Remove(API);
   EVBGUIs.Unregister(this);
   MyApp.Stop_EVB_Monitoring();
   USBXpressDevice.DeviceChange -= On_USB_Device_Changed;
  }

  /// <summary>
  /// Fires for any USB change but reacts only when this board's USB device is in the removed set.
  /// The dialog is posted to the UI thread asynchronously. The handler is attached only by
  /// Monitor_For_Disconnect.
  /// </summary>
  private void On_USB_Device_Changed(object sender, USBXpressDevice.DeviceChangeEventArgs e) {
   if (e.Removed.Contains(API.USB)) {
    UIUtils.Run_On_UI_Thread_Async(() => MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Complete, "Disconnect",
     "The EVB has been disconnected.  Make sure the USB and Power cables are correctly connected."));
   }
  }

  private void On_Shared_Device_Changed(object sender, DRMService.ChangedEventArgs e) {
   Update_Licensees();
  }

  /// <summary>
  /// Both items are gated by the same settings-editor licence. The null checks cover calls made
  /// before Define_Menus creates the items, and CEVB2 boards, where the PTE NVM item is never
  /// added.
  /// </summary>
  private void Update_Licensees() {
   if (menuItemDocumentation != null) menuItemDocumentation.IsVisible = DRMService.Authorised(DRMFeature.CBSettingsEditor);
   if (menuItemWritePTENVM != null) menuItemWritePTENVM.IsVisible = DRMService.Authorised(DRMFeature.CBSettingsEditor);
  }

  /// <summary>
  /// Passing null makes the write path ask the user for a project file.
  /// </summary>
  private async void On_File_Menu_New(object sender, ItemClickEventArgs e) {
   await Write_Design(null);
  }

  private void On_File_Menu_Exit(object sender, ItemClickEventArgs e) {
   Window.Close();
  }

  /// <summary>
  /// Preferences are saved whatever result the dialog returns.
  /// </summary>
  private void On_File_Menu_Preferences(object sender, ItemClickEventArgs e) {
   bool? b = new PreferencesWindow(null) {Owner=Window}.ShowDialog();
   MyApp.Engine.Save_Prefs();
  }

  private void On_About(object sender, ItemClickEventArgs e) {
   MyApp.Show_About(Window);
  }

  /// <summary>
  /// Only Gen 9 parts need the settings-editor licence; other families skip that check. A null DUT
  /// means no settings are loaded yet. Panels are refreshed after the write whatever its outcome.
  /// </summary>
  private async void On_File_Menu_Edit_Settings_File(object sender, ItemClickEventArgs e) {
   if (API.Part_Family_ID == PartFamilyID.Si538x_GEN_9) {
    if (!DRMService.Authorised(DRMFeature.CBSettingsEditor)) {
     MessageWindow.Do_Show_Error_Dialog("Editing Settings is supported for authorised licensees only", "Error");
     return;
    }
   }
   if (API.DUT == null) {
    MessageWindow.Do_Show_Error_Dialog("Settings file is not open.  Either use a dongle or open an OPN (Silicon) file, and wait until the EVB finishes updating, then try again.", "Settings File Not Available");
    return;
   }
   var res = await TimingUIUtils.Open_And_Write_Settings_File(API, Window);
   Refresh_Panels(EVBControlRefreshReason.MajorDUTWriteFinished);
  }

  /// <summary>
  /// Gen 9 parts are refused here outright, unlike the settings path, which only checks the
  /// licence.
  /// </summary>
  private async void On_File_Menu_Edit_Registers_File(object sender, ItemClickEventArgs e) {
   if (API.Part_Family_ID == PartFamilyID.Si538x_GEN_9) {
    MessageWindow.Do_Show_Error_Dialog("Editing Registers is not supported for Gen 9 parts", "Error");
    return;
   }
   if (API.DUT == null) {
    MessageWindow.Do_Show_Error_Dialog("Settings file is not open.  Either use a dongle or open an OPN (Silicon) file, and wait until the EVB finishes updating, then try again.", "Settings File Not Available");
    return;
   }
   await TimingUIUtils.Open_And_Write_Registers_File(API, Window);
   Refresh_Panels(EVBControlRefreshReason.MajorDUTWriteFinished);
  }

  /// <summary>
  /// API_8x is null for other API kinds; Define_Menus disables this item in that case.
  /// </summary>
  private async void On_File_Menu_Write_PTE_NVM(object sender, ItemClickEventArgs e) {
   var res = await Si538xUIUtils.Open_And_Write_PTE_NVM_File(Window, API_8x);
   Refresh_Panels(EVBControlRefreshReason.MajorDUTWriteFinished);
  }

  /// <summary>
  /// First checks that the board is ready, on a worker thread, then asks the part-family service
  /// for a dump window. A null window means the service does not know the part. Errors from both
  /// stages are shown in dialogs, because an async void handler has no caller to pass exceptions
  /// to.
  /// </summary>
  private async void On_File_Menu_Dump_Generic_Registers(object sender, ItemClickEventArgs e) {
   try {
    await Task.Factory.StartNew(() => { API.Ready_For_Programming(ReadyForProgrammingScan.Yes); });
   } catch (Exception ex) {
    MessageWindow.Do_Show_Ex_Messages_Dialog("Error while checking EVB BSL mode", ex, "EVB Error",
     API.Board_Label_Short + " is likely not connected or in BSL mode.");
    return;
   }
   try {
    Window cevb_win = Part_UI_Service.Create_DUT_Dump_CEVB_Window(API);
    if (cevb_win == null) {
     MessageWindow.Do_Show_Error_Dialog($"Unknown part '{API.Part_ID}'", "Error");
     return;
    }
    cevb_win.Owner = Window;
    cevb_win.ShowDialog();
   } catch (Exception ex) {
    MessageWindow.Do_Show_Ex_Messages_Dialog("Unable to read Generic Registers", ex, "EVB Error",
     API.Board_Label_Short + " is likely not connected or in BSL mode.");
   }
  }

  /// <summary>
  /// Completion is handled through the Download_Complete_Callback rather than through the dialog
  /// result.
  /// </summary>
  private void On_Manual_Download_Firmware_To_EVB(object sender, ItemClickEventArgs _) {
   Si538xFirmwareDownloadWindow.ManualDownloadOpts opts = new Si538xFirmwareDownloadWindow.ManualDownloadOpts();
   opts.API = API_8x;
   opts.Prefs = MyApp.Prefs.Si538x.Firmware_Download;
   opts.Download_Complete_Callback = Firmware_Download_Complete;
   Window win = new Si538xFirmwareDownloadWindow(opts);
   win.Owner = Window;
   bool? res = win.ShowDialog();
  }

  /// <summary>
  /// Only the Completed state refreshes the panels; any other end state leaves them as they were.
  /// </summary>
  private void Firmware_Download_Complete(Si538xFirmwareDownloadWindow.DownloadResult result) {
   if (result.State == Si538xFirmwareDownloadWindow.DownloadState.Completed) {
    Refresh_Panels(EVBControlRefreshReason.FirmwareUpdated);
   }
  }

  private void On_Help_Menu_Get_Latest_Doc(object sender, ItemClickEventArgs e) {
   bool launched = UIUtils.Launch_URL("Get Latest Doc", @"http://www.vendor.example/CBDoc");
  }

  /// <summary>
  /// CEVB2 boards get none of the read, edit and PTE NVM items. Firmware download appears only for
  /// firmware-based parts behind an API_8x. The generic register dump appears for AutoDetect boards
  /// or when the service supports DUT dumps. Update_Licensees runs last so the licence-gated items
  /// start with the right visibility.
  /// </summary>
  public void Define_Menus(BarSubItem file_menu, BarSubItem about_menu) {
   if (API.Board_Type != BoardTypeID.CEVB2) {
    DevExUtil.Add_Menu_Button(file_menu, "Read Dev&ice", "Read the contents of the device").ItemClick += On_File_Menu_New;
    BarButtonItem item_edit_settings = DevExUtil.Add_Menu_Button(file_menu, "Read Current Set&tings", "Read the contents of the selected device");
    item_edit_settings.ToolTip = "Open a settings file and write it to the device on the EVB.";
    item_edit_settings.ItemClick += On_File_Menu_Edit_Settings_File;
    BarButtonItem item_edit_registers = DevExUtil.Add_Menu_Button(file_menu, "Edit Re&gisters File...", "View the Registers.txt file currently downloaded to the board");
    item_edit_registers.ToolTip = "Open a registers file and write it to the device on the EVB.";
    item_edit_registers.ItemClick += On_File_Menu_Edit_Registers_File;
    menuItemWritePTENVM = DevExUtil.Add_Menu_Button(file_menu, "Write &PTE NVM File...", "Write a PTE NVM file to the device");
    menuItemWritePTENVM.ToolTip = "Open a PTE NVM file and write it to the device on the EVB.";
    menuItemWritePTENVM.ItemClick += On_File_Menu_Write_PTE_NVM;
    menuItemWritePTENVM.IsEnabled = API_8x != null;
   }
   if (API_8x != null) {
    Si538xAPI api_8x = API_8x;
    if (Si538xUtils.Is_Firmware_Based(api_8x.Part_ID_Or_Fallback)) {
     DevExUtil.Add_Menu_Button(file_menu, "Download Firmware to EVB...", "Download the Firmware manually (Advanced)").ItemClick += On_Manual_Download_Firmware_To_EVB;
    }
   }
   if (API.Board_Type == BoardTypeID.AutoDetect || Part_UI_Service.EVB_Supports_DUT_Dump) {
    DevExUtil.Add_Menu_Button(file_menu, "Read &Generic Registers", "Use this command for troubleshooting such as if power is turned off during write process").ItemClick += On_File_Menu_Dump_Generic_Registers;
   }
   DevExUtil.Add_Menu_Separator(file_menu);
   DevExUtil.Add_Menu_Button(file_menu, "Preference&s", "Edit the application preferences") .ItemClick +=On_File_Menu_Preferences; 

   DevExUtil.Add_Menu_Separator(file_menu);
   DevExUtil.Add_Menu_Button(file_menu, "E&xit", "Exits this program").ItemClick += On_File_Menu_Exit;
   DevExUtil.Add_Menu_Button(about_menu, "About...", "Show the version of the " + App_Name + " software").ItemClick += On_About;
   menuItemDocumentation = DevExUtil.Add_Menu_Button(about_menu, "Latest User Guide...", "The latest software manual for the EVB & Timing Functionality");
   menuItemDocumentation.ItemClick += On_Help_Menu_Get_Latest_Doc; 
   Update_Licensees();
  }

  /// <summary>
  /// Separate from Create_Window: the disconnect dialog appears only after this call.
  /// On_Window_Closed removes the handler.
  /// </summary>
  public void Monitor_For_Disconnect() {
   USBXpressDevice.DeviceChange += On_USB_Device_Changed;
  }

  /// <summary>
  /// Forwards this GUI's API, window and instance to the static overload and discards its bool
  /// result.
  /// </summary>
  public async Task Write_Design(ISingleDeviceDesignWithPlan design) {
   await Write_Design(design, API, Window, this);
  }

  /// <summary>
  /// Copies the delegate to a local so that an unsubscribe between the null check and the call
  /// cannot leave it null.
  /// </summary>
  private static void Raise_Design_Write_Completed(DesignWriteCompletedEventArgs args) {
   EventHandler<DesignWriteCompletedEventArgs> handler = DesignWriteCompleted;
   if (handler != null) handler(null, args);
  }

  /// <summary>
  /// Skip_Polling works as a counter. The outer finally decrements it, so a single write takes it
  /// from 0 to 1 and back to 0 even if the write throws. The event is raised in the inner finally,
  /// so subscribers are told even when the write throws; in that case Success stays false.
  /// </summary>
  public static async Task<bool> Write_Design(ISingleDeviceDesignWithPlan design, IDUTEVBDeviceAPI api, Window window_to_center_on, EVBGUI evb_gui = null) {
   bool written = false;
   DesignWriteCompletedEventArgs args = new DesignWriteCompletedEventArgs {API = api, Design = design};
   try {
    ++api.USB.Skip_Polling;
    try {
     written = await Write_Device_Write_Plan_Using_EVB((ISingleDeviceDesignWithPlan) design, api, window_to_center_on, evb_gui);
    } finally {
     args.Success = written;
     Raise_Design_Write_Completed(args);
    }
    return written;
   } finally {
    --api.USB.Skip_Polling;
   }
  }

  /// <summary>
  /// Walks the logical tree under root_ui_element and calls Unbind on every element that implements
  /// the aliased interface, logging each one first.
  /// </summary>
  public void Unbind_From_EVB(DependencyObject root_ui_element) {
   foreach (var ui_elt in UIUtils.Find_Logical_Children<IUnbind>(root_ui_element)) {
    Debug.LOG_TEXT("Unbinding UI element {0}", ui_elt);
    ui_elt.Unbind();
   }
  }

  // Write the design via the EVB available in the class by using the EVB method
  // Optionally enforce a device-target, useful for two channel devices 
  private async static Task<bool> Write_Device_Write_Plan_Using_EVB(ISingleDeviceDesignWithPlan design, IDUTEVBDeviceAPI api, Window window_to_center_on, EVBGUI evb_gui) {
   Debug.LOG_TEXT("EVBGUI.Write_Device_Write_Plan_Using_EVB-begin");
   try {
    // The readiness scan runs on a worker thread. Any exception ends the write with false, after
    // telling the user the board is likely disconnected or in BSL mode.
    await Task.Factory.StartNew(() => { api.Ready_For_Programming(ReadyForProgrammingScan.Yes); });
   } catch (Exception e) {
    MessageWindow.Do_Show_Ex_Messages_Dialog("Error while checking EVB BSL mode", e, "Programming Error",
     api.Board_Label_Short + " is likely not connected or in BSL mode.");
    return false;
   }

   // With no design supplied, the user opens a project. A cancelled dialog, or a design without a
   // write plan, stops the write here.
   if (design == null) {
    var res = await TimingUIUtils.Open_Project(true);
    if (res.Result != OpenFileResultID.Opened) return false;
    if (!(res.Design is ISingleDeviceDesignWithPlan)) {
     MessageWindow.Do_Show_Error_Dialog("Getting silicon file for " + res.Design.Part_Name + " is not supported at this time", "Error");
     return false;
    } else {
     design = (ISingleDeviceDesignWithPlan)res.Design;
    }
   }
   // A file for a different part family than the board's stops the write before any service hook
   // runs.
   if (design.Family_ID != api.Part_Family_ID) {
    MessageWindow.Do_Show_Error_Dialog("You have created or selected a " + design.Family.Label + " file for a " +
      api.Part_Family.Label + " EVB.  "
      + "Please select a different file or change EVB boards, then try writing again." , "Error");
    return false;
   } 

   // The service is looked up by the design's part ID, not the board's, and Allow_Design_Write can
   // veto the write.
   IPartFamilyUIService service = PartFamilyUIServices.Service(design.Part_ID);
   if (!await service.Allow_Design_Write(new AllowDesignWriteOpts {API = api, Design = design, Owner = window_to_center_on})) {
    return false;
   }
   // AutoDetect boards validate as Independent and target C0_Single. Every other board type uses
   // Bench validation and the Default target.
   DUTWriteValidationMode validate_mode = api.Board_Type == BoardTypeID.AutoDetect
    ? DUTWriteValidationMode.Independent
    : DUTWriteValidationMode.Bench;
   try {
    service.Before_DUT_Write(design);
   } catch (Exception e) {
    MessageWindow.Do_Show_Ex_Messages_Dialog("Failed performing mandatory pre-programming adjustments to design", e,
     "Programming Error", "Unable to program.");
    return false;
   }

   DeviceTarget target_override = api.Board_Type == BoardTypeID.AutoDetect ? DeviceTarget.C0_Single : DeviceTarget.Default;
   // Write_Project returns its failure as an exception instead of throwing. The first delegate
   // runs the design's pre-write hook and then syncs the EVB; a sync failure is rewrapped with a
   // message pointing to the Read Device command. The second delegate runs after the write: it
   // calls the design's post-write hook, clears the DUT flags and records the last design written.
   Exception ex = await TimingUIUtils.Write_Project(design, api, target_override, validate_mode, window_to_center_on,
    delegate { 
     design.Before_DUT_Write(api);
     try {
      design.Sync_EVB_To_Design(api);
     } catch (Exception e) {
      throw new TimingLibException(@"The programming plan couldn't setup the EVB.  You can still write the chip using the ""File=>Read Device..."" command", ExUtils.All_Messages(e));
     }
    }, delegate {
     design.After_DUT_Write(api);
     api.DUT.Clear_Flags();
     evb_gui.Last_Design_Written = design;
    });
   // Panels refresh whether or not the write succeeded. The helper notification and the service
   // post-write hook run only when Write_Project reported no exception.
   evb_gui.Refresh_Panels(EVBControlRefreshReason.MajorDUTWriteFinished);
   if (ex == null) {
    evb_gui.Helper().Design_Written(design);
    try {
     service.After_DUT_Write(design);
    } catch (Exception e) {
     MessageWindow.Do_Show_Ex_Messages_Dialog("Failed performing mandatory post-programming adjustments to design", e,
      "Programming Error", "Unable to program.");
     return false;
    }
   }
   // A non-null exception from Write_Project returns false here, as do the early checks and
   // the post-write hook.
   return ex == null;
  }
  /// <summary>
  /// Iterates over a copy because closing each window unregisters its GUI from EVBGUIs during the
  /// loop.
  /// </summary>
  public static void Close_All() {
   foreach (IEVBGUI gui in EVBGUIs.All.ToList()) {
    if (gui.Window != null) gui.Window.Close();
   }
  }

  public IEVBGUIHelper Helper() {
   return Helper(API);  
  }
  /// <summary>
  /// Field-programmer APIs get a dedicated helper, and all others get one from their part-family
  /// service. A helper that also implements IEVBGUIHelperWithPrefs receives the shared preferences
  /// once, when it is created.
  /// </summary>
  public static IEVBGUIHelper Helper(IDUTEVBDeviceAPI api) {
   if (!helpers.ContainsKey(api)) {
    if (api is FieldProgrammerDeviceAPI) {  
     helpers[api] = new FieldProgrammerEVBGUIHelper((FieldProgrammerDeviceAPI)api);
    } else {
     helpers[api] = PartFamilyUIServices.Service(api.Part_Family_ID).Create_EVB_GUI_Helper(api);
    } 
    var helper_with_prefs = helpers[api] as IEVBGUIHelperWithPrefs;
    if (helper_with_prefs != null) helper_with_prefs.Prefs = MyApp.Prefs.EVB_GUI;
   }
   return helpers[api];
  }

  /// <summary>
  /// Delegates to the cached helper for this API, creating it first if needed.
  /// </summary>
  public void Refresh_Panels(EVBControlRefreshReason reason) {
   Helper().Refresh_Panels(EVBControlRefreshReason.MajorDUTWriteFinished); 
  }

  /// <summary>
  /// Needs a design written earlier and a board whose EVB implements IEVBMeasureAndComparePower.
  /// The measurement runs on a worker thread behind a progress overlay, and the finally block
  /// disposes the overlay on every path. The returned HTML is shown in a non-modal window owned by
  /// this GUI's window.
  /// </summary>
  public async Task Compare_Estimated_To_Actual_Power(EVBUserControl evb_parent_control) {
   if (Last_Design_Written == null) {
    MessageWindow.Do_Show_Error_Dialog("You must write a design to the EVB first before this command is available", "Invalid Input");
    return;
   }
   IEVBMeasureAndComparePower meas = API.EVB as IEVBMeasureAndComparePower;
   if (meas == null) {
    MessageWindow.Do_Show_Error_Dialog("This board does not have the ability to estimate both the estimated and actual power", "Cannot Perform The Operation");
    return;
   }
   // Starts empty and is filled by the worker task. It is read only after the await succeeds.
   string est_and_actual_power = "";
   IndeterminateProgressOverlay overlay = evb_parent_control.Create_Progress();
   try {
    overlay.Message1 = "Checking the design against the EVB's measured power";
    overlay.Show_Message2 = false;
    overlay.Show();
    try {
     await Task.Factory.StartNew(() => { est_and_actual_power = meas.Measure_And_Compare_Power(Last_Design_Written); });
    } catch (Exception e) {
     overlay.Hide();
     MessageWindow.Do_Show_Ex_Messages_Dialog(e, "An error was encountered while attempting to measure the EVB power.");
     return;
    }
   } finally {
    if (overlay != null) overlay.Dispose();
   }
   overlay = null;
   var window = new SimpleHtmlWindow {
    Width = 660,
    Height = 600,
    Title = Last_Design_Written.Part_Name + " Measured And Estimated Power",
    Default_Filename = Last_Design_Written.Other_Filename + " " + "Power",
    Html = est_and_actual_power,
    Owner = Window,
   };
   window.Show();
  }

}
}
