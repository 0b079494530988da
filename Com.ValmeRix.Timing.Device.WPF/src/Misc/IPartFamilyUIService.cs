/*
 * Gathers what the UI needs from one part family: factories for its wizard and wizard helper, its
 * EVB windows and EVB GUI helpers, its export window tabs and text, and a power settings control.
 * It also holds hooks and decisions around writing a design to the DUT and around plan
 * recalculation on project open. Results chain by type: Create_Wizard_Helper takes the engine that
 * Create_Wizard returns, and Create_FP_EVB_GUI_Helper takes an IEVBGUIHelperWithPrefs such as
 * Create_EVB_GUI_Helper returns. Prefs is settable, next to the PrefsCreated event.
 */
using A;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.Misc
{
    public interface IPartFamilyUIService
    {
        bool EVB_Supports_DUT_Dump { get; }

        event EventHandler PrefsCreated;

        PartFamilyID Part_Family_ID { get; }
        IPartFamilyUIPrefs Prefs { get; set; }

        IPartWizardEngine Create_Wizard(IWizardControl              host, 
                                        ISingleDeviceDesignWithPlan design, 
                                        PartWizardBridgeCore        bridge,
                                        PartWizardEngineOptions     opts);
        IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard);
        void Before_DUT_Write(ISingleDeviceDesignWithPlan design);
        void After_DUT_Write(ISingleDeviceDesignWithPlan design);

        /// <summary>
        /// Receives the old plan and whether the plan changed, and returns one of the four
        /// PlanRecalcAction outcomes, from continuing the open to cancelling it. The
        /// hide_dashboard_status_action is handed in as an Action the implementation may invoke.
        /// </summary>
        PlanRecalcAction Handle_Plan_Recalc_Via_Project_Open(Window                      parent_window,
                                                             ISingleDeviceDesignWithPlan design, 
                                                             IFreqPlan                   old_plan,
                                                             bool                        plan_changed,
                                                             Action                      hide_dashboard_status_action);

        Window Create_Custom_CEVB_Window(IDUTEVBDeviceAPI api);
        Window Create_DUT_Dump_CEVB_Window(IDUTEVBDeviceAPI api);
        EngGUI.Misc.IEVBGUIHelperWithPrefs     Create_EVB_GUI_Helper(IDUTEVBDeviceAPI device_api);
        EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(FieldProgrammerDeviceAPI fp_api,
                                                                    EngGUI.Misc.IEVBGUIHelperWithPrefs evb_gui_helper);


        /// <summary>
        /// Returns its yes/no answer asynchronously, so callers must await it before writing.
        /// </summary>
        Task<bool> Allow_Design_Write(AllowDesignWriteOpts opts);
        string Create_Export_GUI_Intro(ISingleDeviceDesign design, StandardExportID export_id);

        IEstimatedPowerSettingsControl Create_Estimated_Power_Settings_Control();

        CrosstalkIndicatorVisibility Crosstalk_Indicator_Visibility(ISingleDeviceDesign design);
        /// <summary>
        /// Three export window hooks: custom tabs for the given window, then description lines and
        /// tool description lines as string sequences.
        /// </summary>
        IEnumerable<ExportWindowTabInfo> Create_Export_Window_Custom_Tabs(ExportWindow              window, 
                                                                          ISingleDeviceDesignWithPlan design);
        IEnumerable<string> Create_Export_Window_Description(ISingleDeviceDesignWithPlan design);

        IEnumerable<string> Create_Export_Window_Tool_Descriptions(ISingleDeviceDesignWithPlan design);
    }
    public enum SaveProjectResultID
    {
        Saved,
        Cancelled,
        Error
    }
    public enum PlanRecalcAction
    {
        ContinueOpen,
        ShowPlanChangedNoticeAndForceSave,
        CancelOpen,
        PromptToSave
    }

    public enum CrosstalkIndicatorVisibility
    {
        Always,
        CollapseIfOK,
        HideIfOK
    }
}
