/*
 * Code-behind for a WPF control that shows one clock output of an Si535x design. Bind looks up the
 * named output config, binds the child controls to the same design and name, and subscribes to
 * change notifications on that output and on the design config. A change to the output's driver
 * source recomputes FSel_Enabled from the pin-controlled functions. A mode change, or a change of
 * FSel_Enabled, reruns _property_changed to resize the columns and show or hide the
 * frequency-select borders. A config change collapses the whole control when the package type
 * leaves no room for this output's index.
 */
#nullable disable
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    /// <summary>
    /// Interaction logic for Si535xClockOutputControl.xaml
    /// </summary>
    internal partial class Si535xClockOutputControl : UserControl, IBindClock<Si535xDesign>
    {
        private bool _Frequency_Select_Enabled = false;

        private Si535xDesign _Design;
        public Si535xDesign Design => _Design;

        private Si535xClockOutputConfig _Clock_Config;
        public Si535xClockOutputConfig Clock_Config => _Clock_Config;

        private Si535xFSelClockOutputConfig _Clock_Config_FS;
        public Si535xFSelClockOutputConfig Clock_Config_FS => _Clock_Config_FS;
        public Si535xClockOutputControl()
        {
            InitializeComponent();
            Crosstalk_Indicator.Show_Crosstalk_Wizard_Tooltip = false;
        }

        /// <summary>
        /// Defaults to false. WPF calls the callback only when the value actually changes, so
        /// setting the same value again does not lay out the control again.
        /// </summary>
        public static DependencyProperty FSel_Enabled_Property =
            DependencyProperty.Register(nameof(FSel_Enabled), typeof(bool), typeof(Si535xClockOutputControl),
                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None,
                    Frequency_Select_Config_Enabled_PropertyChanged));

        /// <summary>
        /// The DependencyProperty API needs a static callback, so this forwards to the instance
        /// whose value changed.
        /// </summary>
        private static void Frequency_Select_Config_Enabled_PropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((Si535xClockOutputControl)d)._property_changed(e);
        }

        [Category("ValmeRix"), Description("Enables the control to have two outputs for each Frequency Profile")]
        public bool FSel_Enabled
        {
            get => (bool)GetValue(FSel_Enabled_Property);
            set => SetValue(FSel_Enabled_Property, value);
        }

        public bool Frequency_Select_Enabled
        {
            get { return _Frequency_Select_Enabled; }
            set { _Frequency_Select_Enabled = value; }
        }



        /// <summary>
        /// Design is stored first because Handle_Si5350_Changes and the later helpers read it. If
        /// no output has clock_name, the method returns after that column adjustment, without
        /// binding children or subscribing, and any previous clock config stays in place.
        /// </summary>
        public void Bind(Si535xDesign design, string clock_name)
        {
            _Design = design;

            Handle_Si5350_Changes();

            //variables
            Si535xClockOutputConfig clock_config =
                Design.Config.Outputs.Find_By_Name(clock_name);

            if (clock_config == null)
                return;

            Crosstalk_Indicator.Bind(design, clock_name);

            // _Clock_Config must be set before _bind_clock and
            // _Update_FSel_Clock_Crosstalk_Indicator_Control run, because both read it.
            _Clock_Config = clock_config;

            Clock_Config.Add_PropertyChanged_Weak_Handler(Master_Clock_PropertyChanged); //connect events

            Design.Config.Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);

            _Clock_Config_FS = clock_config.Clock_Config_FS;


            _bind_clock(design, clock_name);
            _Update_FSel_Clock_Crosstalk_Indicator_Control();

            // Calls the handler directly with the one property name it reacts to, so the
            // package-based visibility is applied on the first bind and not only after a later
            // config change.
            Config_PropertyChanged(design.Config, new PropertyChangedEventArgs(nameof(Design.Config)));
        }

        /// <summary>
        /// Only two property names matter here. A driver source change re-reads the pin-controlled
        /// functions into FSel_Enabled. A mode change calls the layout directly, because
        /// FSel_Enabled may not have changed and its callback would then not fire.
        /// </summary>
        private void Master_Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == nameof(_Clock_Config.Si535x_Output_Driver_Source_AL))
            {
                _Update_FSel_Clock_Crosstalk_Indicator_Control();
            }
            else if (args.PropertyName == ClockConfig.Mode_Key)
            {
                // _property_changed does not read its argument, so an empty default value is
                // passed.
                _property_changed(default(DependencyPropertyChangedEventArgs));
            }
        }

        /// <summary>
        /// Reacts only to the whole-config notification. A 7mm package hides outputs with Index
        /// above 2, and a 9mm package hides those above 3. For example, Index 3 is collapsed on 7mm
        /// but visible on 9mm, and any other package shows every output. The sender must be an
        /// Si535xConfig, or the cast throws.
        /// </summary>
        private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            Si535xConfig config = (Si535xConfig)sender;

            if (args.PropertyName == nameof(Design.Config))
            {
                if (config.Package_Type == Si535xPackageType.Package7mm)
                {
                    if (_Clock_Config.Index > 2)
                    {
                        this.Visibility = Visibility.Collapsed;
                        return;
                    }
                }
                if (config.Package_Type == Si535xPackageType.Package9mm)
                {
                    if (_Clock_Config.Index > 3)
                    {
                        this.Visibility = Visibility.Collapsed;
                        return;
                    }
                }

                this.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// Acts only when Is_5350 is false. It removes the fourth clock column and the second mode
        /// column, sets column 4 to 303 and hides the divider. That 303 equals 218 plus the shift
        /// of 85 that _property_changed uses for the same kind of design when frequency select is
        /// off.
        /// </summary>
        private void Handle_Si5350_Changes()
        {
            if (Design == null) return;
            if (Design.Is_5350)
            {
                return;
            }

            ColClkOut4.Width = new GridLength(0); ClockOutputModeColumn2.Width = new GridLength(0);
            ClockOutputXColumnDefinition4.Width = new GridLength(303);
            OneClockDivider.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// The label uses the output's Index, not clock_name. One specific fixed part grade gets
        /// the alternative grid box in place of FRAC_Design_1, and exactly one of the two is
        /// visible and bound. The other child controls are bound for every part.
        /// </summary>
        private void _bind_clock(Si535xDesign design, string clock_name)
        {
            OneClock_GridBox.Content = $"Logical Output {_Clock_Config.Index}";

            if (Design.Part_Grade_Fixed == "Si5351A-B04487")
            {
                FRAC_Design_1.Visibility = Visibility.Collapsed;
                OneClock_Scroy_GridBox.Visibility = Visibility.Visible;  
                OneClock_Scroy_GridBox.Bind(design, clock_name);
            }
            else
            {
                FRAC_Design_1.Visibility = Visibility.Visible;
                OneClock_Scroy_GridBox.Visibility = Visibility.Collapsed;
                FRAC_Design_1.Bind(design, clock_name);
            }

            ClockConfigModeControl1.Bind(design, clock_name);

            //divider
            OneClockDivider.Bind(design, clock_name);

            //driver
            OneClockDriver.Bind(design, clock_name);
        }

        /// <summary>
        /// Frequency select counts as enabled if either frequency-switch flag is among the output's
        /// pin-controlled functions. Assigning the dependency property triggers the layout only
        /// when the result differs from the current value.
        /// </summary>
        private void _Update_FSel_Clock_Crosstalk_Indicator_Control()
        {
            bool F = _Clock_Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction.Frequency_Switch)
                     || _Clock_Config.Pin_Controlled_Functions.HasFlag(PinControlledFunction
                         .Frequency_Switch_Input_Divider);

            FSel_Enabled = F;
        }

        /// <summary>
        /// Lays out the row for the current FSel_Enabled and mode. The shift is 0 when Is_5350 is
        /// true and 85 otherwise. For example, with frequency select on and Is_5350 false, column 4
        /// is 199 + 85 = 284 and the outer columns are 15 wide. With it off, or with the clock
        /// disabled, column 4 is 218 + 85 = 303 and the outer columns are 5 wide.
        /// </summary>
        protected void _property_changed(DependencyPropertyChangedEventArgs args)
        {
            int shift = Design.Is_5350 ? 0 : 85;

            if (FSel_Enabled && _Clock_Config.Mode != ClockConfigMode.Clock_Disabled)
            {
                Clock_Config_Fsel_White_Border_Right.Visibility = Visibility.Visible;
                Fsel_Option_And_Right_White_Border.Visibility = Visibility.Visible;
                First_ClockOutput.Width = new GridLength(15);
                ClockOutputXColumnDefinition4.Width = new GridLength(199 + shift);
                Second_Clockoutput.Width = new GridLength(15);
            }
            else
            {
                Clock_Config_Fsel_White_Border_Right.Visibility = Visibility.Collapsed;
                Fsel_Option_And_Right_White_Border.Visibility = Visibility.Collapsed;
                First_ClockOutput.Width = new GridLength(5);
                ClockOutputXColumnDefinition4.Width =  new GridLength(218 + shift); ;
                Second_Clockoutput.Width = new GridLength(5);
            }
        }
    }
}
