/*
 * Adapts the field programmer device API for the Si533x GUI. The API is wrapped once in the
 * constructor, and the scan report then reads the wrapped device's part ID. The status-register
 * panel is built from the base class's API and helper.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
namespace A
{
    public class Si533xFieldProgrammerPart : EVBGUIHelperForFieldProgrammerPart
    {
        private readonly Si533xAPIWrapper _apiWrapper;
        private readonly string[] _scanLabels = new[]
        {
            nameof(_scanLabels)
        };
        public Si533xFieldProgrammerPart(FieldProgrammerDeviceAPI api, IEVBGUIHelperWithPrefs helper) : base(api, helper)
        {
            this._apiWrapper = new Si533xAPIWrapper(api);
        }
        public override IEnumerable<string> No_Scan_Labels()
        {
            return _scanLabels;
        }
        public override ScanReport Scan_Report()
        {
            var e = new ScanReport(_scanLabels);
            // Slot 0 is the only entry in _scanLabels. An Unknown part ID marks it as an error,
            // and any other ID is shown as its enum text.
            if (_apiWrapper.DUT.Part_ID == Com.ValmeRix.Timing.Device.Misc.PartID.Unknown)
            {
                e.Set_Error(0, nameof(e));
            }
            else
            {
                e.Set_OK(0, _apiWrapper.DUT.Part_ID.ToString());
            }
            return e;
        }
        public override System.Windows.Controls.Control Create_Status_Registers_Panel_Control()
        {
            return new StatusRegistersControl(API, EVB_GUI_Helper);
        }
    }
}
