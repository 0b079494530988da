/*
 * Supplies the Si5332 pieces of the field-programmer GUI: a two-row scan report, the info, control
 * and status panels, and the NVM burn control. A wrapper built in the constructor around the
 * field-programmer API reads the part ID, ID settings and design ID for the report. The panels
 * receive the raw API or the EVB GUI helper instead. The label array fixes the report rows, so row
 * 0 is the part number and row 1 is the design ID.
 */
using A;
using System.Collections.Generic;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Window = System.Windows.Window;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.Windows.Plot;
using Com.ValmeRix.Timing.Device;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Misc
{
    public class Si5332FieldProgrammerGUIHelper : EVBGUIHelperForFieldProgrammerPart
    {
        private Si5332APIWrapper API_Wrapper;

        /// <summary>
        /// Scan_Report addresses rows by index in this order, so adding or reordering labels means
        /// moving its Set_OK and Set_Error indices too.
        /// </summary>
        private string[] NO_SCAN_LABELS = new string[] { "Part Number:", "Design ID:" };

        public Si5332FieldProgrammerGUIHelper(FieldProgrammerDeviceAPI api, IEVBGUIHelperWithPrefs evb_gui_helper) : 
            base(api, evb_gui_helper)
        {
            API_Wrapper = new Si5332APIWrapper(api);
        }

        /// <summary>
        /// The same array instance is returned each time, so a caller that changes it changes the
        /// labels for later reports.
        /// </summary>
        public override IEnumerable<string> No_Scan_Labels()
        {
            return NO_SCAN_LABELS;
        }

        public override ScanReport Scan_Report()
        {
            ScanReport ret = new ScanReport(NO_SCAN_LABELS);

            // An Unknown part ID is reported as an error without reading the ID settings;
            // otherwise row 0 gets the part number from those settings.
            if(API_Wrapper.DUT.Part_ID == PartID.Unknown)
            {
                ret.Set_Error(0, "UNKNOWN IN MCU FW");
            }
            else
            {
                ret.Set_OK(0, API_Wrapper.DUT.Read_ID_Settings().Part_Number);
            }

            // The design ID read has its own try, so a failure marks only row 1 as an error and
            // leaves row 0 as already set. Any exception is caught. A null or empty ID still
            // counts as OK and is shown as "No DESIGN_ID".
            try
            {
                string design_id = API_Wrapper.DUT.Read_DESIGN_ID();
                if(string.IsNullOrEmpty(design_id))
                    design_id = "No DESIGN_ID";
                ret.Set_OK(1, design_id);
            }
            catch
            {
                ret.Set_Error(1, "UNKNOWN IN MCU FW");
            }

            return ret;
        }

        public override Control Create_Info_Panel_Control()
        {
            return new Si5332FieldProgrammerInfoPanel(API);
        }

        public override Control Create_Control_Panel_Control()
        {
            return new Com.ValmeRix.Timing.WPF.OS.Device.Si5338_Si5332.Debugging_and_Forensics_Control(EVB_GUI_Helper, API, false);
        }

        public override Control Create_Status_Registers_Panel_Control()
        {
            // The API is cast to IDUTEVBDeviceAPI, so an API without that interface throws
            // InvalidCastException here.
            return new Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls.LOLMasterControl(EVB_GUI_Helper, (IDUTEVBDeviceAPI)API);
        }

        public override IFieldProgrammerNVMBurnControl Create_NVM_Burn_Control(Window owner, FieldProgrammerDeviceAPI api,
            FieldProgrammerDeviceFamily fp_device_family)
        {
            // The control is built from owner and api alone.
            return new Com.ValmeRix.Timing.Device.Si5332.WPF.FieldProgrammer.Si5332FieldProgrammerNVMBurnControl(owner, api);
        }
    }
}
