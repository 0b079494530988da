/*
 * Adapts the field-programmer EVB GUI helper to Si55xx parts. The constructor wraps the API to
 * reach the DUT. The scan report checks that DUT's part ID, and the two panel factories hand the
 * shared Si55xx engineering controls casts of the base API and helper.
 */
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

using System.Collections.Generic;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.FieldProgrammer
{
  public class Si55xxEVBGUIHelperForFieldProgrammerPart
    : EVBGUIHelperForFieldProgrammerPart
  {
    public Si55xxEVBGUIHelperForFieldProgrammerPart(FieldProgrammerDeviceAPI api, IEVBGUIHelperWithPrefs evb_gui_helper) : base(api, evb_gui_helper) {
      // The field-programmer API must also implement IDUTEVBDeviceAPI, or this cast throws
      // InvalidCastException during construction.
      Wrapper = new Si55xxAPIWrapper((Device.API.IDUTEVBDeviceAPI)api);
    }

    private readonly Si55xxAPIWrapper Wrapper;
    /// <summary>
    /// No_Scan_Labels returns this empty array, and each ScanReport is created from it.
    /// </summary>
    private readonly string[] non_scan_labels = { };

    /// <inheritdoc/>
    public override IEnumerable<string> No_Scan_Labels() => non_scan_labels;

    /// <inheritdoc/>
    public override ScanReport Scan_Report() {
      ScanReport rpt = new(non_scan_labels);

      // Only an SI5508_10 part adds an error at index 0. Every other part gets a report with no
      // error set.
      if (Wrapper.DUT.Part_ID == PartID.SI5508_10) {
        rpt.Set_Error(0, Strings.Ld5vNLj5LaHQ);
      }

      return rpt;
    }

    /// <inheritdoc/>
    public override Control Create_Control_Panel_Control() => new Si55xxEVBToolsControl((IEVBGUIHelper)EVB_GUI_Helper, (Device.API.IDUTEVBDeviceAPI)API);

    /// <inheritdoc/>
    public override Control Create_Status_Registers_Panel_Control() => new StatusSnapshotEVBControl((Device.API.IDUTEVBDeviceAPI)API, EVB_GUI_Helper);
  }
}
