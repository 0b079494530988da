/*
 * Shows a clock's frequency as read-only text and keeps it current. Bind stores the clock,
 * disables the control when the clock is null and registers Clock_PropertyChanged, which redraws
 * only when the frequency property changes. UpdateDisplay first raises CustomLabel so a host can
 * supply the text. Otherwise it picks a placeholder or formats the frequency using the Mode and
 * Max_Decimal_Places dependency properties.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls {
  using System.Windows;
  using Misc;
  using System;
  using System.Windows.Controls;

  using dcl = Com.ValmeRix.Timing.Device.Data;
  using System.ComponentModel;
  using Com.ValmeRix.Timing.WPF.Misc;
  using Com.ValmeRix.Timing.Device.Data;

  public partial class FrequencyDisplayControl : UserControl, Misc.IFrequencyBinding {
    /// <summary>
    /// The defaults are the Full_Frequency mode and 16 decimal places. No change callbacks are
    /// registered for either property, so changing them does not by itself call UpdateDisplay.
    /// </summary>
    public static DependencyProperty Mode_Property = DependencyProperty.Register("Mode", typeof(Timing.Misc.RationalFraction.FormatMode), typeof(FrequencyDisplayControl), new FrameworkPropertyMetadata(Timing.Misc.RationalFraction.FormatMode.Full_Frequency));
    public static DependencyProperty Max_Decimal_Places_Property = DependencyProperty.Register("Max_Decimal_Places", typeof(int), typeof(FrequencyDisplayControl), new FrameworkPropertyMetadata(16));

    private dcl.IClockFrequency Clock = null;

    public FrequencyDisplayControl() {
      this.InitializeComponent();
    }


    /// <summary>
    /// Allow host program to override display.
    /// </summary>
    public event EventHandler<CustomLabelEventArgs> CustomLabel;

    [Description("Display mode")]
    [Category("ValmeRix")]
    public Timing.Misc.RationalFraction.FormatMode Mode {
      get { return (Timing.Misc.RationalFraction.FormatMode) GetValue(Mode_Property); }
      set { SetValue(Mode_Property, value); }
    }

    [Description("Up to this many decimal places will be shown.")]
    [Category("ValmeRix")]
    public int Max_Decimal_Places {
      get { return (int) GetValue(Max_Decimal_Places_Property); }
      set { SetValue(Max_Decimal_Places_Property, value); }
    }

    public void Bind(dcl.IClockFrequency clock) {
      this.Clock = clock;
      // A null clock disables the control, and UpdateDisplay then shows "-no clock-" unless the
      // host handles CustomLabel.
      if (clock == null) {
        this.IsEnabled = false;
      } else {
        this.IsEnabled = true;
        A.PropertyChangedListener clock_change_watch = A.PropertyChangedListener.New((INotifyPropertyChanged) clock, this.Clock_PropertyChanged);
      }
      this.UpdateDisplay();
    }

    public void Bind(dcl.IDesignClockConfigList design_clock_list, string clock_name) {
      // Looks the clock up by name in the list and binds whatever the indexer returns, which may
      // be null.
      Bind(design_clock_list[clock_name]);
    }

    private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e) {
      {
        // The display is redrawn only for the frequency key; other property changes on the clock
        // are ignored.
        if (e.PropertyName == dcl.ClockFrequency.Frequency_Key) {
          UpdateDisplay();
        }
      }
    }

    void UpdateDisplay() {
      // A new args object is created for each update, so Handled starts false and a host takes
      // over only by setting Handled together with Text.
      var e = new CustomLabelEventArgs();
      e.Clock = this.Clock;
      this.OnCustomLabel(e);
      if (e.Handled) {
        this.Text_Display.Text = e.Text;
      } else if (this.Clock == null) {
        this.Text_Display.Text = "-no clock-";
      } else if (this.Clock as dcl.ClockConfig != null && (this.Clock as dcl.ClockConfig).Mode == dcl.ClockConfigMode.Generic) {
        this.Text_Display.Text = "??";
      } else if (this.Clock.Frequency == null) {
        this.Text_Display.Text = "-no clock-";
      } else {
        // Uses automatic unit selection, decimal notation and no grouping, with the format mode
        // and decimal-place limit taken from the dependency properties.
        this.Text_Display.Text = this.Clock.Frequency.As_String(this.Mode, Timing.Misc.Units.UnitID.Auto, Timing.Misc.RationalFraction.Notation.Decimal, Timing.Misc.RationalFraction.Grouping.None, this.Max_Decimal_Places, "");
      }
    }

    /// <summary>
    /// Allows customization by host program.
    /// </summary>
    protected virtual void OnCustomLabel(CustomLabelEventArgs e) {
      if (this.CustomLabel != null) {
        this.CustomLabel(this, e);
      }
    }

    /// <summary>
    /// Handlers receive the clock being shown. When they set Handled, UpdateDisplay uses Text
    /// exactly as given, even if it is null.
    /// </summary>
    public class CustomLabelEventArgs : EventArgs {
      public string Text;
      public bool Handled;
      public dcl.IClockFrequency Clock;
    }
  }
}
