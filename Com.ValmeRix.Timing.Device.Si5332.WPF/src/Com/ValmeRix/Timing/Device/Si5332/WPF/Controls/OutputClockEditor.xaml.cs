/*
 * Edits one output clock. Bind stores the clock and binds two frequency displays and two text
 * entries, the first pair to the clock and the second to its FSel_Clock. It also shows the valid
 * range and any frequency derivation samples. A property-changed handler then refreshes the name
 * label and shows or hides the FSel widgets when the divider or the FSel setting changes.
 * Refresh_Frequency lets an owner make the first entry re-read the clock's status.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
public partial class OutputClockEditor : UserControl
{
    /// <summary>
    /// Defaults to true, and each change sets the name label's visibility through
    /// Show_Clock_Name_Changed.
    /// </summary>
    public static DependencyProperty Show_Clock_Name_Property
      = DependencyProperty.Register(
            "Show_Clock_Name",
            typeof(bool),
            typeof(OutputClockEditor),
            new FrameworkPropertyMetadata(
                true,
                FrameworkPropertyMetadataOptions.None,
                (d,e) => ((OutputClockEditor)d).Show_Clock_Name_Changed(e)));

    public Si5332ClockOutputConfig Clock { get ; private set ; }

    [System.ComponentModel.Description(
        "Whether to show 'IN1:' type label. Automatically hidden when a ClockFrequency" +
        " is passed to Bind.")]
    [System.ComponentModel.Category("ValmeRix")]
        public bool Show_Clock_Name {
        get => (bool) GetValue(Show_Clock_Name_Property) ;
        set => SetValue(Show_Clock_Name_Property, value) ;
    }

    public OutputClockEditor()
    {
        InitializeComponent();
    }

    /// <summary>
    /// The clock must not be null, since its samples and ranges are read without a check. The
    /// derivation panel is collapsed when the samples are null or empty; otherwise it is filled and
    /// shown.
    /// </summary>
    public void Bind(Si5332ClockOutputConfig clock)
    {
        Bind_Clock(clock) ;

        var expression_samples = clock.Frequency_Expression_Samples ;
        if ( expression_samples == null || !expression_samples.Any() ) {
            DockPanel_Frequency_Derivation.Visibility = Visibility.Collapsed ;
        }
        else {
            Update_Frequency_Derivation(expression_samples) ;
            DockPanel_Frequency_Derivation.Visibility = Visibility.Visible ;
        }

        Bind_Clock(clock) ;
        // The label and FSel widgets are set here because the change handler only reacts to later
        // property changes.
        Update_Clock_Label() ;
        Update_FSel_Enabled() ;
    }

    public void Refresh_Frequency()
    {
        Frequency_Text_Entry_And_Display_1.Refresh_Status_Display_From_Clock() ;
    }

    protected void Show_Clock_Name_Changed(DependencyPropertyChangedEventArgs args)
        => Label_Clock_Name.SetVisible(Show_Clock_Name) ;

    void Button_Validate_Click(object sender, RoutedEventArgs e)
    {
    }


    /// <summary>
    /// Sets Clock, which Update_Clock_Label, Update_FSel_Enabled and the change handler all read.
    /// </summary>
    void Bind_Clock(Si5332ClockOutputConfig clock)
    {
        Clock = clock ;

        Frequency_Display_1.Bind(clock) ;
        Frequency_Display_2.Bind(clock.FSel_Clock) ;

        Frequency_Text_Entry_And_Display_1.Bind(clock) ;
        Frequency_Text_Entry_And_Display_2.Bind(clock.FSel_Clock) ;

        var ranges = clock.Frequency_Ranges() ;

        // The range text is hidden when there is no range, or when the only range is flagged
        // Is_Unlimited_Positive_Value.
        if ( ranges == null || !ranges.Any()
                || (ranges.Count == 1 && ranges[0].Is_Unlimited_Positive_Value) ) {
            TextBlock_Frequency_Ranges.Visibility = Visibility.Collapsed ;
        }
        else {
            TextBlock_Frequency_Ranges.Text = "Valid Frequency Range" + clock.Frequency_Ranges();
            TextBlock_Frequency_Ranges.Visibility = Visibility.Visible ;
        }

        // Registers Clock_PropertyChanged on the clock so that later divider or FSel changes
        // update the labels.
        Clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged) ;
    }

    void Clock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
    {
        // Only the divider key and Clock_Freq_Sel_Enabled trigger a refresh; every other property
        // change is ignored.
        if ( args.PropertyName == Si5332ClockOutputConfig.Divider_Key
                || args.PropertyName == "Clock_Freq_Sel_Enabled" ) {
            Update_Clock_Label() ;
            Update_FSel_Enabled() ;
        }
    }

    /// <summary>
    /// Rebuilds the derivation list. Each sample becomes one list item, a font-size-8 paragraph
    /// with the sample text in a Run, parsed from a XAML string.
    /// </summary>
    void Update_Frequency_Derivation(IEnumerable<string> samples)
    {
        ListOfDerivation.ListItems.Clear() ;
        foreach ( var str1 in samples ) {
            var li = (ListItem) UIUtils.Create_From_XAML_String(
                "<ListItem>"
                + "  <Paragraph FontSize=\"8\" Padding=\" 0 0 0 0\">"
                + "    <Run Text='" + str1 + "' />"
                + "  </Paragraph>"
                + "</ListItem>") ;
            ListOfDerivation.ListItems.Add(li) ;
        }
    }

    /// <summary>
    /// With FSel enabled, both labels get fixed captions. Otherwise the label shows the clock name
    /// plus a colon; for example, a clock named OUT1 shows "OUT1:". The FSel label is left
    /// unchanged then, but Update_FSel_Enabled collapses it.
    /// </summary>
    void Update_Clock_Label()
    {
        if ( Clock.Is_FSel_Enabled ) {
            Label_Clock_Name.Content = "Fsel Clock"  ;
            Label_FSel_Clock_Name.Content = "Other Clock" ;
        }
        else {
            Label_Clock_Name.Content = Clock.Name + ":" ;
        }
    }

    /// <summary>
    /// Shows the second entry, its label and the popup-edit panel only when FSel is enabled, giving
    /// their row a fixed height of 28. Otherwise it collapses them and lets the row size to its
    /// content.
    /// </summary>
    void Update_FSel_Enabled()
    {
        if ( Clock.Is_FSel_Enabled ) {
            Label_FSel_Clock_Name.Visibility = Visibility.Visible ;
            Frequency_Text_Entry_And_Display_2.Visibility = Visibility.Visible ;
            StackPanel_PopupEdit.Visibility = Visibility.Visible ;
            Row_PopupEdit.Height = new GridLength(28) ;
        }
        else {
            Label_FSel_Clock_Name.Visibility = Visibility.Collapsed ;
            Frequency_Text_Entry_And_Display_2.Visibility = Visibility.Collapsed ;
            StackPanel_PopupEdit.Visibility = Visibility.Collapsed ;
            Row_PopupEdit.Height = GridLength.Auto ;
        }
    }
}
}
