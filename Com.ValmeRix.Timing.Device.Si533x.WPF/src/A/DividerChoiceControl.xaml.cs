/*
 * A user control for picking one output divider by radio button, or "auto" to leave it unset.
 * Bind_Outputs must run before any radio is used, because the Design property and the handlers
 * read the bound outputs. Binding shows only the buttons whose Text1 is one of the design's
 * divider names, and checks the one matching the first output. Checking a button passes the bound
 * outputs and a setter to UFL.WZ, with the button's divider or with null for auto.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.Windows;

namespace A
{
    public partial class DividerChoiceControl : System.Windows.Controls.UserControl
    {
        /// <summary>
        /// Design and the displayed choice are taken from element 0, so at least one output must be
        /// bound.
        /// </summary>
        Si533xClockOutputConfig[] Outputs;
        RadioButtonWithTextWrap[] Dividers;

        public DividerChoiceControl()
        {
            InitializeComponent();

            // Each button's Text1 is turned into a DividerName, both when binding and when
            // checked.
            Dividers = new RadioButtonWithTextWrap[] { Radio_N0, Radio_N1, Radio_N2, Radio_N3_4bit, Radio_N3_5bit, Radio_N4_5bit, Radio_N4_7bit };

            foreach (var d in Dividers)
            {
                d.Checked += N_Divider_Radio_Checked;
            }

            Radio_Auto.Checked += new RoutedEventHandler(Radio_Auto_Checked);
        }

        private Si533xDesign Design => Outputs[0].Design;

        public void Bind_Outputs(params Si533xClockOutputConfig[] outputs)
        {
            this.Outputs = outputs;
            // Only the first output decides which button is checked.
            var output = outputs[0];

            foreach (var d in Dividers)
            {
                var n = new DividerName(d.Text1);

                if (!Design.Meta.Divider_Names.Contains(n))
                    d.Visibility = Visibility.Collapsed;
                else
                {
                    // Setting IsChecked to true raises Checked, so the handler writes the same
                    // divider back to all bound outputs.
                    d.IsChecked = output.Divider.HasValue && output.Divider.Value == n;
                    d.Visibility = Visibility.Visible;
                }
            }

            // A null divider checks Auto, whose handler then writes null to the outputs.
            if (!output.Divider.HasValue)
                Radio_Auto.IsChecked = true;
        }

        private void N_Divider_Radio_Checked(object sender, RoutedEventArgs e)
        {
            var radio = (RadioButtonWithTextWrap)sender;
            Handle_Request_Change(new DividerName(radio.Text1));
        }

        private void Radio_Auto_Checked(object sender, RoutedEventArgs e)
        {
            Handle_Request_Change(null);
        }

        void Handle_Request_Change(DividerName? divider)
        {
            UFL.WZ(Outputs, o => o.Divider = divider);
        }
    }
}
