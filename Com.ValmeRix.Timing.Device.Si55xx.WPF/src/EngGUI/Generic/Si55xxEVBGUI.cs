/*
 * Builds the engineering-board GUI panels for the Si55xx family. Each static factory wraps one
 * control in an EVBGUIPanel with a localized caption and layout flags. The generic API panel first
 * binds its control to the board's MSPI channel and a saved preference, then wraps it.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic
{
  public static class Si55xxEVBGUI
  {
    public static EVBGUIPanel Create_Control_Panel(IEVBGUIHelper helper, Si55xxAPI api) => new()
    {
      Caption = Strings.Za74uNOt2lRI,
      Control = new Si55xxEVBToolsControl(helper, api),
      HAlignment = HorizontalAlignment.Center
    };

    /// <summary>
    /// Stretches in both directions without a scroll viewer, so the status control must size
    /// itself, and DUT polling stays allowed while the panel is active.
    /// </summary>
    public static EVBGUIPanel Create_Status_Register_Panel(Si55xxAPI api, IEVBGUIHelperWithPrefs helper) => new()
    {
      Caption = Strings.Zybuf30oZDHM,
      Control = new StatusSnapshotEVBControl(api, helper),
      Allow_DUT_Polling_When_Active = true,
      Put_In_Scrollviewer = false,
      HAlignment = HorizontalAlignment.Stretch,
      VAlignment = VerticalAlignment.Stretch
    };

    public static EVBGUIPanel Create_Generic_API_Panel(Si55xxAPI api, IEVBGUIHelperWithPrefs helper) {
      GenericAPICallsControl c = new();
      // Binding happens before the panel is built, so the control is already tied to api.EVB.MSPI
      // and the Generic_API_Call preference when shown.
      c.Bind(api.EVB.MSPI, helper.Prefs.Generic_API_Call);

      return new EVBGUIPanel()
      {
        Caption = Strings.Za74uNOt2lRI,
        Control = c,
        Allow_DUT_Polling_When_Active = true,
        Put_In_Scrollviewer = true,
      };
    }
  }
}
