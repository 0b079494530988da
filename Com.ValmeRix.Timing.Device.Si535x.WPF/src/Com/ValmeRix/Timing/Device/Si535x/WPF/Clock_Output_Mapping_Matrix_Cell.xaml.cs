/*
 * Displays one clock output of an Si535x design inside a mapping grid. Set_Output_Name looks up
 * the output's config by name and hides the cell when the package cannot have that output. It
 * shows "Disabled" for a disabled output and otherwise fills the frequency and FSEL labels through
 * Init_FSEL and Refresh_Detail. FSEL_Changed later takes the asserted states of the two
 * frequency-select pins and greys whichever of the two shown frequencies is not selected. Both
 * calls share the config and pin fields, so Set_Output_Name has to run first.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Media;


using Com.ValmeRix.Timing.Misc;

using Com.ValmeRix.Timing.WPF.Misc;

using DevExpress.Xpf.Core;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;

using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF
{
  /// <summary>
  /// Interaction logic for Clock_Output_Mapping_Matrix_Cell.xaml
  /// </summary>
  internal partial class Clock_Output_Mapping_Matrix_Cell: UserControl
  {
    #region private data
    /// <summary>
    /// Output config matched by name; it becomes null when no name matches, and FSEL_Changed then
    /// returns early.
    /// </summary>
    Si535xClockOutputConfig oc_config;
    /// <summary>
    /// The FSEL pin that drives this output; it keeps its previous value when Init_FSEL finds
    /// neither flag or is skipped.
    /// </summary>
    PinControlledFunction pin_controlled_function;
    #endregion

    #region constructor
    public Clock_Output_Mapping_Matrix_Cell()
    {
      InitializeComponent();
    }
    #endregion

    #region public methods
    public void Set_Output_Name
      (
      Si535xDesign design,
      string name,
      int index)
    {
      // Names are matched exactly; if several outputs share a name, the first one wins.
      this.oc_config = design.Config.Outputs.Items.FirstOrDefault(x => x.Name == name);

      // With no match, the cell's visibility and texts stay as an earlier call left them.
      if (oc_config == null) return;

      // The 28-QFN package shows only Index 0 to 3, so Index 4 collapses the cell; 20-QFN shows 0
      // to 2; other package types show every output.
      if (design.Config.Package_Type == Si535xPackageType._28_QFN &&
        oc_config.Index > 3)
      {
        Visibility = Visibility.Collapsed;
        return;
      }

      if (design.Config.Package_Type == Si535xPackageType._20_QFN &&
        oc_config.Index > 2)
      {
        Visibility = Visibility.Collapsed;
        return;
      }

      // A cell collapsed by an earlier call becomes visible again here.
      Visibility = Visibility.Visible;

      OutputName.Text = oc_config.User_Name;

      if (oc_config.Mode == ClockConfigMode.Disabled)
      {
        FselGrid.Visibility = Visibility.Collapsed;
        OutputDiv.Visibility = Visibility.Collapsed;
        Freq.Text = "Disabled";
        
        Freq.Set_Grid_Colspan(2);

        freq_fsel0.Text = Unset_String;
        freq_fsel1.Text = Unset_String;
        // Returning here skips Init_FSEL, so pin_controlled_function keeps whatever value it had
        // before.
        return;
      }


      // Init_FSEL sets the frequency texts and visibilities first, then Refresh_Detail sets
      // freq_fsel1.
      Init_FSEL();

      Refresh_Detail();
    }

    public void FSEL_Changed(bool fsel0, bool fsel1)
    {
      // Collapsed cells and cells with no bound output are skipped before oc_config is read.
      if (Visibility == Visibility.Collapsed || oc_config == null) return;

      // Styles are reset on every call so earlier greying does not linger; non-FSEL outputs stay
      // black.
      OutputDiv.FontWeight = FontWeights.Normal;
      OutputDiv.Foreground = Brushes.Black;
      
      Freq.FontWeight = FontWeights.Normal;
      Freq.Foreground = Brushes.Black;

      if (oc_config.Is_Fsel)
      {
        // If the pin function matches neither select, b stays false, leaving Freq black and
        // OutputDiv grey; with Frequency_Select_0 and fsel0 true, OutputDiv is black and Freq
        // grey.
        bool b = false;

        if (pin_controlled_function == PinControlledFunction.Frequency_Select_0)
        {
          b = fsel0;
        }
        else if (pin_controlled_function == PinControlledFunction.Frequency_Select_1)
        {
          b = fsel1;
        }


        if (b)
        {
          OutputDiv.Foreground = Brushes.Black;
          Freq.Foreground = Brushes.LightGray;
        }
        else
        {
          OutputDiv.Foreground = Brushes.LightGray;
          Freq.Foreground = Brushes.Black;
        }
      }
    }
    #endregion


    #region private methods
    void Init_FSEL()
    {
      if (oc_config.Is_Fsel)
      {
        // When both flags are set, FSEL0 takes priority because it is tested first.
        bool b_fsel0 = oc_config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0);
        bool b_fsel1 = oc_config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_1);

        if (b_fsel0)
        {
          pin_controlled_function = PinControlledFunction.Frequency_Select_0;
          freq_fsel0.Text = "FSEL0";
        }
        else if (b_fsel1)
        {
          pin_controlled_function = PinControlledFunction.Frequency_Select_1;
          // The FSEL1 label is also written into freq_fsel0, the same text block used for FSEL0.
          freq_fsel0.Text = "FSEL1";
        }
        else
        {
          freq_fsel0.Text = Unset_String;
        }

        FselGrid.Visibility = Visibility.Visible;
        OutputDiv.Visibility = Visibility.Visible;

        // Freq shows the output's base frequency, and OutputDiv shows the frequency from
        // Clock_Config_FS, the one highlighted when the pin is asserted.
        Freq.Text = oc_config.Frequency.ToFreqString();
        OutputDiv.Text = oc_config.Clock_Config_FS.Frequency.ToFreqString();
        return;
      }

      freq_fsel0.Text = Unset_String;

      FselGrid.Visibility = Visibility.Collapsed;
      OutputDiv.Visibility = Visibility.Collapsed;

      Freq.Text = oc_config.Frequency.ToFreqString();
      // Outside FSEL mode, both texts hold the same frequency while the divider and FSEL grid are
      // hidden.
      OutputDiv.Text = oc_config.Frequency.ToFreqString();
    }

    void Refresh_Detail()
    {
      // Spread spectrum is checked before VCXO, but every branch clears freq_fsel1, so it ends
      // empty whatever the checks return.
      if (Si535xUtils.Check_Output_For_Spread_Spectrum(oc_config))
      {
        freq_fsel1.Text = "";
        return;
      }

      if (Si535xUtils.Check_Output_For_VCXO(oc_config))
      {
        freq_fsel1.Text = "";
        return;
      }

      freq_fsel1.Text = "";
    }
    #endregion
  }
}
