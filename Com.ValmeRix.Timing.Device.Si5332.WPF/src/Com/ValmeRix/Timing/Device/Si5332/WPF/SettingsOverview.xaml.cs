/*
 * Keeps a settings view's input-pin section in step with a design. Attach stores the design and
 * puts PropertyChanged handlers on each output, on each input pin and on the misc config. A change
 * to an output's mode, to a pin's control function selection or to the outputs collection calls
 * update_input_pin_stackPanel. Attach also runs that method once at its end, after the error panel
 * is attached. The method picks an error message, sets which panels are visible and adjusts a
 * margin.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Free.Misc;
using ValmeRixCommon1.WPF.Misc;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
  /// <summary>
  /// Interaction logic for SettingsOverview.xaml
  /// </summary>
  partial class SettingsOverview : UserControl
  {
    public SettingsOverview()
    {
      InitializeComponent();
    }

    /// <summary>
    /// Set only by Attach; the update method reads it, so it must not run before Attach.
    /// </summary>
    Si5332Design design;

    public void Attach(Si5332Design design)
    {
      this.design = design;

      outputStyleGrid.Attach(design);
      //For outputs: ClockConfig.Mode
      foreach (var o in design.Config.Outputs)
      {
        o.Add_PropertyChanged_Weak_Handler(PropertyChanged);
      }
      //For inputs: Si5332PinConfig.Control_Function_Selection
      foreach (var i in design.Config.Misc.Input_Pins)
      {
        i.Add_PropertyChanged_Weak_Handler(PropertyChanged);
      }
      //For inputs vs outputs
      design.Config.Misc.Add_PropertyChanged_Weak_Handler(Misc_PropertyChanged);

      CheckForErrorsPanel.Attach(design);
      update_input_pin_stackPanel();
    }

    void PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      // Other property names are ignored and cause no refresh.
      if (propertyChangedEventArgs.PropertyName == ClockConfig.Mode_Key) { update_input_pin_stackPanel(); return; }
      if (propertyChangedEventArgs.PropertyName == nameof(Si5332PinConfig.Control_Function_Selection)) { update_input_pin_stackPanel(); return; }
    }

    void Misc_PropertyChanged(object sender, PropertyChangedEventArgs propertyChangedEventArgs)
    {
      if (propertyChangedEventArgs.PropertyName == DesignConfig<Si5332Design, Si5332ClockInputConfigList, Si5332ClockOutputConfigList>.Outputs_Key) { update_input_pin_stackPanel(); return; }
    }

    private void update_input_pin_stackPanel()
    {
      // True when at least one input pin has GPIO0 selected.
      bool are_pins_checked = design.Config.Misc.Input_Pins.Items.Any(i => i.Control_Function_Selection == Si5332PinControlledSelection.GPIO0);
      bool show_pin_errors = false;
      //Errors
      if (design.Is_Master)
      {
        // Master designs always show an error, and only the wording depends on whether a pin is
        // selected.
        if (are_pins_checked)
        {
          inputPinErrorTextBlock.Text = RC.I("Disable control over the output function by input pins, if disabling operation by input pins is intended");
        }
        else
        {
          inputPinErrorTextBlock.Text = "No Pin is selected for alarm function";
        }
        show_pin_errors = true;
      }
      else if (!design.Config.Outputs.Items.All(o => o.Mode == ClockConfigMode.Frequency) && are_pins_checked)
      {
        inputPinErrorTextBlock.Text = "This setting is only available when all outputs are in Frequency mode";
        show_pin_errors = true;
      }

      inputPinErrorTextBlock.SetVisible(show_pin_errors);
      // The error-check panel depends only on pin selection, not on whether the error text is
      // shown.
      CheckForErrorsPanel.SetVisible(are_pins_checked);
      //Adoption
      if (design.Is_Master && design.Config.Outputs.Count > 10)
      {
        input_pin_stackPanel.Margin = new Thickness(0, 0, 5, 0);
      }
      else
      {
        input_pin_stackPanel.Margin = new Thickness(0, 0, 0, 0);
      }
    }
  }
}
