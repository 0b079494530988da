/*
 * Combines a clock name label, a live frequency display, a frequency entry control, an
 * allowed-range line and a list of sample expressions. Bind fills the name label and the samples
 * list. Bind_Continued passes the same clock to the display and entry controls, and it shows the
 * range line only when the ranges are something other than a single unlimited positive range. The
 * Show_Clock_Name dependency property toggles the label through a change callback. The help link
 * handler is attached in Load and detached in Unload.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls {
  using System.Windows;
  using System.Windows.Controls;
  using Misc;
  using System.ComponentModel;
  using DevExpress.Xpf.Grid;
  using System.Windows.Documents;
  using System.Windows.Markup;
  using System.Windows.Navigation;
  using Com.ValmeRix.Timing.Device.Data;
  using Com.ValmeRix.Timing.Device.Misc;
  using Com.ValmeRix.Timing.WPF.Misc;
  using Com.ValmeRix.Timing.WPF.Windows;
  using System.Collections.Generic;
  using System.Media;
  using System.Linq;

  /// <summary>
  /// Interaction logic for FrequencyTextEntryAndDisplayControl.xaml
  /// </summary>
  public partial class FrequencyTextEntryAndDisplayControl : UserControl {
    public FrequencyTextEntryAndDisplayControl() {
      this.InitializeComponent();

      this.Text_Error.Visibility = Visibility.Collapsed;

      // Load and Unload, below, attach and detach the help link handler.
      UIUtils.Run_Load_Unload(this, Load, Unload);
    }

    /// <summary>
    /// Defaults to true; the callback keeps Text_Clock's visibility in step with each new value.
    /// </summary>
    public static DependencyProperty Show_Clock_Name_Property = DependencyProperty.Register("Show_Clock_Name", typeof(bool), typeof(FrequencyTextEntryAndDisplayControl), new FrameworkPropertyMetadata(true, FrameworkPropertyMetadataOptions.None, (d, e) => { (d as FrequencyTextEntryAndDisplayControl).On_Show_Clock_Name_Changed(e); }));

    public IClockFrequency Clock { get; private set; } = null;

    [Category("ValmeRix")]
    [Description("Whether to show 'IN1:' type label. Automatically hidden when a ClockFrequency is passed to Bind.")]
    public bool Show_Clock_Name {
      get { return (bool) GetValue(Show_Clock_Name_Property); }
      set { SetValue(Show_Clock_Name_Property, value); }
    }



    private void Link_Common_RequestNavigate(object sender, RequestNavigateEventArgs e) {
      e.Handled = true;
      MessageWindow.ResultID r = MessageWindow.Do_Show_Dialog("Programming example", Constants.Section_Samples_Text, "");
    }

    /// <summary>
    /// Expects a non-null clock, because Frequency_Expression_Samples is read from it directly.
    /// </summary>
    public void Bind(IClockFrequency clock) {
      this.Bind_Continued(clock);

      {
        // Show_Clock_Name

        ClockConfig cc = clock as ClockConfig;
        if (cc != null) {
          // A ClockConfig labels the control with its Name and a colon, for example "IN1:".
          this.Text_Clock.Content = "" + cc.Name + ":";
        } else {
          // Any other clock type hides the label, and the property's change callback applies the
          // new visibility.
          Show_Clock_Name = false;
        }
      }
      {
        // Show_Samples

        var samples = clock.Frequency_Expression_Samples;
        // Null or empty samples collapse the section instead of showing an empty list.
        if (samples == null || !samples.Any()) {
          this.Section_Samples.Visibility = Visibility.Collapsed;
        } else {
          this.Set_Section_Samples_Contents(samples);
          this.Section_Samples.Visibility = Visibility.Visible;
        }
        this.Bind_Continued(clock);
      }
    }
    void Bind_Continued(IClockFrequency clock) {
      this.Clock = clock;
      this.Text_Display.Bind(clock);
      this.Frequency_Control.Bind(clock);

      {
        var r = clock.Frequency_Ranges();
        // Hidden when there are no ranges or only one unlimited positive range; any other set of
        // ranges is shown.
        if (r == null || !r.Any() || (r.Count == 1 && r[0].Is_Unlimited_Positive_Value)) {
          this.Text_Range.Visibility = Visibility.Collapsed;
        } else {
          // The text is built from the string form of the collection that Frequency_Ranges
          // returns.
          this.Text_Range.Text = "Results range from " + clock.Frequency_Ranges();
          this.Text_Range.Visibility = Visibility.Visible;
        }
      }
    }
    void Set_Section_Samples_Contents(IEnumerable<string> samples) {
      // Clears the old items so that rebinding replaces the samples instead of adding to them.
      this.List_Samples.ListItems.Clear();
      foreach (string s in samples) {
        // Each sample is inserted into XAML markup and parsed into a ListItem that holds a 9-point
        // paragraph.
        ListItem li = (ListItem) UIUtils.Create_From_XAML_String("<ListItem><Paragraph FontSize=\"9\">" + s + "</Paragraph></ListItem>");
        this.List_Samples.ListItems.Add(li);
      }
    }

    public void Focus_And_Select() {
      // Selects the entry text before focusing so that typing replaces the current value.
      this.Frequency_Control.Text_Entry.SelectAll();
      UIUtils.Focus_First(this.Frequency_Control.Text_Entry);
    }

    protected void On_Show_Clock_Name_Changed(DependencyPropertyChangedEventArgs e) {
      this.Text_Clock.SetVisible(this.Show_Clock_Name);
    }

    private void Button_Validate_Click(object sender, RoutedEventArgs e) {
    }

    void Load() {
      this.Link_Common.RequestNavigate += Link_Common_RequestNavigate;
    }

    void Unload() {
      this.Link_Common.RequestNavigate -= Link_Common_RequestNavigate;
    }
  }
}
