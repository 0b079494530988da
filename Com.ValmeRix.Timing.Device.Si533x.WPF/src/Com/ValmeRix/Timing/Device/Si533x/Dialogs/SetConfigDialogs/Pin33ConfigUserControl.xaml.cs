/*
 * Keeps a group of radio buttons and the Control_Function values of the pins with Index 3 and 4 in
 * step, in both directions. initialize looks up the two pins in the design. It then subscribes to
 * their property changes and to each radio's Checked event, and selects the radio that matches the
 * current pin values. A checked radio writes a fixed pair of functions to the two pins through
 * updateSettings, and a pin change re-selects the radio through initializeControls. The shared
 * updateControls counter stops the selection made by initializeControls from being written back to
 * the pins.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using RadioButton = System.Windows.Controls.RadioButton;

namespace Com.ValmeRix.Timing.Device.Si533x.Dialogs.SetConfigDialogs
{
    /// <summary>
    /// Interaction logic for Pin33ConfigUserControl.xaml
    /// </summary>
    internal partial class Pin33ConfigUserControl : UserControl, ISetPinConfigUserControl_DualDrivers
    {
        /// <summary>
        /// Nesting depth of initializeControls. While it is above zero, Checked events come from
        /// code rather than the user, and updateSettings ignores them.
        /// </summary>
        private int updateControls;

        public Pin33ConfigUserControl()
        {
            InitializeComponent();
        }

        private Si533xDesign design;
        private Si533xPinConfig pin3;
        private Si533xPinConfig pin4;

        public void initialize(Si533xDesign design)
        {
            this.design = design;

            pin3 = design.Config.Misc.Pins.FirstOrDefault(pin => pin.Index == 3);//(1-based index)
            pin4 = design.Config.Misc.Pins.FirstOrDefault(pin => pin.Index == 4);//(1-based index)

            // If either pin is missing, the method returns before any handler is attached here, so
            // the radios stay unconnected to the pins.
            if (pin3 == null || pin4 == null)//not initialized yet
                return;

            pin3.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);
            pin4.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);

            CMOS_3_Disabled_4.Checked += Radio_Checked;
            Differential_3_4.Checked += Radio_Checked;
            CMOSInverted_3_Disabled_4.Checked += Radio_Checked;
            CMOS_3_Gb2_4.Checked += Radio_Checked;
            DifferentialPseudoOutput_3_4.Checked += Radio_Checked;

            // Selects the radio for the pins' current values. The Checked events this raises are
            // ignored by updateSettings because the counter is raised.
            initializeControls();
        }

        void Radio_Checked(object sender, RoutedEventArgs routedEventArgs)
        {
            updateSettings();
        }

        private void updateSettings()
        {
            // Example: initializeControls raises the counter from 0 to 1 and SetChecked fires
            // Checked. This check then returns, and the counter falls back to 0, so the pins are
            // not rewritten with values they already hold.
            if (updateControls > 0)
                return;

            // IsChecked is a nullable bool, so null counts as unchecked. The first checked radio
            // in this sequence decides the pair, and if none is checked the pins keep their
            // values.
            if (CMOS_3_Disabled_4.IsChecked != null && CMOS_3_Disabled_4.IsChecked.Value)
            {
                pin3.Control_Function = Si533xPinControlledFunction.CMOS;
                pin4.Control_Function = Si533xPinControlledFunction.Disabled;
                return;
            }
            else if (DifferentialPseudoOutput_3_4.IsChecked != null && DifferentialPseudoOutput_3_4.IsChecked.Value)
            {
                pin3.Control_Function = Si533xPinControlledFunction.DifferentialPseudoOutput;
                pin4.Control_Function = Si533xPinControlledFunction.DifferentialPseudoOutputComplement;
                return;
            }
            else if (Differential_3_4.IsChecked != null && Differential_3_4.IsChecked.Value)
            {
                pin3.Control_Function = Si533xPinControlledFunction.DifferentialOutput;
                pin4.Control_Function = Si533xPinControlledFunction.DifferentialOutputComplement;
                return;
            }
            else if (CMOSInverted_3_Disabled_4.IsChecked != null && CMOSInverted_3_Disabled_4.IsChecked.Value)
            {
                pin3.Control_Function = Si533xPinControlledFunction.CMOSInverted;
                pin4.Control_Function = Si533xPinControlledFunction.Disabled;
                return;
            }
            else if (CMOS_3_Gb2_4.IsChecked != null && CMOS_3_Gb2_4.IsChecked.Value)
            {
                pin3.Control_Function = Si533xPinControlledFunction.CMOS;
                pin4.Control_Function = Si533xPinControlledFunction.Gb2;
                return;
            }

        }


        void Pin_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // Changes to any other property of the pins are ignored.
            if (args.PropertyName == nameof(Si533xPinConfig.Control_Function))
            {
                initializeControls();
            }
        }
        private void initializeControls()
        {
            updateControls++;

            // Each branch matches one exact pair of functions. A pair that matches no branch
            // leaves the current radio selection unchanged.
            if (pin3.Control_Function == Si533xPinControlledFunction.CMOS
                && pin4.Control_Function == Si533xPinControlledFunction.Disabled)
            {
                CMOS_3_Disabled_4.SetChecked(true);
            }
            else if (pin3.Control_Function == Si533xPinControlledFunction.DifferentialPseudoOutput
                     && pin4.Control_Function == Si533xPinControlledFunction.DifferentialPseudoOutputComplement)
            {
                DifferentialPseudoOutput_3_4.SetChecked(true);
            }
            else if (pin3.Control_Function == Si533xPinControlledFunction.DifferentialOutput
                     && pin4.Control_Function == Si533xPinControlledFunction.DifferentialOutputComplement)
            {
                Differential_3_4.SetChecked(true);
            }
            else if (pin3.Control_Function == Si533xPinControlledFunction.CMOSInverted
                     && pin4.Control_Function == Si533xPinControlledFunction.Disabled)
            {
                CMOSInverted_3_Disabled_4.SetChecked(true);
            }
            else if (pin3.Control_Function == Si533xPinControlledFunction.CMOS
                     && pin4.Control_Function == Si533xPinControlledFunction.Gb2)
            {
                CMOS_3_Gb2_4.SetChecked(true);
            }

            updateControls--;
        }

    }
}
