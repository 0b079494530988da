/*
 * Clk0InputControl binds a Si533x design into its layout. It fetches one named input
 * configuration, hands InputGrid to ClockBindUtils and binds the ProfileSettings child. It also
 * sets grid columns 4 and 5 to a width decoded at runtime. It then listens to the input and
 * rebinds InputDetails with the input's own design when one decoded property changes.
 */
using System.Linq.Expressions;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
    public partial class Clk0InputControl : UserControl, IBindDesign
    {
        /// <summary>
        /// Interaction logic for CLK0InputControl.xaml
        /// </summary>
        public Clk0InputControl()
        {
            InitializeComponent();
        }

        public void Bind_Design(Si533xDesign design)
        {
            clock_design = design;

            input_config = design.Config.Inputs[EncodedStrings.Decode("pkGhfTEiGsqkPupoeRqHUA==")];

            ClockBindUtils.Bind_Controls(design, InputGrid);

            ProfileSettings.Bind_Design(design);

            // Column indexes 4 and 5 are zero-based, so they must exist in InputGrid's layout.
            UIUtils.Set_Grid_Col_Width(InputGrid, 4, EncodedStrings.Decode("zADUGogB8pnPVNwJWise3Q=="));
            UIUtils.Set_Grid_Col_Width(InputGrid, 5, EncodedStrings.Decode("zADUGogB8pnPVNwJWise3Q=="));

            // Subscribed last, after input_config is assigned, because the handler dereferences
            // it.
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
