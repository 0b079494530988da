using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.FieldProgrammer;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.FieldProgrammer {

  /// <summary>
  /// This class helps out a prgrammer's GUI in the below Si538x use cases.
  /// 
  ///   - the scan report
  ///   - non-info controls
  ///   - NVM burn/firmware dl control
  /// </summary>
  public class Si538xEVBGUIHelperForFieldProgrammerPart : EVBGUIHelperForFieldProgrammerPart {

    private Si538xAPIWrapper api_wrapper;

    /// <summary>
    /// Index 0 holds the chip part number and index 1 the design ID; Scan_Report addresses the
    /// slots by these positions, so keep the order in step with it.
    /// </summary>
    string[] Scan_Report_Labels = { "Chip:", "DESIGN_ID" };

    public Si538xEVBGUIHelperForFieldProgrammerPart(FieldProgrammerDeviceAPI api, IEVBGUIHelperWithPrefs evb_gui_helper) : base(api, evb_gui_helper) {
      api_wrapper = new Si538xAPIWrapper((API.IDUTEVBDeviceAPI)api);
    }

    /// <returns>the scan report labels</returns>
    public override IEnumerable<string> No_Scan_Labels() {
      return Scan_Report_Labels;
    }

    public override ScanReport Scan_Report() {
      ScanReport Z_device_config = new ScanReport(Scan_Report_Labels);
      // An unknown part ID is reported as an error without reading the ID settings, so the chip is
      // only queried once its part is known.
      if (api_wrapper.DUT.Part_ID == PartID.Unknown) {
        Z_device_config.Set_Error(0, "Unknown");
      } else {
        try {
          Z_device_config.Set_OK(0, api_wrapper.DUT.Read_ID_Settings().Part_Number);
        } catch {
          Z_device_config.Set_Error(0, "Unknown");
        }
      }
      // The design ID is read even when the part number failed, so each slot reports its own
      // result and one failure never hides the other.
      try {
        string id = api_wrapper.DUT.Read_DESIGN_ID();
        // A null or empty design ID still counts as a successful read and is shown as "(None)",
        // while an exception shows "Unknown".
        if (string.IsNullOrEmpty(id)) id = "(None)";
        Z_device_config.Set_OK(1, id);
      } catch {
        Z_device_config.Set_Error(1, "Unknown");
      }
      return Z_device_config;
    }

    public override Control Create_Control_Panel_Control() {
      return new EngGUI.Generic.Si538xEVBToolsControl((IEVBGUIHelper)this.EVB_GUI_Helper, (API.IDUTEVBDeviceAPI)this.API);
    }

    public override Control Create_Info_Panel_Control() {
      return new Si538xFieldProgrammerInfoControl(this.API);
    }

    public override Control Create_Status_Registers_Panel_Control() {

      return new EngGUI.Generic.Si538xEVBStatusRegisterControl((API.IDUTEVBDeviceAPI)this.API, this.EVB_GUI_Helper);
    }

    /// <summary>
    /// Use this to create 538x NVM Burn/Firmware Download
    /// 
    ///   - 538x has two kinds of field programmer firmware. Old and New.
    ///   - Old is what we have historically been able to use.
    ///   - Nw is what the 538x field programmer will use
    /// </summary>
    public override IFieldProgrammerNVMBurnControl Create_NVM_Burn_Control(Window owner, FieldProgrammerDeviceAPI api, FieldProgrammerDeviceFamily fp_device_family) {
      // P238X takes the standard NVM burn control, while P239X and P3431 share the firmware
      // download control, which receives the family ID.
      switch (fp_device_family.ID) {
        case FieldProgrammerDeviceFamilyID.Si538xStandard:    // old style
          return new Si538xFieldProgrammerStandardNvmBurnControl(owner, api);
        case FieldProgrammerDeviceFamilyID.Si5383Firmware:
        case FieldProgrammerDeviceFamilyID.Si5388Firmware:    // new style
          return new Si538xFieldProgrammerFirmwareDownloadControl(owner, api, fp_device_family.ID);
      }
      // Any other programmer family reaches this point and gets NotSupportedException instead of a
      // null control.
      throw new NotSupportedException();
    }

  }
}
