/*
 * Code-behind for the radio-button popup that picks the input source for a group of clock outputs.
 * SetOutputs must be called first, because Design reads outputs[0]. It checks the radio that
 * matches the first output's source, enables radios by input mode, then subscribes to changes.
 * Checking a radio writes that source to every output. updateDepth keeps radios that are checked
 * by code from writing back.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
  internal partial class InputSourceSelector : UserControl
  {
    /// <summary>
    /// Greater than 0 only while UpdateRadioButtons sets IsChecked, so Radio_Button_OnChecked
    /// ignores those programmatic checks.
    /// </summary>
    private int updateDepth = 0;
    private Si5332ClockOutputConfig[] outputs;

    private Si5332Design Design
    {
      get
      {
        // The design comes from the first output, so this throws if outputs is null or empty.
        return ((DesignClockConfig<Si5332Design>) this.outputs[0]).Design;
      }
    }

    public InputSourceSelector()
    {
      this.InitializeComponent();
      // Only Checked is handled, so a radio becoming unchecked never changes the source.
      this.In0Radio.Checked += new RoutedEventHandler(this.Radio_Button_OnChecked);
      this.In1Radio.Checked += new RoutedEventHandler(this.Radio_Button_OnChecked);
      this.In2Radio.Checked += new RoutedEventHandler(this.Radio_Button_OnChecked);
      this.In3Radio.Checked += new RoutedEventHandler(this.Radio_Button_OnChecked);
    }

    public void SetOutputs(params Si5332ClockOutputConfig[] outputs)
    {
      this.outputs = outputs;
      this.UpdateRadioButtons();
      this.UpdateEnabledInputs();
      PropertyChangedListener.Create((INotifyPropertyChanged) this.Design.Config.Inputs, new EventHandler<PropertyChangedEventArgs>(this.Inputs_PropertyChanged));
      ((NotifyPropertyChanged) this.outputs[0]).Add_PropertyChanged_Weak_Handler(new EventHandler<PropertyChangedEventArgs>(this.Output_PropertyChanged));
    }

    private void Output_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (!(args.PropertyName == SIA.ZZ(13525)))
        return;
      this.UpdateRadioButtons();
    }

    private void Inputs_PropertyChanged(object sender, PropertyChangedEventArgs args)
    {
      if (!(args.PropertyName == ClockConfig.Mode_Key))
        return;
      this.UpdateEnabledInputs();
    }

    private void Radio_Button_OnChecked(object sender, RoutedEventArgs routedEventArgs)
    {
      if (this.updateDepth > 0)
        return;
      RadioButtonWithTextWrap buttonWithTextWrap = (RadioButtonWithTextWrap) sender;
      // In0 is the fallback if the sender matches none of the four radios.
      Si5332InputSource inputSource = Si5332InputSource.In0;
      if (buttonWithTextWrap == this.In0Radio)
        inputSource = Si5332InputSource.In0;
      else if (buttonWithTextWrap == this.In1Radio)
        inputSource = Si5332InputSource.IN1;
      else if (buttonWithTextWrap == this.In2Radio)
        inputSource = Si5332InputSource.IN2;
      else if (buttonWithTextWrap == this.In3Radio)
        inputSource = Si5332InputSource.In3;
      this.SetInputSource(inputSource);
    }

    private void UpdateRadioButtons()
    {
      ++this.updateDepth;
      switch (this.outputs[0].Input_Source)
      {
        case Si5332InputSource.In0:
          this.In0Radio.IsChecked = new bool?(true);
          break;
        case Si5332InputSource.IN1:
          this.In1Radio.IsChecked = new bool?(true);
          break;
        case Si5332InputSource.IN2:
          this.In2Radio.IsChecked = new bool?(true);
          break;
        case Si5332InputSource.In3:
          this.In3Radio.IsChecked = new bool?(true);
          break;
        // None has no radio of its own, so every radio is unchecked instead.
        case Si5332InputSource.None:
          this.ClearRadioButtons();
          break;
      }
      --this.updateDepth;
    }

    private void UpdateEnabledInputs()
    {
      Si5332Design design = this.Design;
      // Three inputs are looked up by name. In0Radio is never disabled here.
      Si5332ClockInputConfig clockInputConfig = design.Config.Inputs.Find_By_Name(SIA.ZZ(9967));
      Si5332ClockInputConfig clockInputConfig2 = design.Config.Inputs.Find_By_Name(SIA.ZZ(24405));
      Si5332ClockInputConfig clockInputConfig3 = design.Config.Inputs.Find_By_Name(SIA.ZZ(24412));
      this.In1Radio.IsEnabled = clockInputConfig.Mode != ClockConfigMode.Disabled;
      this.In2Radio.IsEnabled = clockInputConfig2.Mode != ClockConfigMode.Disabled;
      // On TSSOP20 and BGA packages In3 is disabled and collapsed. For other packages it is only
      // enabled or disabled by mode, and its Visibility is left unchanged.
      if (this.Design.Config.Misc.Package_Type == Si5332PackageType.TSSOP20 || this.Design.Config.Misc.Package_Type == Si5332PackageType.BGA)
      {
        this.In3Radio.IsEnabled = false;
        this.In3Radio.Visibility = Visibility.Collapsed;
      }
      else
        this.In3Radio.IsEnabled = clockInputConfig3.Mode != ClockConfigMode.Disabled;
      // If the checked radio has just become disabled, the source is reset. For example, with In2
      // checked, setting the IN2 input's mode to Disabled leads through Inputs_PropertyChanged to
      // here, and SetInputSource(None) clears the radios and writes None to all outputs. In0 never
      // triggers this.
      if (this.In1Radio.IsChecked.Value && !this.In1Radio.IsEnabled || this.In2Radio.IsChecked.Value && !this.In2Radio.IsEnabled || this.In3Radio.IsChecked.Value && !this.In3Radio.IsEnabled)
        this.SetInputSource(Si5332InputSource.None);
    }

    private void SetInputSource(Si5332InputSource inputSource)
    {
      // Clearing sets IsChecked to false, which raises no Checked event, so this does not re-enter
      // Radio_Button_OnChecked.
      if (inputSource == Si5332InputSource.None)
        this.ClearRadioButtons();
      foreach (Si5332ClockOutputConfig clockOutputConfig in this.outputs)
        clockOutputConfig.Input_Source = inputSource;
    }

    private void ClearRadioButtons()
    {
      this.In0Radio.IsChecked = new bool?(false);
      this.In1Radio.IsChecked = new bool?(false);
      this.In2Radio.IsChecked = new bool?(false);
      this.In3Radio.IsChecked = new bool?(false);
    }
  }
}
