/*
 * Holds small option and result types plus a generic base class for per-part-family UI services.
 * The base class creates its preferences object lazily the first time Prefs is read, then raises
 * PrefsCreated. It also gives default answers for each family hook: null windows, wizards or
 * helpers, empty export lists, and fixed export intro texts. A compatibility check decides whether
 * a design may be written to a DUT. Families derive from it and override only the hooks they need.
 */
#region "Using statements"    

using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using DevExpress.Xpf.Core;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Ookii.Dialogs.Wpf;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using System.Windows.Controls;
using System.Windows;
using Free.Misc;
using RegisterScript = Com.ValmeRix.Timing.Device.Misc.RegisterFileContents;
#endregion

namespace Com.ValmeRix.Timing.Device.WPF.Misc {
    /// <summary>
    /// Groups the arguments of Allow_Design_Write. The base implementation reads API and Design.
    /// </summary>
    public class AllowDesignWriteOpts {
        public IDUTEVBDeviceAPI API;
        public ISingleDeviceDesign Design;
        public Window Owner;
    }

    /// <summary>
    /// The typed variant of OpenDesignResult. Both inherit Project and the OpenFileResult members
    /// through OpenProjectResult.
    /// </summary>
    public class OpenDesignResult<TDesign> : OpenProjectResult where TDesign : ISingleDeviceDesign {

        public TDesign Design;
    }
    public class OpenDesignResult : OpenProjectResult {

        public ISingleDeviceDesign Design;
    }
    public class OpenRegisterScriptResult : OpenFileResult {

        public RegisterScript Script;
    }
    public class OpenSettingsScriptResult : OpenFileResult {

        public SettingsScript Script;
    }
    public class OpenProjectResult : OpenFileResult {

        public TimingProject Project;
    }
    /// <summary>
    /// TPrefs needs a public parameterless constructor, because the default Create_CBPro_Prefs
    /// builds it with new().
    /// </summary>
    public abstract class PartFamilyUIService<TPrefs> : IPartFamilyUIService where TPrefs : IPartFamilyUIPrefs, new() {

        public abstract PartFamilyID Part_Family_ID { get; }


        /// <summary>
        /// Stays null until Prefs is first read or a value is assigned through the interface
        /// setter.
        /// </summary>
        private TPrefs _Prefs;

        public TPrefs Prefs {
            // Creation runs at most once. The flag is set before the factory call and is never
            // cleared. A read made while the factory is still running gets null, and a later null
            // assignment is not refilled. If a value is assigned before the first read, creation
            // is skipped and PrefsCreated is never raised.
            get {
                if (_Prefs == null) {
                    if (!doing_initial_prefs_load) {
                        doing_initial_prefs_load = true;
                        // The field is assigned before the event fires, so handlers that read
                        // Prefs get the new instance.
                        _Prefs = Create_CBPro_Prefs();
                        Do_PrefsCreated();
                    }
                }
                return _Prefs;
            }
            private set => _Prefs = value;
        }


        private bool doing_initial_prefs_load;

        /// <summary>
        /// Factory hook for the first Prefs read. The base builds a default TPrefs.
        /// </summary>
        protected virtual TPrefs Create_CBPro_Prefs() {
            return new TPrefs();
        }

        IPartFamilyUIPrefs IPartFamilyUIService.Prefs {
            get => Prefs;
            // The cast throws InvalidCastException when the value is an IPartFamilyUIPrefs of a
            // type other than TPrefs.
            set => Prefs = (TPrefs)value;
        }

        public event EventHandler PrefsCreated;

        #region Virtual stuff

        /// <summary>
        /// Families that override this to return true are expected to also override
        /// Create_DUT_Dump_CEVB_Window.
        /// </summary>
        public virtual bool EVB_Supports_DUT_Dump => false;

        public virtual IPartWizardEngine Create_Wizard (Com.ValmeRix.Timing.WPF.Wizard.IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts) => null;

        public virtual IPartFamilyWizardHelper Create_Wizard_Helper (IPartWizardEngine wizard) => null;

        public virtual void Before_DUT_Write (ISingleDeviceDesignWithPlan design) { }

        public virtual void After_DUT_Write (ISingleDeviceDesignWithPlan design) { }

