/*
 * Shows a row of radio buttons for one clock output, one per input pin plus "None", that chooses
 * which input pin drives that output's enable function. Init looks up the output, derives its
 * function flag, and hooks listeners on the output and on every input pin. Checking a radio writes
 * the flag onto the chosen pin and clears it from all others. Pin or output changes made elsewhere
 * flow back the other way, re-checking the matching radio, hiding disabled pins, or disabling the
 * row. A counter keeps these two directions from triggering each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using Visibility = System.Windows.Visibility;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF.Controls.Si5332
{
    public partial class PinRadioControl
    {
        private Si5332Design Design;
        private int Output_Index;
        private Si5332ClockOutputConfig Clock;
        private Si5332PinControlledFunction Control_Function;

        /// <summary>
        /// The counter is raised while a radio is being checked from code, so Radio_OnChecked
        /// ignores those checks and does not write back to the pins.
        /// </summary>
        protected int Is_Radio_Change_Handled;     // 0 means it is OK to handle the Radio changed event. > 0 means it is not ok

        /// <summary>
        /// Keyed by pin index. Each listener watches that pin's Control_Functions value and is used
        /// to read and write it.
        /// </summary>
        private readonly Dictionary<int, Pin_Listener> Input_Pin_Config_Listeners = new Dictionary<int, Pin_Listener>();

        public PinRadioControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Flag indicating whether or not to show the Separator
        /// </summary>
        public static DependencyProperty Hide_Separator_Property = DependencyProperty.Register("Hide_Separator", typeof(bool), typeof(PinRadioControl),
                                new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.None, (DePropObj, DePropChg) => ((PinRadioControl)DePropObj).On_Hide_Separator_Changed(DePropChg)));

        [Category("ValmeRix")]
        [Description("This is displayed in VS.NET property editor")]
        public bool Hide_Separator
        {
            get => (bool)GetValue(Hide_Separator_Property);
            set => SetValue(Hide_Separator_Property, value);
        }

        /// <summary>
        /// Called when the <see cref="Hide_Separator"/> dependency property changes
        /// </summary>
        /// <param name="DePropChg"></param>
        protected void On_Hide_Separator_Changed(DependencyPropertyChangedEventArgs DePropChg)
        {
            ((Rectangle)Separator).Visibility = Hide_Separator ? Visibility.Collapsed : Visibility.Visible;
        }

        public void Init(Si5332Design design, int output_index)
        {
            // All eight radios share one group name per output, so they exclude each other within
            // this row but not across rows.
            Control_Radio_None.Group_Name = "Output " + output_index;
            Control_Radio_In1.Group_Name = "Output " + output_index;
            Control_Radio_In2.Group_Name = "Output " + output_index;
            Control_Radio_In3.Group_Name = "Output " + output_index;
            Control_Radio_In4.Group_Name = "Output " + output_index;
            Control_Radio_In5.Group_Name = "Output " + output_index;
            Control_Radio_In6.Group_Name = "Output " + output_index;
            Control_Radio_In7.Group_Name = "Output " + output_index;

            Design = design;
            Output_Index = output_index;
            Clock = Design.Config.Outputs.Items.FirstOrDefault(c => c.Index == Output_Index);
            // An output index with no matching clock hides the whole row and skips all wiring.
            if (Clock == null)
            {
                Visibility = Visibility.Collapsed;
                return;
            }
            Clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
            // The flag for this row comes from the part ID and the clock's name, not from the
            // index.
            Control_Function = Si5332Utils.Get_OEB_Control_Function_From_Output_Index(Design.Part_ID, Clock.Name);

            // Listeners must exist before Init_Selected_Radio runs, because it reads pin flags
            // through them.
            Init_Pin_Config_Listeners();
            Init_Output_Name();
            Init_Included_Radios();
            Clock_Mode_Changed();
        }

        private void Clock_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            if (propertyChangedEventArgs.PropertyName == ClockConfig.Mode_Key)
            {
                Clock_Mode_Changed();
            }
        }

        private void Pin_Config_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs propertyChangedEventArgs)
        {
            // A change to a pin's flags re-syncs which radio is checked. A change to its selection
            // setting recomputes which radios are shown.
            if (propertyChangedEventArgs.PropertyName == Si5332PinConfig.Control_Functions_Key)
            {
                Init_Selected_Radio();
            }
            else if (propertyChangedEventArgs.PropertyName == Si5332PinConfig.Control_Function_Selection_Key)
            {
                Init_Included_Radios();
            }
        }

        private void Radio_OnChecked(object sender, RoutedEventArgs routedEventArgs)
        {
            // Re-entry guard: setting pin flags below fires Pin_Config_PropertyChanged, which
            // would otherwise re-check radios mid-update.
            if (Is_Radio_Change_Handled > 0) return;
            Is_Radio_Change_Handled++;

            var radio = (RadioButtonWithTextWrap) sender;
            foreach (var pair in Input_Pin_Config_Listeners)
            {
                var functions = pair.Value.Get_Value<Si5332PinControlledFunction>();
                // The radio's Tag is parsed as an int and compared with each pin index. The flag
                // is set on the matching pin and cleared on every other pin. A tag that matches no
                // pin therefore clears the flag from all pins.
                if (pair.Key == int.Parse((string)radio.Tag))
                {
                    functions |= Control_Function;
                    pair.Value.Set_Value(functions);
                }
                else
                {
                    functions &= ~Control_Function;
                    pair.Value.Set_Value(functions);
                }
            }

            Is_Radio_Change_Handled--;
        }

        private void Clock_Mode_Changed()
        {
            // An output in Divider mode on a design that is not master disables the row and forces
            // "None". Any other mode re-enables it.
            if (Clock.Mode == ClockConfigMode.Divider && !Design.Is_Master)
            {
                IsEnabled = false;
                Control_Radio_None.SetChecked(true);
            }
            else
            {
                IsEnabled = true;
            }
        }

        private void Init_Pin_Config_Listeners()
        {
            foreach (var pinConfig in Design.Config.Misc.Input_Pins)
            {
                var radio = Get_Radio_For_Input_Index(pinConfig.Index);
                Pin_Listener listener;
                // On a repeated Init, the old listener for that pin is disposed before it is
                // replaced.
                if (Input_Pin_Config_Listeners.TryGetValue(pinConfig.Index, out listener)) listener.Dispose();

                pinConfig.Add_PropertyChanged_Weak_Handler(Pin_Config_PropertyChanged);
                // The handler is removed before it is added, so calling Init again does not attach
                // Radio_OnChecked twice.
                radio.Checked -= Radio_OnChecked;
                Input_Pin_Config_Listeners[pinConfig.Index] = new Pin_Listener(pinConfig, Si5332PinConfig.Control_Functions_Key, Pin_Config_PropertyChanged);
                radio.Checked += Radio_OnChecked;
            }

            Control_Radio_None.Checked -= Radio_OnChecked;
            Control_Radio_None.Checked += Radio_OnChecked;

            Init_Selected_Radio();
        }

        private void Init_Selected_Radio()
        {
            // Raised so the SetChecked calls below are not treated as user choices.
            Is_Radio_Change_Handled++;

            var inputNeeded = true;
            foreach (var clock in Design.Config.Misc.Input_Pins)
            {
                var radio = Get_Radio_For_Input_Index(clock.Index);
                Pin_Listener listener;
                if (Input_Pin_Config_Listeners.TryGetValue(clock.Index, out listener))
                {
                    // The first pin, in list order, whose flags include Control_Function wins, and
                    // the loop stops there.
                    if (listener.Get_Value<Si5332PinControlledFunction>().HasFlag(Control_Function))
                    {
                        radio.SetChecked(true);
                        inputNeeded = false;
                        break;
                    }
                }
            }
            // If no pin holds the flag, "None" is checked.
            if (inputNeeded) Control_Radio_None.SetChecked(true);

            Is_Radio_Change_Handled--;
        }

        private RadioButtonWithTextWrap Get_Radio_For_Input_Index(int index)
        {
            // Only indices 1 through 7 map to a radio. Any other index returns null.
            switch (index)
            {
                case 1: return Control_Radio_In1;
                case 2: return Control_Radio_In2;
                case 3: return Control_Radio_In3;
                case 4: return Control_Radio_In4;
                case 5: return Control_Radio_In5;
                case 6: return Control_Radio_In6;
                case 7: return Control_Radio_In7;
            }
            return null;
        }

        private void Init_Included_Radios()
        {
            var count = 0;
            // The 3x3 and QFN20 packages have no inputs 6 and 7, so those radios stay hidden
            // whatever their settings.
            var smallPackage = Design.Config.Misc.Package_Type==Si5332PackageType.Type_3x3 || Design.Config.Misc.Package_Type == Si5332PackageType.Type_4x4_QFN20;
            if (smallPackage)
            {
                Control_Radio_In6.Visibility = Visibility.Collapsed;
                Control_Radio_In7.Visibility = Visibility.Collapsed;
            }
            foreach (var pinConfig in Design.Config.Misc.Input_Pins)
            {
                var radio = Get_Radio_For_Input_Index(pinConfig.Index);
                if (radio != null && !(smallPackage && (pinConfig.Index == 6 || pinConfig.Index == 7)))
                {
                    if (pinConfig.Control_Function_Selection == Si5332PinControlledSelection.Enabled)
                    {
                        radio.Visibility = Visibility.Visible;
                        count++;
                    }
                    else
                    {
                        // When a pin's selection is no longer Enabled and its radio was checked,
                        // the flag is removed from that pin before its radio is hidden.
                        if (radio.IsChecked.GetValueOrDefault())
                        {
                            pinConfig.Control_Functions &= ~Control_Function;
                        }
                        radio.Visibility = Visibility.Collapsed;
                    }
                }
            }

            // The width allows 53 units per visible radio plus one for "None". For example, 4
            // enabled pins give 53 × 5 = 265.
            Separator.Width = 53.0 * (count + 1);
        }

        private void Init_Output_Name()
        {
            Control_Output_Name.Text = Clock.User_Name;
        }
    }
}
