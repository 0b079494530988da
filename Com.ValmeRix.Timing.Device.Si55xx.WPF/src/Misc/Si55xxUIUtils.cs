/*
 * Shared helpers for Si55xx WPF windows and controls. They look up the registered Si55xx UI
 * service and its prefs, bind clock and output controls inside a panel to a design, prompt for a
 * firmware file, and build tooltip text from localized strings.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Misc;

using Microsoft.Win32;

using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Misc
{
  /// <summary>
  /// Class for holding common stuff for Si55xx.WPF-based windows/controls.
  /// </summary>
  public static class Si55xxUIUtils
  {
    /// <summary>
    /// Built once at type initialization from three localized parts, with a blank line between each
    /// pair.
    /// </summary>
    public static readonly string LOL_Auto_Set_Tooltip = Strings.Zyc7VeCCfZ0Q +
      Environment.NewLine + Environment.NewLine +
      Strings.Zycdj0h9He7Q + Environment.NewLine + Environment.NewLine + Strings.S8ghGwbbYYBJ;

    /// <summary>
    /// Throws InvalidCastException if the service registered for Si55xx is not an
    /// Si55xxPartFamilyUIService.
    /// </summary>
    public static Si55xxPartFamilyUIService Service => (Si55xxPartFamilyUIService)Device.WPF.Misc.PartFamilyUIServices.Service(Device.Misc.PartFamilyID.Si55xx);

    public static Si55xxUIPrefs Prefs => Service.Prefs;

    public static void Bind_Clock_Controls(Si55xxDesign design, Panel parent_panel) {
      Device.WPF.Misc.TimingUIUtils.Bind_Clock_Controls(design, parent_panel);
      // The cast to ISingleDeviceDesign makes the compiler choose the overload for that interface,
      // so controls are bound through both overloads.
      Device.WPF.Misc.TimingUIUtils.Bind_Clock_Controls((Device.Data.ISingleDeviceDesign)design, parent_panel);
    }

    public static void Bind_Output_Controls(Si55xxDesign design, Panel parent_panel) {
      // Clock controls are bound first, then each Si55xxOutputDriverOverviewToolTip found under
      // the panel is configured with the design.
      Bind_Clock_Controls(design, parent_panel);

      foreach (var c in Timing.WPF.Misc.UIUtils.Find_Controls<Controls.Config.Outputs.Si55xxOutputDriverOverviewToolTip>(new FrameworkElement[] { parent_panel }))
        c.Configure(design);
    }

    #region Firmware-Related Functions

    /// <summary>
    /// Displays an Open File dialog box asking for a firmware file.
    /// </summary>
    /// <returns>Empty string if canceled, or full path to the file otherwise.</returns>
    public static string Prompt_For_Firmware_File() {
      OpenFileDialog ofd = new() { Title = Strings.GMkMOqxFAfC8, Filter = Strings.B_bKQylkyFZL };
      // A null or false dialog result both map to the empty string.
      bool? r = ofd.ShowDialog2(null);
      return r.GetValueOrDefault(false) ? ofd.FileName : string.Empty;
    }
    #endregion

    public static string Driver_Tooltip(Si55xxDesign design) {
      var pn = design.Part_Name;
      var num_outs = design.Part.Num_Outputs;
      // Twice the output count, so for example 4 outputs put 8 in the tooltip text.
      var mod_ind_out_ct = num_outs * 2;

      return Strings.ZRRpGT5w_6hC + pn + Strings.Z2VptLyl7bnC + num_outs + Strings.Z7v0aSCH5BLW + mod_ind_out_ct + Strings.ZDSKMh7dUexC;
    }
  }
}
