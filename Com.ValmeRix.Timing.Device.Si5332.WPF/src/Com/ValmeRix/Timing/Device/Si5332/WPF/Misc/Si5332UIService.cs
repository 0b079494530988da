/*
 * Provides the Si5332 family's UI factories: the family ID, the wizard engine and helper, the EVB
 * GUI helper chosen by board type, the field-programmer helper, and export-window tabs. Arguments
 * arrive typed as shared interfaces and are cast to Si5332 design, API and board types, so each
 * factory expects Si5332 objects and throws InvalidCastException otherwise. The inherited Prefs,
 * typed by Si5332UIPrefs, supply the export tab's preferences.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using A;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Controls.ImportExport;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.WPF.NVMBurner;
using Com.ValmeRix.Timing.Device.WPF.NVMBurner.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Com.ValmeRix.Timing.WPF.Package.Si5332.PartWizard;
using Com.ValmeRix.Timing.Device.WPF.Windows;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    public class Si5332UIService : PartFamilyUIService<Si5332UIPrefs>
    {
        public Si5332UIService()
        {
        }

        public override PartFamilyID Part_Family_ID
        {
            // Si5332UI looks the service up by this same ID and casts the result to this class.
            get { return PartFamilyID.Si5332; }
        }

        public override IPartWizardEngine Create_Wizard(IWizardControl host, ISingleDeviceDesignWithPlan design, 
            PartWizardBridgeCore bridge, PartWizardEngineOptions opts)
        {
            return new PartWizardEngineCore<Si5332Design, Si5332API, Si5332WizardPageID>(host, (Si5332Design)design, bridge, opts);
        }

        public override IPartFamilyWizardHelper Create_Wizard_Helper(IPartWizardEngine wizard)
        {
            // The cast requires an engine with Si5332 type arguments, which is the kind
            // Create_Wizard builds.
            return new Si5332WizardHelper((IPartWizardEngine<Si5332Design, Si5332API, Si5332WizardPageID>)wizard);
        }

        public override IEVBGUIHelperWithPrefs Create_EVB_GUI_Helper(Device.API.IDUTEVBDeviceAPI device_api)
        {
            // A CEVB board gets the CEVB helper; any other board is cast to Si5332EEVB and throws
            // if it is a different type.
            if(device_api.EVB is Si5332CEVB)
                return new Si5332CEVBGUIHelper((Si5332API)device_api, (Si5332CEVB)device_api.EVB);

            return new Si5332EEVBGUIHelper((Si5332API)device_api, (Si5332EEVB)device_api.EVB);
        }

        public override Window Create_Custom_CEVB_Window(Device.API.IDUTEVBDeviceAPI api)
        {
            // Null is returned for every API.
            return null;
        }

        public override EVBGUIHelperForFieldProgrammerPart Create_FP_EVB_GUI_Helper(Device.Common1.IO.FieldProgrammerDeviceAPI fp_api,
            IEVBGUIHelperWithPrefs evb_gui_helper)
        {
            return new Si5332FieldProgrammerGUIHelper(fp_api, evb_gui_helper);
        }

        public override IEnumerable<ExportWindowTabInfo> Create_Export_Window_Custom_Tabs(ExportWindow window, ISingleDeviceDesignWithPlan design)
        {
            Si5332Design si5332_design = (Si5332Design)design;

            // The tab is added only when this check passes; otherwise the sequence is empty.
            if(ZRL.MZ(ZRL.UBL.Export_NVM_Tab_On_Export_Window, WXK.On))
            {
                Si5332NVMBurnExportTab control = new Si5332NVMBurnExportTab();
                // Passes the NVM_Export_Window object held in Prefs, which the preferences
                // serialize.
                control.BZ(window, si5332_design, Prefs.NVM_Export_Window);

                // Because the method is an iterator, nothing runs until the caller enumerates it,
                // and each enumeration builds a new tab control.
                yield return new ExportWindowTabInfo()
                {
                    Caption = "For NVM Burn",
                    Control = control,
                    Order = -1,
                };
            }
        }
    }
}
