/*
 * Builds the three Si538x evaluation-board panels: clock control and divider tools, device status
 * and coarse phase adjust. Each is an EVBGUIPanel with a caption around one control, and each
 * factory passes its API and helper straight to that control's constructor.
 */
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic {
  public static class Si538xEVBGUI {
    public static EVBGUIPanel Create_Control_Panel(IEVBGUIHelper helper, Si538xAPI api) {
      return new EVBGUIPanel {
        Caption = "Clock Control and Divider Tools",
        Control = new Si538xEVBToolsControl(helper, api),
        HAlignment = System.Windows.HorizontalAlignment.Center
      };
    }
    /// <summary>
    /// This panel and the phase-adjust panel set Allow_DUT_Polling_When_Active; the tools panel
    /// leaves it at its default.
    /// </summary>
    public static EVBGUIPanel Create_Status_Register_Panel(Si538xAPI api, IEVBGUIHelperWithPrefs helper) {
      return new EVBGUIPanel {
        Caption = "Device Status",
        Control = new Si538xEVBStatusRegisterControl(api, helper),
        Allow_DUT_Polling_When_Active = true,
      };
    }
    public static EVBGUIPanel Create_Phase_Adjust_Panel(Si538xAPI api, IEVBGUIHelperWithPrefs helper) {
      return new EVBGUIPanel {
        Caption = "Coarse Phase Adjust",
        Control = new Si538xEVBPhaseAdjustControl(api, helper),
        Allow_DUT_Polling_When_Active = true,
      };
    }
  }
}
