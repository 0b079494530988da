/*
 * WPF control that shows and edits how one DSPLL of a Si538x design picks its reference input
 * clock. Bind must run first: it stores the design and PLL config, counts the selectable inputs,
 * builds the notes markup, fills the register combo and priority list, and sets the radios from
 * the stored mode. While Bind runs, Bind_Counter is above zero, so UI_2_Repository writes nothing
 * back. After that, radio changes reach PLL_Config.Input_Clock_Select through UI_2_Repository, and
 * reordering the priority list renumbers every listed input's Priority.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.DepProp;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Si538xDeviceRevision = Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDieRevision;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
  /// <summary>
  /// Interaction logic for Si538xInputClockSelectionControl.xaml
  /// </summary>
  public partial class Si538xInputClockSelectionControl : UserControl
  {
    public Si538xInputClockSelectionControl()
    {
      InitializeComponent();
      // Subscribed once here, so reordering works for whichever PLL the latest Bind attached.
      Priorities_Control.OrderChanged += Priorities_Control_OrderChanged;
    }

    Si538xDesign m_design { get; set; } = null;

    public Si538xDesign Design
    {
      get => m_design;
      private set => m_design = value;
    }

    /// <summary>
    /// Dereferences Design, so it is usable only after Bind has set it.
    /// </summary>
    public Si538xConfig Config => Design.Config;

    Si538xPLLConfig m_pll_config { get; set; } = null;

    public Si538xPLLConfig PLL_Config
    {
      get => m_pll_config;
      private set => m_pll_config = value;
    }

    /// <summary>
    /// Set in Bind when automatic mode is unsupported; UI_2_Repository then takes the manual branch
    /// whatever the radios show.
    /// </summary>
    bool Manual_Only;

    bool Show_Input_Select_Pins
    {
      // Reads PLL_Config each time, so it is valid only after Bind.
      get => PLL_Config.Is_Feature_Available(Si538xPLLFeature.PinBasedInputSelect);
    }

    public void Bind(Si538xDesign design, int dspll_index)
    {
      Design = design;
      PLL_Config = Config.PLLs[dspll_index];
      var pll_name = TimingUtils.PLL_Name(design, dspll_index, false);

      int num_possible_inputs = 0;
      string inputs_text = "";

      // For Si5388 the ports come from design metadata; otherwise they are this PLL's enabled
      // clocks minus the ZDB input.
      var input_ports = Design.Arch_ID == Si538xArchID.Si5388 ? Design.Meta.Input_Ports(true, false, true) : PLL_Config.Inputs.Enabled_Clocks().Where(clock => clock != Design.Meta.ZDB_Input).Cast<ISi538xInputPortClock>();

      num_possible_inputs = input_ports.Count();

      inputs_text = input_ports.Select( port => port.Name ).Join();

      // With zero or one input there is nothing to choose, so the explanation box shows and the
      // selection grid is disabled.
      No_Selection_GroupBox.SetVisible(num_possible_inputs <= 1);

      Selection_Grid.IsEnabled = num_possible_inputs > 1;

      Manual_Only = PLL_Config.Input_Clock_Select.Supports_Automatic_Mode == false;

      Mode_GroupBox.SetVisible(!Manual_Only);

      MarkupBuilder Q = new MarkupBuilder();


      /// notes ...
      if (Manual_Only)
      {
        if (design.Part.Automatic_Input_Switching)
        {
          // An assigned input whose Frequency_Double is exactly 1 produces note0 in place of the
          // revision and ZDB notes below.
          if (PLL_Config.Assigned_Inputs.Any(input => input.Frequency_Double == 1))
          {
            Q.Add("@note0", PLL_Config.Name);
          }
          else
          {
            // An else-if chain, so at most one of note2, note4 or note5 is added.
            if (Design.Arch_ID == Si538xArchID.Si5387 && num_possible_inputs > 4 && Design.Die_Revision_For_Write >= Si538xDeviceRevision.B0)
            {
              Q.Add("@note2");
            }
            else if (design.Part_ID == PartID.Si5389 && num_possible_inputs > 1 && Design.Die_Revision_For_Write < Si538xDeviceRevision.B0)
            {
              Q.Add("@note4");
            }
            else if (design.Meta.Is_ZDB_Enabled)
            {
              Q.Add("@note5");
            }
          }
        }
      }

      if (!Manual_Only)
      {
        if (Design.Arch_ID == Si538xArchID.Si5382 && dspll_index == 1)
        {
          Q.Add("@note6" + Si538xUIUtils.DSPLLB_Input_Switch_Impacts_DSPLLACD_Note + "@n");
        }
        Q.Add("@t Please note:\n");
        Q.Add("@li Automatic input clock selection and Reference Input Selection are only supported via I²C.\n");
      }

      if (Design.Arch_ID != Si538xArchID.Si5388)
      {
        Q.Add("There are @b ^0 inputs@/ available to @b ^1@/. To avoid confusion, please name your inputs as follows:\n", num_possible_inputs, inputs_text);
        if (Design.Part.Num_PLLs > 1)
        {
          Q.Add("^0's inputs are ^1\n", pll_name, inputs_text);
        }
        else
        {
          Q.Add("This device has one PLL, with inputs ^0\n", inputs_text);
        }
        Q.Add("@/t\n");
      }

      if (Show_Input_Select_Pins)
      {
        Q.Add("External Input Select Pins: Four pins control which clock is selected for the inputs. However, they apply to the entire chip and are not PLL-specific.");
      }
      else
      {
        Q.Add("I²C Input Selection: Configure the name of the selected inputs for the reference clock (OP2) and x-ref clock, if used (OP3)");
      }

      // The period ending the preceding sentence is added only when this PLL has the Xaxb_or_XTAL
      // feature.
      if (design.Meta.Is_PLL_Feature_Available(Si538xPLLFeature.Xaxb_or_XTAL, PLL_Config.Index))
      {
        Q.Add(".");
      }

      if (design.Meta.Supports_ZDB)
      {
        Q.Add(" @b⚠ OP2 is internally connected to IN2 for DSPLLB and IN3 for DSPLLA/C/D@/.");
      }



      Notes_Document.Mode = DynamicFlowDocument.ContentMode.Text;
      Notes_Document.Markup = Q.ToString();

      // The notes shift 10 units left when the mode box is shown, and keep a zero margin in
      // manual-only layouts.
      int p = Manual_Only ? 0 : -10;
      Notes_Document.Margin = new Thickness(p,0,0,0);



      (Show_Input_Select_Pins ? Pins_Register_Combo : Register_Combo).Bind(design, dspll_index, PLL_Config.Input_Clock_Select, Si538xInputClockSelect.Manual_Default_Input_Key);

      // Only the zero and one cases set text, matching when the No_Selection_GroupBox is visible.
      if (num_possible_inputs == 0)
      {
        No_Selection_Label.Content = Design.Part.Num_PLLs > 1 ? "There are no input clocks on " + pll_name + " from which to select clocks." : "There are no input clocks from which to select.";
      }
      else if(num_possible_inputs == 1)
      {
        No_Selection_Label.Content = Design.Part.Num_PLLs > 1 ? "There is only one possible clock in " + pll_name + " from which to select clocks." : "There is only one possible from which to receive an input clock. This input clock is therefore always the selected input clock.";
      }

      // Radio assignments below raise Checked events; the raised counter makes UI_2_Repository
      // return early so loading does not overwrite the stored mode. A counter, not a flag, stays
      // correct if binding nests.
      Bind_Counter++;
      // Inputs whose clock has LOS_Index -1 are left out of the priority list.
      var si538x_sorted_inputs = PLL_Config.Inputs.Enabled_Configs_Sorted_By_Priority().Where(input => ((ISi538xInputPortClock)input.Clock).LOS_Index != -1);
      Priorities_Control.Set(si538x_sorted_inputs);

      // None clears all four radios to null; an unknown mode throws.
      switch (PLL_Config.Input_Clock_Select.Reference_Clock_Select)
      {
        case Si538xInputClockSelect.SelectMode.Automatic:
          Automatic_Radio.IsChecked = true;
          break;
        case Si538xInputClockSelect.SelectMode.ManualViaPins:
          Manual_Radio.IsChecked = true;
          Pins_Radio.IsChecked = true;
          break;
        case Si538xInputClockSelect.SelectMode.ManualViaRegister:
          Manual_Radio.IsChecked = true;
          Register_Radio.IsChecked = true;
          break;
        case Si538xInputClockSelect.SelectMode.None:
          Automatic_Radio.IsChecked = null;
          Manual_Radio.IsChecked = null;
          Register_Radio.IsChecked = null;
          Pins_Radio.IsChecked = null;
          break;
        default:
          throw new Exception();
      }
      Status_Mask.Bind(PLL_Config);

      Revert_Radio.IsChecked = PLL_Config.Input_Clock_Select.Auto_Revert;
      Non_Revert_Radio.IsChecked = !PLL_Config.Input_Clock_Select.Auto_Revert;
      // Called directly because the suppressed UI_2_Repository did not refresh visibility.
      Update_Visible();
      Update_IsEnabled();

      Bind_Counter--;
    }
    void Priorities_Control_OrderChanged(object sender, EventArgs e)
    {
      // Priorities are 1-based in displayed order: a list shown as A, C, B gives A=1, C=2, B=3.
      int p = 1;
      foreach (var si538x_input in Priorities_Control.Get<Si538xClockInputPLLConfig>())
      {
        si538x_input.Priority = p++;
      }
    }
    int Bind_Counter { get; set; } = 0;

    void Radio_Checked(object sender, RoutedEventArgs e)
    {
      // Returns early during Bind, but Update_IsEnabled below still runs.
      UI_2_Repository();
      Update_IsEnabled();
    }

    void UI_2_Repository()
    {
      if (Bind_Counter > 0)
      {
        return;
      }

      // Auto_Revert is written on every user change, even in manual mode.
      PLL_Config.Input_Clock_Select.Auto_Revert = Revert_Radio.GetChecked();


      Si538xInputClockSelect.SelectMode sel;

      // With Manual_Only true and no pin feature, the result is ManualViaRegister whatever the
      // radios show.
      if (Manual_Only || Manual_Radio.GetChecked())
      {
        // manual input selection

        
        if (Show_Input_Select_Pins)
        {
          // manual

          if (Pins_Radio.GetChecked())
          {
            sel = Si538xInputClockSelect.SelectMode.ManualViaPins;
          }
          else if (Register_Radio.GetChecked())
          {
            sel = Si538xInputClockSelect.SelectMode.ManualViaRegister;
          }
          else
          {
            // Neither Pins nor Register is checked yet, so no manual source is stored.
            sel = Si538xInputClockSelect.SelectMode.None;
          }
        }
        else
        {
          sel = Si538xInputClockSelect.SelectMode.ManualViaRegister;
        }
      }
      else if (Automatic_Radio.GetChecked())
      {
        sel = Si538xInputClockSelect.SelectMode.Automatic;
      }
      else
      {
        // Neither top-level radio is checked, which happens after Bind loads the None mode.
        sel = Si538xInputClockSelect.SelectMode.None;
      }

      PLL_Config.Input_Clock_Select.Reference_Clock_Select = sel;
      Update_Visible();
    }

    void Update_Visible()
    {
      // A stored Automatic mode on a PLL without automatic support is laid out as manual.
      bool auto_mode = PLL_Config.Input_Clock_Select.Supports_Automatic_Mode && PLL_Config.Input_Clock_Select.Reference_Clock_Select == Si538xInputClockSelect.SelectMode.Automatic;

      bool show_input_select_pins = Show_Input_Select_Pins;

      // In automatic mode the priority and automatic panels show; otherwise only the pins or the
      // register group shows, depending on the pin feature.
      UIUtils.Set_Visible(auto_mode, Priorities_GroupBox, Automatic_Grid);
      UIUtils.Set_Visible(!auto_mode && show_input_select_pins, Pins_GroupBox);
      UIUtils.Set_Visible(!auto_mode && !show_input_select_pins, Register_GroupBox);
    }

    void Update_IsEnabled()
    {
      // The combo is active only while register-based selection is chosen.
      Pins_Register_Combo.IsEnabled = Register_Radio.GetChecked();

      bool ext_cntrl = Pins_Radio.GetChecked(), man_cntrl = Register_Radio.GetChecked();
      // Both radios are flagged as needing input until either one is checked.
      Pins_Radio.Input_Needed = !ext_cntrl && !man_cntrl;
      Register_Radio.Input_Needed = !ext_cntrl && !man_cntrl;
    }

  }
}
