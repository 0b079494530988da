/*
 * Supplies a status and control registers panel to the family custom control base; the
 * part-specific panel comes from the helper's part EVB GUI helper, and the label is fixed.
 */
using Com.ValmeRix.Timing.Device.Misc;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer
{
    public class FieldProgrammerStatusRegistersControl : FieldProgrammerFamilyCustomControl
    {
        public FieldProgrammerStatusRegistersControl (FieldProgrammerEVBGUIHelper helper, IDUTEVBDeviceAPI api) : base(helper, api)
        {
        }

        protected override Control Create_Part_Control() => Helper.Part_EVB_GUI_Helper.Create_Status_Registers_Panel_Control();

        protected override string Get_Control_Label() => "Status/Control Registers";
    }
}
