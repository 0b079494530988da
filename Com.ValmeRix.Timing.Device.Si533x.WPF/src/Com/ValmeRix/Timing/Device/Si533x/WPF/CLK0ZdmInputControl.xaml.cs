/*
 * Binds a Si533xDesign into this control. It looks up one input configuration by a key decoded at
 * runtime, hands RootGrid to ClockBindUtils and binds the nested ZdmInput control. It then watches
 * that input and rebinds InputDetails when one decoded property name changes.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    /// <summary>
    /// Interaction logic for CLK0ZdmInputControl.xaml
    /// </summary>
    public partial class Clk0ZdmInputControl : UserControl, IBindDesign
    {
        public Clk0ZdmInputControl()
        {
            InitializeComponent();
        }

        public void Bind_Design(Si533xDesign design)
        {
            clock_design = design;

            input_config = design.Config.Inputs[EncodedStrings.Decode("pkGhfTEiGsqkPupoeRqHUA==")];

            ClockBindUtils.Bind_Controls(design, RootGrid);

            ZdmInput.Bind_Design(design);

            // Subscribed only after input_config is assigned, because the handler reads it.
            input_config.Add_PropertyChanged_Weak_Handler(Input_PropertyChanged);
        }

        private void Input_PropertyChanged(object sender, PropertyChangedEventArgs args)
        {
            if (args.PropertyName == EncodedStrings.Decode("zPpUIVqaxou2hejRo9KL9A=="))
            {
                InputDetails.Bind(input_config.Design, input_config);
            }
        }

        Si533xClockInputConfig input_config;
        Si533xDesign clock_design;
    }
}
