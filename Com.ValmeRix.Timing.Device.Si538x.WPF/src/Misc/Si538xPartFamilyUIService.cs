/*
 * Supplies the Si538x-specific pieces that the generic part-family UI service asks for: the wizard
 * engine and its helper, EVB GUI helpers chosen by board type, a DUT dump window, export-window
 * tabs and descriptions, and the decision on recalculating a plan when a project is opened. Most
 * members cast the generic design or device API they receive to its Si538x type, so callers must
 * pass Si538x objects or the cast throws. Preferences come from the inherited Prefs, typed as
 * Si538xUIPrefs. Several members only delegate to the base class or to Si538xUIUtils.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.CBPro;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.FrequencyPlan.Misc;
using Com.ValmeRix.Timing.Device.General.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.EEVB;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.GUI.Synth;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.EEVB;
using Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Si538x.WPF.FrequencyPlan.GUI.Synth;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.Controls.Inputs.Synthesizer;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Misc
{
    public class Si538xPartFamilyUIService : PartFamilyUIService<Si538xUIPrefs>
    {
        public Si538xPartFamilyUIService() { }

        /// <summary>
        /// Always true, but Create_DUT_Dump_CEVB_Window can still return null when the DUT is not
        /// an Si538xDUT.
        /// </summary>
        public override bool EVB_Supports_DUT_Dump
        {
            get
            {
                return true;
            }
        }


        public override PartFamilyID Part_Family_ID => PartFamilyID.Si538x_4x;


        public override CrosstalkIndicatorVisibility Crosstalk_Indicator_Visibility(ISingleDeviceDesign design)
        {
            Si538xDesign si538x_design = (Si538xDesign) design;

            // P-like grades always show the crosstalk indicator; every other grade uses HideIfOK.
            if (si538x_design.Meta.Is_P_Like_Grade)
                return CrosstalkIndicatorVisibility.Always;
            else
                return CrosstalkIndicatorVisibility.HideIfOK;
        }


        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            // The engine is built with the Si538xDesign, Si538xAPI and Si538xWizardPageID type
            // arguments, which Create_Wizard_Helper's cast requires.
            return new PartWizardEngineCore<Si538xDesign, Si538xAPI, Si538xWizardPageID>(host, (Si538xDesign) design, bridge, opts);
        }


        /// <summary>
        /// The cast succeeds only for an engine with exactly those three type arguments, such as
        /// the one Create_Wizard returns.
        /// </summary>
        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard) => new A.Si538xWizardHelper((IPartWizardEngine<Si538xDesign, Si538xAPI, Si538xWizardPageID>)wizard);


        /// <summary>
        /// Only one path departs from the base handling: the design has Device_Has_RevB_Px_Mx_Bug,
        /// its Version is below 2, an old plan exists, and Has_Frac_Px_Or_Mx is true for either
        /// plan. For example, a Version 1 design with the bug, a non-null old plan and a new plan
        /// with Has_Frac_Px_Or_Mx true opens the window, while the same design at Version 2 goes
        /// straight to the base.
        /// </summary>
        public override PlanRecalcAction Handle_Plan_Recalc_Via_Project_Open(Window parent_window, ISingleDeviceDesignWithPlan _design, IFreqPlan _old_plan, bool plan_changed, System.Action hide_dashboard_status_action)
        {
            Si538xDesign design = (Si538xDesign) _design;

            Si538xFreqPlan old_plan = (Si538xFreqPlan)_old_plan;
            Si538xFreqPlan new_plan = design.Plan;

            // First lets deal with the easy case where we don't need any actions because this CBPro version
            // has the correct register settings.

            if (   ! design.Device_Has_RevB_Px_Mx_Bug
                || design.Version >= 2
               )
            {
                return base.Handle_Plan_Recalc_Via_Project_Open(parent_window, design, old_plan, plan_changed, hide_dashboard_status_action);
            }

            // A null old plan short-circuits to false, so new_plan is not queried and the base
            // handling applies.
            bool is_revb_px_mx = old_plan != null   &&   (   old_plan.Has_Frac_Px_Or_Mx() || new_plan.Has_Frac_Px_Or_Mx()   );

            if (! is_revb_px_mx)
            {
                return base.Handle_Plan_Recalc_Via_Project_Open(parent_window, design, old_plan, plan_changed, hide_dashboard_status_action);
            }

            // On this path the callback is invoked unconditionally, so it must be non-null here.
            hide_dashboard_status_action();

            Si538xRevBPxMxBugPlanUpgradedActionWindow planner_window = new Si538xRevBPxMxBugPlanUpgradedActionWindow(design, old_plan);
            // Setting Owner makes the modal window belong to the parent, so WPF keeps it above
            // that window.
            planner_window.Owner = parent_window;

            bool? dlg_result = planner_window.ShowDialog();

            // The result comes from the window's Action property, not from the dialog result.
            return planner_window.Action;
        }


        public override IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper(IDUTEVBDeviceAPI device_api)
        {
            // Board types E, C, Oscar_ext and Oscar_int are handled; any other value throws
            // NotImplementedException.
            switch (device_api.Board_Type)
            {
                case BoardTypeID.E:
                {
                    // The E board needs its EVB cast to Si538xEEVB, while the three boards below
                    // share the CEVB helper built from api.EVB.
                    return new Si538xEEVBGUIHelper((Si538xAPI)device_api, (Si538xEEVB)device_api.EVB);
                }
                case BoardTypeID.C:
                case BoardTypeID.Oscar_ext:
                case BoardTypeID.Oscar_int:
                {
                    Si538xAPI api = (Si538xAPI)device_api;

                    return new Si538xCEVBGUIHelper(api, api.EVB);
                }
                default:
                {
                    throw new System.NotImplementedException();
                }
            }

        }


        public override Window Create_DUT_Dump_CEVB_Window(IDUTEVBDeviceAPI api)
        {
            // A null DUT also fails the `is` test, so callers must handle a null window.
            if (! (api.DUT is Si538xDUT))
            {
                return null;
            }
            else
            {
                // The window receives the stored Create_DUT_Dump preferences.
                return new Si538xCreateDUTDumpWindow(api, Prefs.Create_DUT_Dump, true);
            }
        }


        public override EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(FieldProgrammerDeviceAPI fp_api, IEVBGUIHelperWithPrefs evb_gui_helper) => new Si538xEVBGUIHelperForFieldProgrammerPart(fp_api, evb_gui_helper);


        public override Task<bool> Allow_Design_Write(AllowDesignWriteOpts opts)
        {
            return Si538xUIUtils.Allow_Design_Write(opts);
        }


        public override IEstimatedPowerSettingsControl Create_Estimated_Power_Settings_Control()
        {
            return new EstimatedPowerSettingsControl2();
        }



        /// <summary>
        /// As an iterator, it creates and binds the control only when the caller enumerates the
        /// result. It yields a single Firmware tab for firmware-based designs and an empty sequence
        /// for all others.
        /// </summary>
        public override IEnumerable<ExportWindowTabInfo> Create_Export_Window_Custom_Tabs(ExportWindow window, ISingleDeviceDesignWithPlan design)
        {
            Si538xDesign _design = (Si538xDesign)design;

            if (_design.Meta.Is_Firmware_Based)
            {
                ExportFirmwareControl ctrl = new ExportFirmwareControl();
                ctrl.Bind(window, _design, window.Prefs.Firmware, design.Other_Filename);

                yield return new ExportWindowTabInfo()
                {
                    Caption = "Firmware",
                    Control = ctrl,
                    Order = -1,
                };
            }
        }

        /// <summary>
        /// Always yields exactly one string, and a null design gets the plain description because
        /// the cast passes null through.
        /// </summary>
        public override IEnumerable<string> Create_Export_Window_Description(ISingleDeviceDesignWithPlan design)
        {
            Si538xDesign _design = (Si538xDesign)design;

            if (   _design != null
                && _design.Meta.Supports_FOTF_Tool()
               )
            {
                yield return "Export description (FOTF)";
                // Stops here so the plain description is not yielded as a second string.
                yield break;
            }

            yield return "Export description";
        }


        /// <summary>
        /// Yields zero to three strings in a fixed order. A firmware-based design with FOTF support
        /// yields "Firmware-based device", the FOTF entry and "Firmware", in that order.
        /// </summary>
        public override IEnumerable<string> Create_Export_Window_Tool_Descriptions(ISingleDeviceDesignWithPlan design)
        {
            Si538xDesign _design = (Si538xDesign)design;

            bool is_firmware_based = _design.Meta.Is_Firmware_Based;

            if (is_firmware_based)
            {
                yield return "Firmware-based device";
            }

            if (_design.Meta.Supports_FOTF_Tool())
            {
                yield return "Frequency on Time Fault (FOTF)";
            }

            if (is_firmware_based)
            {
                yield return "Firmware";
            }
        }
    }
}
