/*
 * Drives a WPF panel that edits one Si512x IO pin of a design and adapts its layout to the pin's
 * mode. Bind must run once after construction: it finds the pin by name, binds the child editors,
 * subscribes to changes on the pin, on the design's pin collection and on the input clock found
 * through Meta.Input_Or_Output, then runs the three update methods to bring the view in line.
 * After that, changes on the pin or on any pin in the collection re-run UpdatePinModeLayout, and
 * input clock changes refresh the input label and the divided clock. The divided clock is a
 * private ClockConfig that this panel alone writes; DividedFrequency only shows it.
 */
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using System.Linq;
using System.Windows;
using System.Windows.Controls;


namespace A {
    public partial class Si512xPinPanel : UserControl, ITaggedControl
    {
        /// <summary>
        /// Part ID that gets the wider reference-divider range and never shows the divider editor.
        /// Pad 2 on any other part does show the editor and computes its divided clock through
        /// RationalFraction.HZ.
        /// </summary>
        private const Com.ValmeRix.Timing.Device.Misc.PartID ExtendedDividerPartId = Com.ValmeRix.Timing.Device.Misc.PartID.Si51218;

        private const Si512xIOPinMode FrequencySelectMode = Si512xIOPinMode.Freq_Select;

        private const Com.ValmeRix.Timing.Device.Data.ClockConfigMode NoFrequencyMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Unused;

        private const Com.ValmeRix.Timing.Device.Data.ClockConfigMode FixedFrequencyMode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Enabled;

        /// <summary>
        /// Rounding option passed to ToFreqString when the input frequency label is built.
        /// </summary>
        private const Com.ValmeRix.Timing.Misc.RationalFraction.HOL FrequencyStringRounding = Com.ValmeRix.Timing.Misc.RationalFraction.HOL.All;

        private Si512xDesign design;

        private Si512xIOPin pin;

        /// <summary>
        /// Clock looked up in Bind through Meta.Input_Or_Output; it stays null when the lookup
        /// fails, and then every method that reads it skips its frequency work.
        /// </summary>
        private Com.ValmeRix.Timing.Device.Data.IClockIndexedConfig inputClock;

        /// <summary>
        /// Holds the frequency shown by DividedFrequency. It is built once in the constructor so
        /// that Bind can hand DividedFrequency the same instance that UpdateDividedClock later
        /// mutates.
        /// </summary>
        private Com.ValmeRix.Timing.Device.Data.ClockConfig dividedClock;

        public Si512xPinPanel()
        {
            InitializeComponent();
            dividedClock = new Com.ValmeRix.Timing.Device.Data.ClockConfig(XUZ.ZZ(6406));
        }