        /// <summary>
        /// Only plan_changed decides the base result; the window, design, old plan and status
        /// action are not read. For example, true gives ShowPlanChangedNoticeAndForceSave and false
        /// gives ContinueOpen.
        /// </summary>
        public virtual PlanRecalcAction Handle_Plan_Recalc_Via_Project_Open (
            System.Windows.Window parent_window,
            ISingleDeviceDesignWithPlan design,
            Device.FrequencyPlan.IFreqPlan old_plan,
            bool plan_changed, System.Action hide_dashboard_status_action) {
            return plan_changed ? PlanRecalcAction.ShowPlanChangedNoticeAndForceSave : PlanRecalcAction.ContinueOpen;
        }

        public virtual System.Windows.Window Create_Custom_CEVB_Window (IDUTEVBDeviceAPI api) => null;

        /// <summary>
        /// If EVB supports Dump (according to EVB_Supports_DUT_Dump), then this should return a window which supports 
        /// reading the DUT's registers.
        /// </summary>
        public virtual System.Windows.Window Create_DUT_Dump_CEVB_Window (IDUTEVBDeviceAPI api) => null;

        /// <summary>
        /// No default exists. Any family whose EVB GUI is requested must override this, or the call
        /// throws.
        /// </summary>
        public virtual Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper (IDUTEVBDeviceAPI device_api) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Wraps the field programmer API together with an existing EVB GUI helper, so the part
        /// behind a field programmer reuses that helper.
        /// </summary>
        public virtual Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper (
            Common1.IO.FieldProgrammerDeviceAPI fp_api,
            Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.IEVBGUIHelperWithPrefs evb_gui_helper) {
            return new Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc.EVBGUIHelperForFieldProgrammerPart(fp_api, evb_gui_helper);
        }

        /// <summary>
        /// Shows an error dialog naming the part and the EVB's short board label, then returns
        /// false, when the design reports it cannot be written to the DUT behind opts.API.
        /// Otherwise it returns true.
        /// </summary>
        public virtual async Task<bool> Allow_Design_Write (AllowDesignWriteOpts opts) {
            if (!opts.Design.Is_Device_Compatible_For_DUT_Write(opts.API)) {
                MessageWindow.Do_Show_Error_Dialog($"Failed to write to {opts.Design.Part_Name} part in EVB " +
                    $"{opts.API.Board_Label_Short}: unsupported part. Note that the " +
                    "register bank may be incompatible", "Write Failure");
                return false;
            }
            return true;
        }

        /// <summary>
        /// Handles only the Registers and Settings export IDs, with the design's part name spliced
        /// into the text. Any other ID falls through to NotSupportedException.
        /// </summary>
        public virtual string Create_Export_GUI_Intro (ISingleDeviceDesign design, StandardExportID export_id) {
            switch (export_id) {
                case StandardExportID.Registers:
                    return "Click Export below to save the " + design.Part_Name + " design as a device-level " +
                           "register script file (.txt). The register script also includes the EVB TICS " +
                           "register preamble and settings (if applicable). This format is supported in TICS Pro, and it can also " +
                           "be converted to SiXG via SiXG Pro's Register Import command.";
                case StandardExportID.Settings:
                    return "Click Export below to save " + design.Part_Name + " design as a TICS Pro " +
                           "readable settings file (.silabsettings). " +
                           "This file can be loaded with the Import command.";
            }
            throw new NotSupportedException();
        }


        public virtual Com.ValmeRix.Timing.Device.WPF.Controls.IEstimatedPowerSettingsControl Create_Estimated_Power_Settings_Control () {
            return new EstimatedPowerSettingsControl();
        }

        /// <summary>
        /// By default the crosstalk indicator shows for every design.
        /// </summary>
        public virtual CrosstalkIndicatorVisibility Crosstalk_Indicator_Visibility (ISingleDeviceDesign design) {
            return CrosstalkIndicatorVisibility.Always;
        }

        /// <summary>
        /// The base returns an empty array rather than null, so callers can enumerate the result
        /// without a null check. The same holds for the next two hooks.
        /// </summary>
        public virtual IEnumerable<ExportWindowTabInfo> Create_Export_Window_Custom_Tabs (Windows.ExportWindow window, ISingleDeviceDesignWithPlan design) {
            return new ExportWindowTabInfo[] { };
        }

        public virtual IEnumerable<string> Create_Export_Window_Description (ISingleDeviceDesignWithPlan design) {
            return new string[] { };
        }

        public virtual IEnumerable<string> Create_Export_Window_Tool_Descriptions (ISingleDeviceDesignWithPlan design) {
            return new string[] { };
        }

        #endregion

        #region Private methods

        /// <summary>
        /// The null-conditional call makes this a no-op when nothing has subscribed.
        /// </summary>
        private void Do_PrefsCreated () => PrefsCreated?.Invoke(this, new EventArgs());

        #endregion
    }
}
