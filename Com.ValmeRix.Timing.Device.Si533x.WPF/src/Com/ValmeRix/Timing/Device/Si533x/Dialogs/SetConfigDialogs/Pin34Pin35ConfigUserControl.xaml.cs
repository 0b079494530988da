/*
 * Binds four radio buttons to the Control_Function values of three pins, found by Index 3, 4 and
 * 12 and held as pin34, pin35 and pin36. initialize resolves the pins, subscribes to their
 * property changes and to the radios' Checked events, and then selects the radio for the current
 * values. A checked radio writes a fixed triple of functions through updateSettings, and any pin
 * change re-selects a radio through initializeControls. The updateControls counter, raised while
 * initializeControls runs, keeps those code-driven selections from being written back to the pins.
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
    /// Interaction logic for Pin34Pin35ConfigUserControl.xaml
    /// </summary>
    internal partial class Pin34Pin35ConfigUserControl : UserControl, ISetPinConfigUserControl_DualDrivers
    {
        /// <summary>
        /// Nesting depth of initializeControls. While it is above zero, updateSettings ignores
        /// Checked events, because they come from SetChecked rather than from the user.
        /// </summary>
        private int updateControls;

        public Pin34Pin35ConfigUserControl()
        {
            InitializeComponent();
        }

        private Si533xDesign design;
        private Si533xPinConfig pin34;
        private Si533xPinConfig pin35;
        private Si533xPinConfig pin36;

        public void initialize(Si533xDesign design)
        {
            this.design = design;

            pin34 = design.Config.Misc.Pins.FirstOrDefault(pin => pin.Index == 3);//(1-based index)
            pin35 = design.Config.Misc.Pins.FirstOrDefault(pin => pin.Index == 4);//(1-based index)
            pin36 = design.Config.Misc.Pins.FirstOrDefault(pin => pin.Index == 12);//(1-based index)

            // All three pins must exist. Otherwise the method returns before any handler is
            // attached here, and the radios stay unconnected to the pins.
            if (pin34 == null || pin35 == null || pin36 == null)//not initialized yet
                return;

            pin34.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);
            pin35.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);
            pin36.Add_PropertyChanged_Weak_Handler(Pin_PropertyChanged);

            CMOS_Default_34_Gb2_35_Gb1.Checked += Radio_Checked;
            DifferentialPseudoOutput_34_Gb2_35_DifferentialPseudoOutput.Checked += Radio_Checked;
            DifferentialPseudoOutput_34_Gb2_35_Gb1.Checked += Radio_Checked;
            CMOS_Double_34_Gb2_35_Q45.Checked += Radio_Checked;

            // Selects the matching radio under the raised counter, so the Checked events it causes
            // do not write back to the pins.
            initializeControls();
        }

        void Radio_Checked(object sender, RoutedEventArgs routedEventArgs)
        {
            updateSettings();
        }

        private void updateSettings()
        {
            if (updateControls > 0)
                return;

            // Only the first checked radio in this sequence is applied, and then the method
            // returns. Every option writes all three pins: pin36 becomes Gb1 in three options and
            // OutputDivider4b5 only in the CMOS_Double one.
            if (CMOS_Default_34_Gb2_35_Gb1.IsChecked != null && CMOS_Default_34_Gb2_35_Gb1.IsChecked.Value)
            {
                pin34.Control_Function = Si533xPinControlledFunction.CMOS;
                pin35.Control_Function = Si533xPinControlledFunction.Gb2;
                pin36.Control_Function = Si533xPinControlledFunction.Gb1;
                return;
            }
            if (DifferentialPseudoOutput_34_Gb2_35_Gb1.IsChecked != null && DifferentialPseudoOutput_34_Gb2_35_Gb1.IsChecked.Value)
            {
                pin34.Control_Function = Si533xPinControlledFunction.DifferentialPseudoOutput;
                pin35.Control_Function = Si533xPinControlledFunction.DifferentialPseudoOutputComplement;
                pin36.Control_Function = Si533xPinControlledFunction.Gb1;
                return;
            }
            if (DifferentialPseudoOutput_34_Gb2_35_DifferentialPseudoOutput.IsChecked != null &&
                DifferentialPseudoOutput_34_Gb2_35_DifferentialPseudoOutput.IsChecked.Value)
            {
                pin34.Control_Function = Si533xPinControlledFunction.DifferentialOutput;
                pin35.Control_Function = Si533xPinControlledFunction.DifferentialOutputComplement;
                pin36.Control_Function = Si533xPinControlledFunction.Gb1;
                return;
            }
            // Writes the same pin34 and pin35 values as the CMOS_Default option, so only pin36
            // tells the two apart.
            if (CMOS_Double_34_Gb2_35_Q45.IsChecked!=null && CMOS_Double_34_Gb2_35_Q45.IsChecked.Value)
            {
                pin34.Control_Function = Si533xPinControlledFunction.CMOS;
                pin35.Control_Function = Si533xPinControlledFunction.Gb2;
                pin36.Control_Function = Si533xPinControlledFunction.OutputDivider4b5;
                return;
            }

        }


        void Pin_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs args)
        {
            // All three pins share this handler, so a change to pin36 alone also re-runs the radio
            // selection.
            if (args.PropertyName == nameof(Si533xPinConfig.Control_Function))
            {
                initializeControls();
            }
        }
        private void initializeControls()
        {
            updateControls++;

            // This three-pin test must come before the two-pin CMOS/Gb2 test below. With the pins
            // set to CMOS, Gb2 and OutputDivider4b5, that next branch would also match and would
            // select CMOS_Default_34_Gb2_35_Gb1 instead.
            if (pin34.Control_Function == Si533xPinControlledFunction.CMOS
                && pin35.Control_Function == Si533xPinControlledFunction.Gb2
                && pin36.Control_Function == Si533xPinControlledFunction.OutputDivider4b5)
            {
                CMOS_Double_34_Gb2_35_Q45.SetChecked(true);
            }
            else if (pin34.Control_Function == Si533xPinControlledFunction.CMOS
                     && pin35.Control_Function == Si533xPinControlledFunction.Gb2)
            {
                // Reached for CMOS with Gb2 and any pin36 value other than OutputDivider4b5,
                // including values other than Gb1.
                CMOS_Default_34_Gb2_35_Gb1.SetChecked(true);
            }
            else if (pin34.Control_Function == Si533xPinControlledFunction.DifferentialPseudoOutput
                     && pin35.Control_Function == Si533xPinControlledFunction.DifferentialPseudoOutputComplement)
            {
                // These remaining branches ignore pin36, so its value does not affect which of
                // these radios is chosen. A combination that matches no branch leaves the current
                // selection unchanged.
                DifferentialPseudoOutput_34_Gb2_35_Gb1.SetChecked(true);
            }
            else if (pin34.Control_Function == Si533xPinControlledFunction.DifferentialOutput
                     && pin35.Control_Function == Si533xPinControlledFunction.DifferentialOutputComplement)
            {
                DifferentialPseudoOutput_34_Gb2_35_DifferentialPseudoOutput.SetChecked(true);
            }

            updateControls--;
        }
    }
}
