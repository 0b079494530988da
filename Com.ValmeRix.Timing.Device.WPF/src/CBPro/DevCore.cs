/*
 * Declares the contracts and enums the part wizard is built from. The wizard engine is split into
 * a non-generic interface and a generic one that adds typed page navigation. The remaining
 * declarations are the per-wizard data the engine shares with family helpers, a non-generic view
 * of a family helper, and small state and mode enums. A family helper holds the generic engine,
 * reads Current_Page_ID and Wizard_Data, writes PLL_Tag and then calls Simple_Goto. Other code
 * reaches the helper through Wizard_Helper without knowing its design, API or page types.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Core.Chart.Format;
using Com.ValmeRix.Timing.Device.Common.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.Services;

namespace Com.ValmeRix.Timing.Device.WPF.CBPro
{
  /// <summary>
  /// Bind takes the OPN data to edit together with a callback for checking validity, and Is_Valid
  /// reports the editor's current state.
  /// </summary>
  internal interface IOPNInformationEditor
  {
    void Bind(OPNUserEnteredInformation data, Action check_is_valid_callback);
    void Clear();
    bool Is_Valid { get; }
  }

  public enum CBProModalDesignEditorMode
  {
    Profile,
    Standard,
    // The ClockBuilder app's modal editor's mode in which its owner follows it: a value of its own, which nothing here sets.
    Overlay
  }

  /// <summary>
  /// The value kept in DeviceState.State, which DeviceState's internal constructor sets.
  /// </summary>
  public enum DeviceStateID { MultipleCompatibleEVBs, SingleCompatibleEVB, NoEVB, IncompatibleEVB, Error, DontCareNoDesign }

  /// <summary>
  /// The non-generic slice of PartFamilyWizardHelper, exposed as IPartWizardEngine.Wizard_Helper,
  /// so callers can use the dashboard, export, power and OPN hooks without the helper's type
  /// parameters.
  /// </summary>
  public interface IPartFamilyWizardHelper
  {
    IEnumerable<Com.ValmeRix.Timing.WPF.Wizard.WizardPageShortcut> Define_Dashboard_Shortcuts();
    Device.WPF.CBPro.PartWizardCustomDesignWriteResult Custom_Design_Write(System.Windows.Window parent_window, ISingleDeviceDesignWithPlan design, Com.ValmeRix.Timing.Device.Common1.API.ICommonDeviceAPI1 api);
    string Create_Estimated_Power_Tooltip();
    System.Windows.Size? Power_Window_Size();
    string Profile_Dashboard_Save_Project_Label { get; }
    string Profile_Dashboard_Save_Project_Description { get; }
    Device.Misc.SupportsOPN Supports_OPN { get; }
    string OPN_Factory_Only_Explain { get; }
    PartWizardDashboardItemState Dashboard_Export_State();
    void Dashboard_Export();
  }

  public enum RecalcResult { Aborted, Completed }

  public enum UpdateType { CalcPlanAndForceSave, CalcPlan, RunDRC, RefreshDRC }

  public enum WizardActionMode { DesignOpened, EditFinished }

  public enum WizardDesignMode { NewDesign, Import, EditExisting, EVB, Sample }

  /// <summary>
  /// These members take page IDs as string tokens instead of the family's enum, so code outside the
  /// generic engine can query and navigate pages.
  /// </summary>
  public interface IPartWizardEngineBaggage
  {
    IPartWizardData Wizard_Data { get; }
    event Func<System.Windows.Controls.Control> DashboardRequested;
    bool Attempt_Return_To_Intro(Com.ValmeRix.Timing.WPF.Wizard.WizardExitHint hint);
    void Refresh_Header();
    string Format_Step_Caption(string page_id_token, object pll_id);

    event Action<string> DesignStatusTextChange;
    bool Enable_Write_To_EVB_Button { get; }
    void OnDesignNeedsSaveChange();
    void OnDesignNeedsWriteChange();
    void Goto_First_Configure_Page();
    bool Is_Configure_Step(string page_id_token);
    bool Is_Page_Enabled_In_Navigation_Popup(string desired_page_id_token);
    bool Show_Page_For_Each_PLL(string page_id_token);

    int? Simulate_Goto(PartWizardStepInfo step);
    bool Visited_Dashboard { get; }
    bool Visited_All_Config_Pages();
    System.Threading.Tasks.Task Recalc_Freq_Plan();
    IEnumerable<object> PLLs_Configurable_For_Page(string page_id_token);
  }

  public interface IPartWizardEngine : IPartWizardEngineBaggage, Com.ValmeRix.Timing.WPF.Wizard.IWizard, IActionSink<Com.ValmeRix.Timing.WPF.Windows.WindowAction>, System.Collections.IEnumerable
  {
    event EventHandler DeviceStateChange;
    event EventHandler DesignNeedsWriteChange;
    Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID Write_To_EVB_Button_ID { get; }
    ISingleDeviceDesignWithPlan Design_Common { get; }
    void Show_Dashboard(WizardActionMode action_mode);
    void Mark_Pages_Before_Last_Visited_As_Visited();
    CBProEmbeddedData Embedded { get; }
    bool Is_Profile { get; }
    bool Is_AccuTime { get; }
    bool Dashboard_Active { get; }
    void Show_Modal_Plan_Calc_Busy_If_Requested_By_Page();
    Com.ValmeRix.Timing.Device.WPF.Misc.SaveProjectResult Save_Design(bool broadcast, bool encrypt = true);
    Task<bool> Write_Design_To_EVB();
    DeviceState Device { get; }
    IPartFamilyWizardHelper Wizard_Helper { get; }
    void Reset_PLL_Index_To_First_Configured_PLL(string page_id_token);
    int Ignore_Design_Update_Requests { get; set; }
    Task Recalc_Freq_Plan_After_Action(Action action);
    Task<bool> Write_Design_To_EVB(ISingleDeviceDesignWithPlan design);
    Task<bool> Write_Design_To_EVB(ISingleDeviceDesignWithPlan design, Com.ValmeRix.Timing.Device.Common1.API.ICommonDeviceAPI1 api);
  }
  public interface IPartWizardData
  {
    IPartWizardEngine Wizard { get; }
    ISingleDeviceDesignWithPlan Design { get; }
    Com.ValmeRix.Timing.Device.Misc.PartID Part_ID { get; }
    Com.ValmeRix.Timing.Device.Misc.Part Part { get; }
    TimingApplicationID? Application_Id { get; set; }
    TimingFunctionID? Function_Id { get; set; }
    /// <summary>
    /// The PLL shown on a per-PLL page. The family helper's Next and Prev set it before each
    /// Simple_Goto and set it to null on other pages.
    /// </summary>
    object PLL_Tag { get; set; }
    bool Needs_Save { get; }
    bool Needs_Write { get; set; }
    DateTime? When_Last_Written { get; }
    DateTime? When_Last_Prompted_For_Write { get; set; }
    DateTime? When_Config_Last_Updated { get; }
    String Filename { get; }
    WizardDesignMode Design_Mode { get; }
    WizardActionMode Action_Mode { get; }
    bool Showing_OPN_Wizard { get; set; }
    List<Action> Unload_Actions { get; }
  }

  /// <summary>
  /// Adds the typed members PartFamilyWizardHelper uses. Its constraints match the helper's, so a
  /// helper can hold its engine directly.
  /// </summary>
  public interface IPartWizardEngine<TDesign, TAPI, TPageID> : IPartWizardEngine, IPartWizardEngineBaggage, Com.ValmeRix.Timing.WPF.Wizard.IWizard, IActionSink<Com.ValmeRix.Timing.WPF.Windows.WindowAction>, System.Collections.IEnumerable
    where TDesign : ISingleDeviceDesignWithPlan
    where TAPI : Com.ValmeRix.Timing.Device.Common1.API.ICommonDeviceAPI1
    where TPageID : struct
  {
    /// <summary>
    /// Shows a page without any PLL stepping of its own. The helper calls it after adjusting
    /// PLL_Tag.
    /// </summary>
    void Simple_Goto(TPageID page_id);
    TDesign Design { get; }
    /// <summary>
    /// The helper reads this to decide whether Next or Prev first steps through PLLs on the current
    /// page.
    /// </summary>
    TPageID Current_Page_ID { get; }
  }
}

namespace Com.ValmeRix.Timing.Device.Data
{
  /// <summary>
  /// Reports whether a plan component is ready for a frequency plan calculation.
  /// </summary>
  public interface IFrequencyPlanComponent
  {
    bool Ready_For_Calculation { get; }
  }
}
