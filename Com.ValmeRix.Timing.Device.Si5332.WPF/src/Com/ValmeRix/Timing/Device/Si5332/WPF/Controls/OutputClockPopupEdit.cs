/*
 * A popup editor for one output clock. The closed control shows a caption summarising the clock's
 * frequency, and opening it binds the manager's OutputClockEditor to the same clock. Bind stores
 * the clock, moves the property-changed subscription through the helper so only the current clock
 * triggers Validate, and refits the caption. Each clock change then refits the caption on the UI
 * thread and copies the clock's frequency-editor error into Validation_Error. Manager and Combo
 * handlers are attached on load and detached on unload.
 */
using System;
using System.Windows;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls
{
public class OutputClockPopupEdit : PopupEditControlWithManager<OutputClockEditor>
{
    /// <summary>
    /// Holds the current clock's subscription; Wire and Unwire add and remove Validate on that
    /// clock's PropertyChanged.
    /// </summary>
    EventSubscriptionHelper<Si5332ClockOutputConfig> Sub_Helper ;

    public OutputClockPopupEdit()
    {
        Sub_Helper = new EventSubscriptionHelper<Si5332ClockOutputConfig>(this) {
            Wire = Wire_Clock_Validation,
            Unwire = Unwire_Clock_Validation
        };

        // Manager and Combo handlers are attached in On_Load rather than here, and removed in
        // On_Unload.
        UIUtils.Run_Load_Unload(this, On_Load, On_Unload) ;
    }

    /// <summary>
    /// Defaults to null, and a change refits the caption through Default_Manager_Changed. This
    /// class never reads the value; in Custom mode the caption is left to
    /// Specialized_Caption_Mode_Behavior.
    /// </summary>
    public static DependencyProperty Custom_Caption_Property
      = DependencyProperty.Register(
            "Custom_Caption",
            typeof(string),
            typeof(OutputClockPopupEdit),
            new FrameworkPropertyMetadata(
                null,
                FrameworkPropertyMetadataOptions.None,
                (d,e) => ((OutputClockPopupEdit)d).Default_Manager_Changed(e)));

    /// <summary>
    /// Defaults to Clock_Frequency. There is no change callback, so a new mode only shows at the
    /// next Fit_Caption.
    /// </summary>
    public static DependencyProperty Caption_Mode_Property
      = DependencyProperty.Register(
            "Caption_Mode",
            typeof(FrequencyTextEntryAndDisplayPopupEdit.CaptionMode),
            typeof(OutputClockPopupEdit),
            new FrameworkPropertyMetadata(
                FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.Clock_Frequency));

    [System.ComponentModel.Category("ValmeRix")]
    [System.ComponentModel.Description(
        "Custom caption to display in frequency text entry, " +
         "make sure to set Caption_Mode to Custom")]
    public string Custom_Caption {
        get => (string) GetValue(Custom_Caption_Property) ;
        set => SetValue(Custom_Caption_Property, value) ;
    }

    protected void Default_Manager_Changed(DependencyPropertyChangedEventArgs args)
    {
        Fit_Caption() ;
    }

    protected Si5332ClockOutputConfig Clock { get ; private set ; }

    [System.ComponentModel.Category("ValmeRix")]
    [System.ComponentModel.Description(
        "What to display in the popup edit caption")]
    public FrequencyTextEntryAndDisplayPopupEdit.CaptionMode Caption_Mode {
        get => (FrequencyTextEntryAndDisplayPopupEdit.CaptionMode)
            GetValue(Caption_Mode_Property) ;
        set => SetValue(Caption_Mode_Property, value) ;
    }

    /// <summary>
    /// A null clock is accepted: Validation_Error keeps its last value, and unless the mode is
    /// Custom, Fit_Caption clears the caption and disables the combo.
    /// </summary>
    public virtual void Bind(Si5332ClockOutputConfig clock)
    {
        Clock = clock ;

        // Wireup drops the earlier clock's handler, also when the new clock is null.
        Sub_Helper.Wireup(Clock) ;
        if ( Clock != null ) {
            Validation_Error =  Clock.Error_For_Frequency_Editor() ;
        }

        Fit_Caption() ;
    }

    /// <summary>
    /// The editor is rebound before every popup, so it shows whichever clock this control holds at
    /// that moment.
    /// </summary>
    void Manager_BeforePopup(object sender, EventArgs e)
    {
        Manager.Control.Bind(Clock);
    }

    /// <summary>
    /// Runs once the popup is open, so the entry re-reads the clock status while the editor is
    /// visible.
    /// </summary>
    void Manager_PopupOpened(object sender, EventArgs e)
    {
        Manager.Control.Refresh_Frequency();
    }

    /// <summary>
    /// Resizing refits the caption, because in the plain case its digit count comes from the
    /// control's width.
    /// </summary>
    void Combo_SizeChanged(object sender, SizeChangedEventArgs e)
    {
        if ( Clock != null ) {
            Fit_Caption() ;
        }
    }

    /// <summary>
    /// Called for every property change on the current clock. The work runs synchronously on the UI
    /// thread because it touches controls.
    /// </summary>
    protected void Validate(object sender, EventArgs e)
    {
        UIUtils.Run_On_UI_Thread_Sync(UI_Validate) ;
    }

    // virtual to allow derived classes for the desired behavior
    protected virtual void Specialized_Caption_Mode_Behavior()
    {
    }

    /// <summary>
    /// Sets the caption, combo enablement and Input_Needed. Custom mode defers entirely to the
    /// derived override. Otherwise, a missing or unready clock gives an empty, disabled combo, and
    /// a blank entry without FSel asks for ENTER. Clock_Frequency mode shows the typed text, as
    /// does an invalid entry with no computed frequency. FSel shows both frequencies, and any other
    /// case shows the formatted frequency.
    /// </summary>
    void Fit_Caption()
    {
        if ( Caption_Mode == FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.Custom ) {
            Specialized_Caption_Mode_Behavior();
        }
        else {
            if ( Clock == null || !Clock.Is_Ready_For_Frequency_Entry ) {
                Caption = "" ;
                Combo.IsEnabled = false ;
                Input_Needed = false ;
            }
            else if ( Clock.Frequency_User.Is_Blank() && ! Clock.Is_FSel_Enabled ) {
                Combo.IsEnabled = true ;
                Input_Needed = true;
                Caption = "Please press ENTER after editing.";
            }
            else {
                Combo.IsEnabled = true ;
                Input_Needed = false;
                if ( Caption_Mode == FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.Clock_Frequency ) {
                    // displays whatever the user entered before validation
                    Caption = Clock.Frequency_User ;
                }
                else if ( (!Clock.Is_Freq_Valid)
                        && Clock.Frequency == null)
                {
                    // user has entered an unapproved frequency
                    // display the unapproved frequency in the style that the user entered
                    Caption = Clock.Frequency_User ;
                }
                else if ( Clock.Is_FSel_Enabled ) {
                    int digits = 3;
                    digits = Math_Ex.Clamp(4, digits, 16);
                    string n = String.Empty;
                    // Each half of the caption is the formatted frequency, or the ENTER prompt
                    // when that frequency is zero, and the halves are joined by " / ".
                    if ( Clock.Frequency == 0 ) {
                        n += string.Format("{0}", "Please press ENTER after editing.");
                    }
                    else {
                        string str = Clock.Frequency.ToFreqString(
                            RationalFraction.FormatMode.Logical, RationalFraction.FreqUnit.Hz, digits);

                        // display the actual clock frequency
                        n += string.Format("{0}", str);
                    }
                    if ( Clock.FSel_Clock.Frequency == 0 ) {
                        n += string.Format(" / {0}", "Please press ENTER after editing.");
                    }
                    else {
                        string str = Clock.FSel_Clock.Frequency.ToFreqString(
                            RationalFraction.FormatMode.Logical, RationalFraction.FreqUnit.Hz, digits);

                        // display the actual clock frequency
                        n += string.Format(" / {0}", str);
                    }
                    Caption = n ;
                    // Input stays needed until both the clock and its FSel clock have a user
                    // entry.
                    if ( Clock.Frequency_User.Is_Blank()
                            || Clock.FSel_Clock.Frequency_User.Is_Blank() ) {
                        Input_Needed = true ;
                    }
                    else {
                        Input_Needed = false ;
                    }
                }
                else {
                    // Don't show the derivation - nothing much to do here
                    // except maybe to round the frequency to the most
                    // significant digits.
                    int n1 = (int) ((this.ActualWidth - 160) / Combo.FontSize);
                    // The digit count is the width beyond 160 divided by the font size, truncated,
                    // then passed to Math_Ex.Clamp with bounds 4 and 16. For example, a width of
                    // 400 and a font size of 12 give 20 before clamping.
                    n1 = Math_Ex.Clamp(4, n1, 16);
                    Caption = Clock.Frequency.ToFreqString(
                        RationalFraction.FormatMode.Display, RationalFraction.FreqUnit.Hz, n1);
                }
            }
        }
    }

    /// <summary>
    /// Invoked by Sub_Helper.Wireup; it must subscribe the same handler that
    /// Unwire_Clock_Validation removes.
    /// </summary>
    void Wire_Clock_Validation(Si5332ClockOutputConfig clock)
    {
        clock.PropertyChanged += Validate ;
    }

    void Unwire_Clock_Validation(Si5332ClockOutputConfig clock)
    {
        clock.PropertyChanged -= Validate ;
    }

    void On_Load()
    {
        Manager.BeforePopup += Manager_BeforePopup;
        Manager.PopupOpened += Manager_PopupOpened;
        Combo.SizeChanged += Combo_SizeChanged;
    }

    void On_Unload()
    {
        Manager.BeforePopup -= Manager_BeforePopup;
        Manager.PopupOpened -= Manager_PopupOpened;
        Combo.SizeChanged -= Combo_SizeChanged;
    }

    /// <summary>
    /// The caption is refitted first; the error is refreshed only when a clock is bound, otherwise
    /// the previous error stays.
    /// </summary>
    void UI_Validate()
    {
        Fit_Caption() ;
        if ( Clock != null ) {
            Validation_Error = Clock.Error_For_Frequency_Editor() ;
        }
    }
}
}
