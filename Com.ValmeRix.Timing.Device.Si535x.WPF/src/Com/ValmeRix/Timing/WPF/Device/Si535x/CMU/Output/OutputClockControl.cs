/*
 * WPF controls that show and edit one output clock of an Si535x design. OutputClockControl looks
 * up the output by name, binds its child editors to it, and listens weakly for property changes on
 * the output and on the design config. When the mode is Fixed it shows the frequency editors;
 * otherwise it shows the drive-strength and disabled-state editors. The smaller controls turn the
 * output's properties into combo choices, popup captions and text, and write the OUTNBias feature
 * flag from a checkbox. OutputDividerControl shows a reference divider editor only when
 * frequency-select pins control the output and the mode is not Fixed.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.WPF.Device.Si535x.CMU.Output
{
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.Device.WPF.Misc;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si535x;
    using Com.ValmeRix.Timing.Device.Si535x.Data;
    using Com.ValmeRix.Timing.Device.Si535x.IO;
    using Com.ValmeRix.Timing.Device.Si535x.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.Device.Data;


    internal partial class OutputClockControl : UserControl, IBindClock<Si535xDesign>
    {
        /// <summary>
        /// Stays null until _Bind runs; _DesignOutput returns early while it is null.
        /// </summary>
        private Si535xClockOutputConfig _clock;

        public OutputClockControl()
        {
            this.InitializeComponent();
        }

        #region IBindClock Members

        /// <summary>
        /// If no output has that name, the method returns without binding, so the child controls
        /// keep their unbound state.
        /// </summary>
        public void Bind(Si535xDesign design, String clock_name)
        {
            Si535xClockOutputConfig clock;
            if ((clock = design.Config.Outputs.Find_By_Name(clock_name)) == null) return;

            _Bind(clock);
        }

        #endregion

        /// <summary>
        /// _clock is assigned first because the handlers and _DesignOutput read the field rather
        /// than the argument. One ClockConfig instance is shared by both frequency controls. The
        /// final call passes a made-up "Is_Supported" event to Config_PropertyChanged so the
        /// initial visibility is set without waiting for a real notification.
        /// </summary>
        public void _Bind(Si535xClockOutputConfig clock)
        {
            _clock = clock;
            _ClockOutputModeControl.Bind(clock);
            _ClockDriveStrengthControl.Bind(clock);
            _ClockDisableStateControl.Bind(clock);
            _clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            _clock.Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            ClockConfig config = new ClockConfig("Output");
            _ClockFrequencyControl.Bind(clock.Design, config);
            _ClockFrequencyControl2.Bind(clock.Design, config);
            _ClockOutputBiasControl._Bind(clock);

            _DesignOutput(clock);
            Config_PropertyChanged(clock.Design.Config, new PropertyChangedEventArgs("Is_Supported"));
        }

        /// <summary>
        /// Only "Is_Supported" is handled, and the flag is read from the bound output rather than
        /// from the sender. An unsupported output collapses the whole control.
        /// </summary>
        void Config_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            Si535xConfig config = (Si535xConfig)sender;
            if (args.PropertyName == "Is_Supported")
            {
                if (!_clock.Is_Supported)
                    this.Visibility = System.Windows.Visibility.Collapsed;
                else
                    this.Visibility = System.Windows.Visibility.Visible;
            }
        }

        void Clock_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            // Only a frequency or mode change can alter which editors are visible, so other
            // properties are ignored.
            if (args.PropertyName == "Frequency" || args.PropertyName == ClockConfig.Mode_Key)
            {
                _DesignOutput(_clock);
            }
        }

        /// <summary>
        /// Works from _clock, not from the clock argument.
        /// </summary>
        void _DesignOutput(Si535xClockOutputConfig clock)
        {
            if (_clock == null) return;
            // The placeholder is replaced in place, so only the first call has an effect. For
            // example, "Output {INDEX}" with Index 3 becomes "Output 3", and later calls find no
            // "{INDEX}" and leave it unchanged.
            _IndexTextBlock.Text = _IndexTextBlock.Text.Replace("{INDEX}",
                _clock.Index.ToString());

            if (_clock.Mode == ClockConfigMode.Fixed)
            {
                _ClockFrequencyControl.Visibility = System.Windows.Visibility.Visible;
                _ClockFrequencyControl2.Visibility = System.Windows.Visibility.Visible;
                _ClockDriveStrengthControl.Visibility = System.Windows.Visibility.Collapsed;
                _ClockDisableStateControl.Visibility = System.Windows.Visibility.Collapsed;
            }
            else
            {
                _ClockFrequencyControl.Visibility = System.Windows.Visibility.Collapsed;
                _ClockFrequencyControl2.Visibility = System.Windows.Visibility.Collapsed;
                _ClockDriveStrengthControl.Visibility = System.Windows.Visibility.Visible;
                _ClockDisableStateControl.Visibility = System.Windows.Visibility.Visible;
            }
        }
    }

    internal class DisabledStateComboEdit : EnumComboEditControl<OutputDisabledStateID>
    {
        public DisabledStateComboEdit()
        {
        }

        /// <summary>
        /// Clear_Items runs first so that binding again does not add the three choices twice. The
        /// captions are then tied to the output's "Disabled_State" property.
        /// </summary>
        public void Bind(Si535xClockOutputConfig config)
        {
            base.Clear_Items();
            Add(OutputDisabledStateID.StopLow, "Low");
            Add(OutputDisabledStateID.StopHigh, "High");
            Add(OutputDisabledStateID.HiZ, "Hi-Z");
            Bind(config, "Disabled_State");
        }
    }

    internal partial class OutputModeInfoControl : UserControl
    {
        Si535xClockOutputConfig _ClockConfig;

        public OutputModeInfoControl()
        {
            InitializeComponent();
        }

        public void Bind(Si535xClockOutputConfig clock)
        {
            _ClockConfig = clock;
            _ClockConfig.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            _DesignOutput();
            _DesignOutput2();
        }

        /// <summary>
        /// Only a frequency change refreshes the second row, but any change refreshes the first
        /// line.
        /// </summary>
        void Clock_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Frequency")
            {
                _DesignOutput2();
            }
            _DesignOutput();
        }

        /// <summary>
        /// The second row is given a fixed 24-unit height only for an FSEL output that is not
        /// Fixed. In every other case the text is collapsed and the row is set to Auto so it takes
        /// no space.
        /// </summary>
        void _DesignOutput2()
        {
            if (_ClockConfig.Is_Fsel)
            {
                if (_ClockConfig.Mode != ClockConfigMode.Fixed)
                {
                    _TextBlock2.Visibility = System.Windows.Visibility.Visible;
                    _RowDefinition2.Height = new GridLength(24);
                    return;
                }
            }
            _TextBlock2.Visibility = System.Windows.Visibility.Collapsed;
            _RowDefinition2.Height = new GridLength(1, GridUnitType.Auto);
        }

        void _DesignOutput()
        {
            // In Fixed mode the first line reads "Fixed" and the second row is re-evaluated, which
            // collapses it. The frequency text is not built.
            if (_ClockConfig == null) return;
            if (_ClockConfig.Mode == ClockConfigMode.Fixed)
            {
                this._TextBlock1.Text = "Fixed";
                this._DesignOutput2();
                return;
            }

            string edge_speed_mode = string.Empty;
            // f is 0 whenever the Frequency_Select_0 flag is set, and 1 in every other case, even
            // when neither select flag is set.
            int f = _ClockConfig.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0) ? 0 : 1;
            if (_ClockConfig.Is_Fsel)
            {
                edge_speed_mode = String.Format("FSEL{0}=", f);
            }
            // With Is_Fsel true and f = 0, the text is "FSEL0=" followed by the ToFreqString
            // result; without Is_Fsel, only the frequency string is shown.
            _TextBlock1.Text = string.Format("{0}{1}", edge_speed_mode, DeviceExtensionMethods.ToFreqString(_ClockConfig.Frequency, RationalFraction.FormatMode.Auto,
                RationalFraction.HOL.High, 3));
            // Without a Clock_Config_FS, the second text block keeps whatever text it already had.
            if (_ClockConfig.Clock_Config_FS == null) return;
            _TextBlock2.Text = String.Format("Pins F{0}, F{0}Z, DVDD=3.33V slow edge (FSEL{0}), {1}", f,
                DeviceExtensionMethods.ToFreqString(_ClockConfig.Clock_Config_FS.Frequency, RationalFraction.FormatMode.Auto,
                RationalFraction.HOL.High, 3));
        }
    }

    internal partial class OutputBiasControl : UserControl
    {
        private Si535xClockOutputConfig _ClockConfig;

        /// <summary>
        /// While this counter is above zero, _Update leaves the checkbox alone. A notification
        /// raised synchronously while the control writes Features therefore cannot reset the box
        /// that caused the write.
        /// </summary>
        private Int32 _Suspend_Counter;
        public OutputBiasControl()
        {
            InitializeComponent();
            // Both the Checked and Unchecked events go to one handler, so either change writes the
            // current state to the flag.
            _CheckEdit1.Checked += new EventHandler<RoutedEventArgs>(CheckEdit_Checked);
            _CheckEdit1.Unchecked += new EventHandler<RoutedEventArgs>(CheckEdit_Checked);
        }

        void CheckEdit_Checked(object sender, RoutedEventArgs e)
        {
            this.Output_Controlled_By_Pins_Change();
        }

        public void _Bind(Si535xClockOutputConfig clock)
        {
            _ClockConfig = clock;
            _ClockConfig.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
            _UpdateControlState();
            _Update();
        }

        /// <summary>
        /// A Pin_Controlled_Functions change re-reads the checkbox from Features, and a mode change
        /// only updates whether the checkbox is enabled.
        /// </summary>
        void Output_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Pin_Controlled_Functions")
            {
                _Update();
                return;
            }
            if (args.PropertyName == ClockConfig.Mode_Key)
            {
                _UpdateControlState();
            }
        }

        void _UpdateControlState()
        {
            // In Fixed mode the checkbox is disabled but keeps its checked state.
            if (_ClockConfig.Mode == ClockConfigMode.Fixed)
            {
                _CheckEdit1.IsEnabled = false;
                return;
            }
            _CheckEdit1.IsEnabled = true;
   
        }

        void Output_Controlled_By_Pins_Change()
        {
            _Suspend_Counter++;
            // Sets or clears OUTNBias to match the checkbox; the counter around the write keeps
            // _Update from reacting to it.
            _ClockConfig.Features = _ClockConfig.Features.Set(ClockOutputFeature.OUTNBias, _CheckEdit1.IsChecked.Value);
            _Suspend_Counter--;
        }

        void _Update()
        {
            if (_Suspend_Counter > 0) return;
            // Skipped while a write from this control is in progress; otherwise the box mirrors
            // the OUTNBias flag.
            _CheckEdit1.SetChecked(_ClockConfig.Features.HasFlag(ClockOutputFeature.OUTNBias));
        }
    }

    internal class DriveStrengthComboEdit : ComboEditControl<int>
    {
        Si535xClockOutputConfig _ClockConfig;

        public DriveStrengthComboEdit()
        {
        }

        public void Bind(Si535xClockOutputConfig config)
        {
            _ClockConfig = config;
            // The offered choices are 2, 4, 6 and 8, bound to the output's "Drive_Strength"
            // property.
            this.Bind(_ClockConfig, "Drive_Strength", new int[] { 2, 4, 6, 8 }, false, false);
        }

        /// <summary>
        /// Item 4 is shown as "4 mA".
        /// </summary>
        protected override string Caption_Fixed(ComboEditCaptionMode mode, int item)
        {
            return String.Format("{0} mA", item);
        }
    }
    internal partial class DriveStrengthPopupContent : UserControl
    {
        public DriveStrengthPopupContent()
        {
            InitializeComponent();
        }
    }

    internal class DriveStrengthPopupEdit : PopupEditControlWithManager<DriveStrengthPopupContent>
    {
        Si535xClockOutputConfig _ClockConfig;
        public DriveStrengthPopupEdit()
            : base()
        {
            // Subscribed once in the constructor, so the inner combo is rebound to the current
            // output each time the popup opens.
            this.Manager.BeforePopup += Manager_BeforePopup;
        }

        public void Bind(Si535xClockOutputConfig config)
        {
            _ClockConfig = config;
            _ClockConfig.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            _DesignOutput();
        }

        void Manager_BeforePopup(Object sender, EventArgs e)
        {
            // Binds the popup's combo to the output that was last passed to Bind.
            this.Manager.Control._DriveStrengthComboEdit.Bind(_ClockConfig);
        }

        void Clock_PropertyChanged(Object snder, PropertyChangedEventArgs args)
        {
            // Only a drive-strength change alters the caption.
            if (args.PropertyName == "Drive_Strength") _DesignOutput();
        }

        void _DesignOutput()
        {
            if (_ClockConfig == null) return;
            // Uses the same "N mA" form as the combo items, so the closed popup matches the
            // selected choice.
            base.Caption = String.Format("{0} mA", _ClockConfig.Drive_Strength);
        }
    }

    internal partial class OutputDividerControl : UserControl, IBindClock<Si535xDesign>
    {
        private Si535xDesign _Design;
        private Si535xClockOutputConfig _ClockConfig;

        public OutputDividerControl()
        {
            this.InitializeComponent();
        }

        #region IBindClock Members

        /// <summary>
        /// Binding happens in this order: store the design, find the output, subscribe to its
        /// changes, then bind one divider editor to the output and the other to its
        /// Clock_Config_FS.
        /// </summary>
        public void Bind(Si535xDesign design, String clock_name)
        {
            _Design = design;
            // load _ClockConfig
            Si535xClockOutputConfig clock;
            clock = design.Config.Outputs.Find_By_Name(clock_name);
            _ClockConfig = clock;
            _ClockConfig.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            _ClockDivUIntEditControl.Bind(_ClockConfig);
            _ClockRefDivUIntEditControl.Bind(_ClockConfig.Clock_Config_FS);
            _DesignOutput();
        }

        /// <summary>
        /// The visibility is recomputed only for frequency or mode changes.
        /// </summary>
        void Clock_PropertyChanged(Object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == "Frequency" || args.PropertyName == ClockConfig.Mode_Key)
            {
                _DesignOutput();
            }
        }

        void _DesignOutput()
        {
            // For example, with Frequency_Select_1 set and a mode other than Fixed, the reference
            // divider editor is shown. With no select flag set, or in Fixed mode, execution
            // reaches the end and the editor is collapsed.
            if (_ClockConfig.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_0)
                || _ClockConfig.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Select_1))
            {
                if (_ClockConfig.Mode != ClockConfigMode.Fixed)
                {
                    _ClockRefDivUIntEditControl.Visibility = System.Windows.Visibility.Visible;
                    return;
                }
            }
            _ClockRefDivUIntEditControl.Visibility = System.Windows.Visibility.Collapsed;
        }
        #endregion
    }
}