        public void Bind(Si512xDesign design, string pinName)
        {
            this.design = design;
            // The design is cast to its SingleDeviceDesign base each time it is used. If no pin
            // matches pinName, Bind returns here, so no child is bound and no handler is attached.
            this.pin = (this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Meta.IO_Pin(pinName);
            if (this.pin == null)
            {
                return;
            }
            PinSettings.Bind_Pull_Mode(design, pinName);
            PinModeSelector.Bind(design, pinName);
            this.pin.Add_PropertyChanged_Weak_Handler(Pin_OnPropertyChanged);
            OutputClock1Frequency.Bind(this.pin.Output_Clock1);
            OutputClock2Frequency.Bind(this.pin.Output_Clock2);
            (this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Config.IO_Pins.UO += IO_Pin_Collection_Item_PropertyChanged;
            inputClock = (this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Meta.Input_Or_Output(XUZ.ZZ(43));
            if (inputClock != null)
            {
                ((IWeakPropertyChanged)inputClock).Add_PropertyChanged_Weak_Handler(IN0_PropertyChanged);
            }
            // On the extended-divider part only, pad 2 gets a divider range of 2 to 262016. The
            // limits are set before the value is assigned.
            if ((this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Part_ID == ExtendedDividerPartId && this.pin.Pad_Number == 2)
            {
                ReferenceDivider.Minimum = 2.0;
                ReferenceDivider.Maximum = 262016.0;
            }
            ReferenceDivider.Value = Com.ValmeRix.Timing.Misc.RationalFraction.GA(this.pin.Reference_Divider);
            ReferenceDivider.Bind_OutputFrequencyDpEdits(design, this.pin);
            DividedFrequency.Bind(dividedClock);
            // The handler is attached only after the initial Value is assigned, so that assignment
            // is never routed through Divider_Value_OnValueUpdated.
            ReferenceDivider.ValueUpdated += Divider_Value_OnValueUpdated;
            // Initial refresh, in this order: input label, then layout for the current mode, then
            // the divided clock.
            UpdateInputFrequencyLabels();
            UpdatePinModeLayout();
            UpdateDividedClock();
        }

        private void IN0_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            UpdateInputFrequencyLabels();
            UpdateDividedClock();
        }

        /// <summary>
        /// Runs when the user changes the divider. UpdateDividedClock reads ReferenceDivider.Value
        /// directly rather than pin.Reference_Divider, so it may run before the pin is written.
        /// </summary>
        private void Divider_Value_OnValueUpdated(object sender, DoubleValueUpdatedEventArgs doubleValueUpdatedEventArgs)
        {
            UpdateDividedClock();
            pin.Reference_Divider = Com.ValmeRix.Timing.Misc.RationalFraction.OA(ReferenceDivider.Value);
        }

        /// <summary>
        /// With no input clock, an empty frequency or an invalid frequency, the divided clock is
        /// cleared and set to Unused. Otherwise it gets a frequency and Enabled mode.
        /// DividedFrequency is disabled in both branches, so it only displays the result.
        /// </summary>
        private void UpdateDividedClock()
        {
            if (inputClock == null || ((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Is_Frequency_Empty || !((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Is_Freq_Valid)
            {
                dividedClock.Frequency = null;
                dividedClock.Mode = NoFrequencyMode;
                DividedFrequency.IsEnabled = false;
            }
            else if (Com.ValmeRix.Timing.Misc.RationalFraction.LA(((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Frequency, null) && ((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Is_Freq_Valid)
            {
                // Only pad 2 on a part other than ExtendedDividerPartId passes the input frequency
                // and the divider value through RationalFraction.HZ. Every other pin copies the
                // input frequency unchanged. For example, pad 2 on the extended part shows the raw
                // input frequency.
                dividedClock.Frequency = ((pin.Pad_Number == 2 && (this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Part_ID != ExtendedDividerPartId) ? Com.ValmeRix.Timing.Misc.RationalFraction.HZ(((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Frequency, Com.ValmeRix.Timing.Misc.RationalFraction.OA(ReferenceDivider.Value)) : ((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Frequency);
                dividedClock.Mode = FixedFrequencyMode;
                DividedFrequency.IsEnabled = false;
            }
        }

        private void Pin_OnPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Reacts to a single property name taken from XUZ.ZZ; all other pin property changes
            // are ignored here.
            if (e.PropertyName == XUZ.ZZ(841))
            {
                // When the pin is in Ref_Clk and the WA check of the divider against 2.0 holds,
                // the divider is reset to 2. Both the pin model and the control are written so
                // that they stay in step.
                if (pin.Pin_Mode == Si512xIOPinMode.Ref_Clk && Com.ValmeRix.Timing.Misc.RationalFraction.WA(pin.Reference_Divider, 2.0))
                {
                    pin.Reference_Divider = Com.ValmeRix.Timing.Misc.RationalFraction.OA(2);
                    ReferenceDivider.Value = 2.0;
                }
                UpdatePinModeLayout();
            }
        }

        /// <summary>
        /// Picks one of four layouts. Each branch sets visibility and then gives the Star width to
        /// the column it shows, while hidden columns get Auto.
        /// </summary>
        private void UpdatePinModeLayout()
        {
            // Out_Clk while any pin in the design is in Freq_Select shows both output clock grids
            // at equal Star widths. For example, if another pin is set to Freq_Select and this pin
            // is Out_Clk, this branch wins over the plain Out_Clk branch below.
            if (Enumerable.Any((this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Config.IO_Pins, ioPin => ioPin.Pin_Mode == FrequencySelectMode) && pin.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                OutputClock2Grid.Visibility = Visibility.Visible;
                OutputClock1Grid.Visibility = Visibility.Visible;
                OutputClock1Label.Visibility = Visibility.Visible;
                ReferenceDividerGrid.Visibility = Visibility.Collapsed;
                PinSettings.Visibility = Visibility.Collapsed;
                OutputClock1Column.Width = new GridLength(1.0, GridUnitType.Star);
                OutputClock2Column.Width = new GridLength(1.0, GridUnitType.Star);
                ReferenceDividerColumn.Width = new GridLength(1.0, GridUnitType.Auto);
                PinSettingsColumn.Width = new GridLength(1.0, GridUnitType.Auto);
            }
            else if (pin.Pin_Mode == Si512xIOPinMode.Ref_Clk)
            {
                OutputClock1Grid.Visibility = Visibility.Collapsed;
                OutputClock2Grid.Visibility = Visibility.Collapsed;
                PinSettings.Visibility = Visibility.Collapsed;
                ReferenceDividerGrid.Visibility = Visibility.Visible;
                OutputClock1Column.Width = new GridLength(1.0, GridUnitType.Auto);
                OutputClock2Column.Width = new GridLength(1.0, GridUnitType.Auto);
                ReferenceDividerColumn.Width = new GridLength(1.0, GridUnitType.Star);
                PinSettingsColumn.Width = new GridLength(1.0, GridUnitType.Auto);
                // The divider editor and its labels appear only for pad 2 on a part other than
                // ExtendedDividerPartId, which is the same test UpdateDividedClock uses to choose
                // HZ. DividerColumn takes 1 Star and the divided frequency takes 2 Star.
                if (pin.Pad_Number == 2 && (this.design as Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Com.ValmeRix.Timing.Device.Si512x.IO.Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, Si512xPart, Com.ValmeRix.Timing.Device.StandardRegmapSetting, Com.ValmeRix.Timing.Device.StandardRegmapRegister>).Part_ID != ExtendedDividerPartId)
                {
                    InputFrequencyLabel.Visibility = Visibility.Visible;
                    ReferenceDivider.Visibility = Visibility.Visible;
                    DividedFrequencyLabel.Visibility = Visibility.Visible;
                    DividedFrequency.Visibility = Visibility.Visible;
                    DividerColumn.Width = new GridLength(1.0, GridUnitType.Star);
                    DividedFrequencyColumn.Width = new GridLength(2.0, GridUnitType.Star);
                }
                else
                {
                    // DividedFrequency itself stays visible here, and its column takes the Star
                    // width.
                    InputFrequencyLabel.Visibility = Visibility.Collapsed;
                    ReferenceDivider.Visibility = Visibility.Collapsed;
                    DividedFrequencyLabel.Visibility = Visibility.Collapsed;
                    DividerColumn.Width = new GridLength(1.0, GridUnitType.Auto);
                    DividedFrequencyColumn.Width = new GridLength(1.0, GridUnitType.Star);
                }
            }
            else if (pin.Pin_Mode == Si512xIOPinMode.Out_Clk)
            {
                // Plain Out_Clk: only the first output clock is shown, and without its label.
                OutputClock2Grid.Visibility = Visibility.Collapsed;
                OutputClock1Grid.Visibility = Visibility.Visible;
                PinSettings.Visibility = Visibility.Collapsed;
                OutputClock1Label.Visibility = Visibility.Collapsed;
                ReferenceDividerGrid.Visibility = Visibility.Collapsed;
                OutputClock1Column.Width = new GridLength(1.0, GridUnitType.Star);
                OutputClock2Column.Width = new GridLength(1.0, GridUnitType.Auto);
                ReferenceDividerColumn.Width = new GridLength(1.0, GridUnitType.Auto);
                PinSettingsColumn.Width = new GridLength(1.0, GridUnitType.Auto);
            }
            else
            {
                // Any mode not handled above shows only the pin settings, at full Star width.
                PinSettings.Visibility = Visibility.Visible;
                OutputClock2Grid.Visibility = Visibility.Collapsed;
                OutputClock1Grid.Visibility = Visibility.Collapsed;
                OutputClock1Label.Visibility = Visibility.Collapsed;
                ReferenceDividerGrid.Visibility = Visibility.Collapsed;
                PinSettingsColumn.Width = new GridLength(1.0, GridUnitType.Star);
                OutputClock1Column.Width = new GridLength(1.0, GridUnitType.Auto);
                OutputClock2Column.Width = new GridLength(1.0, GridUnitType.Auto);
                ReferenceDividerColumn.Width = new GridLength(1.0, GridUnitType.Auto);
            }
        }

        /// <summary>
        /// Raised for a property change on any pin in the design's IO_Pins collection; the event
        /// arguments are not used.
        /// </summary>
        private void IO_Pin_Collection_Item_PropertyChanged(object sender, CAL fullyObservableCollectionItemPropertyChangedEventArgs)
        {
            UpdatePinModeLayout();
        }

        private void UpdateSettingsEnabled()
        {
            // Enabled for any mode except the enum value 0.
            PinSettings.IsEnabled = pin.Pin_Mode != 0;
        }

        private void UpdateGridEnabled()
        {
            MainGrid.IsEnabled = (pin.Pin_Mode == Si512xIOPinMode.Unused);
        }

        private void UpdateInputFrequencyLabels()
        {
            // The pin label is set before the null check, so it is refreshed even when there is no
            // input clock.
            PinLabel.Content = HYL.BZ(XUZ.ZZ(6187), pin.Pin_Number);
            if (inputClock == null)
            {
                return;
            }
            string text = string.Empty;
            // An empty or invalid frequency shows the fixed XUZ.ZZ text instead of a number. A
            // valid one is formatted by ToFreqString with the arguments 0, FrequencyStringRounding
            // and 3.
            if (((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Is_Frequency_Empty || !((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Is_Freq_Valid)
            {
                text = XUZ.ZZ(6198);
            }
            else
            {
                text += Com.ValmeRix.Timing.Device.Misc.DeviceExtensionMethods.ToFreqString(((Com.ValmeRix.Timing.Device.Data.IClockFrequency)inputClock).Frequency, 0, FrequencyStringRounding, 3);
            }
            // Pad 2 gets an extra suffix after the frequency or the placeholder text.
            if (pin.Pad_Number == 2)
            {
                text += XUZ.ZZ(6217);
            }
            InputFrequencyLabel.Content = text;
        }

        /// <summary>
        /// Explicit ITaggedControl implementation that forwards to the control's own Tag property.
        /// </summary>
        object ITaggedControl.Tag
        {
            get
            {
                return Tag;
            }
            set
            {
                Tag = value;
            }
        }
    }
}
