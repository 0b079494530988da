/*
 * Plugs the Si55xx family into the part-family UI framework. It creates a wizard engine and helper
 * typed to Si55xxDesign, Si55xxAPI and Si55xxWizardPageID, and picks an EVB GUI helper by board
 * type. It also builds the field-programmer helper, supplies extra export-window tabs, and lets a
 * project open continue after a plan recalc. Create_Wizard_Helper expects the engine that
 * Create_Wizard produces.
 */
#nullable disable
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.DeviceExportLanguage;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Controls.FieldProgrammer;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Collections.Generic;
using System.Windows;
using Si55xxPartFamilyWizardHelper = Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro.Si55xxPartWizardHelper;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
    public class Si55xxPartFamilyUIService
      : PartFamilyUIService<Si55xxUIPrefs>
    {
        public Si55xxPartFamilyUIService() { }

        public override PartFamilyID Part_Family_ID => PartFamilyID.Si55xx;

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, PartWizardBridgeCore bridge, PartWizardEngineOptions opts) {
            // The design must be an Si55xxDesign. Any other type makes the cast throw
            // InvalidCastException.
            return new PartWizardEngineCore<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID>(host, (Si55xxDesign)design, bridge, opts);
        }

        /// <summary>
        /// The cast only succeeds for an engine with the Si55xx type arguments, such as the one
        /// Create_Wizard returns.
        /// </summary>
        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard) => new Si55xxPartFamilyWizardHelper((IPartWizardEngine<Si55xxDesign, Si55xxAPI, Si55xxWizardPageID>)wizard);

        public override IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper(Device.API.IDUTEVBDeviceAPI device_api) {
            Device.IO.BoardTypeID bt = device_api.Board_Type;
            // Only CEVB1 and Engineering boards are handled. Any other board type throws
            // NotImplementedException.
            switch (bt) {
                case Device.IO.BoardTypeID.CEVB1:
                    var api = (Si55xxAPI)device_api;
                    // The CEVB helper receives the API and the API's own EVB object.
                    return new EngGUI.CEVB.Si55xxCEVBGUIHelper(api, api.EVB);
                case Device.IO.BoardTypeID.Engineering:
                    // The Engineering board's EVB must be an Si55xxEEVB, or the cast throws.
                    return new EngGUI.EEVB.Si55xxEEVBGUIHelper((Si55xxAPI)device_api, (IO.Si55xxEEVB)device_api.EVB);
                default:
                    throw new NotImplementedException();
            }
        }

        public override EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(Device.Common1.IO.FieldProgrammerDeviceAPI fp_api, IEVBGUIHelperWithPrefs evb_gui_helper) => new FieldProgrammer.Si55xxEVBGUIHelperForFieldProgrammerPart(fp_api, evb_gui_helper);

        /// <summary>
        /// As an iterator, this builds each tab lazily as the caller enumerates, and each casts the
        /// design to IPySingleDeviceDesignWithPlan only then. Every tab gets Order -1. For example,
        /// a design supporting both Bootfiles and Burnfiles with the factory-only flag off yields
        /// two tabs, while turning the flag on yields four.
        /// </summary>
        public override IEnumerable<ExportWindowTabInfo> Create_Export_Window_Custom_Tabs(ExportWindow window, ISingleDeviceDesignWithPlan design) {
            if (design.Meta.Supports_Export(StandardExportID.Bootfiles)) {
                var c = new ExportPythonDataControl();
                c.Bind(window, (IPySingleDeviceDesignWithPlan)design, PyProgrammingFileCategory.Boot, window.Prefs.Py_Bootfile);
                yield return new ExportWindowTabInfo() { Caption = Strings.Ofb2doq80INW, Control = c, Order = -1 };
            }
            if (design.Meta.Supports_Export(StandardExportID.Burnfiles)) {
                var c = new ExportPythonDataControl();
                c.Bind(window, (IPySingleDeviceDesignWithPlan)design, PyProgrammingFileCategory.Burn, window.Prefs.Py_Burnfile);
                yield return new ExportWindowTabInfo() { Caption = Strings.Export_Burnfile_Caption, Control = c, Order = -1 };
            }
            // The static factory-only flag adds two tabs, a factory-only script export and a
            // planner comparison.
            if (ExportScriptOptions.ShowFactoryOnlyScript) {
                var c = new ExportPythonFactoryOnlyControl();
                c.Bind(window, (IPySingleDeviceDesignWithPlan)design);
                yield return new ExportWindowTabInfo() { Caption = Strings.P0JhjqFAN_g, Control = c, Order = -1 };

                var cmp = new ExportPythonPlannerCompareControl();
                // The comparison control is bound to the design's Other_Filename as well as the
                // design.
                cmp.Bind(window, (IPySingleDeviceDesignWithPlan)design, design.Other_Filename);
                yield return new ExportWindowTabInfo() { Caption = Strings.I4jobAb8WLjx, Control = cmp, Order = -1 };
            }
        }

        /// <summary>
        /// Ignores every argument and always returns ContinueOpen.
        /// </summary>
        public override PlanRecalcAction Handle_Plan_Recalc_Via_Project_Open(Window parent_window, ISingleDeviceDesignWithPlan design, IFreqPlan old_plan, bool plan_changed, Action hide_dashboard_status_action) => PlanRecalcAction.ContinueOpen;
    }
}
