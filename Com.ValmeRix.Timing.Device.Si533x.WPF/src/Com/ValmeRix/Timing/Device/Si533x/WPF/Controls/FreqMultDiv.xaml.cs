/*
 * Binds the spin control to the design's misc config under encoded key 4458, and binds the outputs
 * panel to the outputs whose Profile equals encoded value 5154.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls {
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    
    public partial class FreqMultDiv : UserControl, IBindDesign {
        public FreqMultDiv() {
            this.InitializeComponent();
        }
        
        public void Bind_Design(Si533xDesign design) {
            this.Mult_Div_Spin.Bind(design.Config.Misc, EncodedStrings.Get(4458));
            // Outputs with any other Profile are left out, and the filtered outputs are put into
            // an array before binding.
            this.Outputs_Panel.Bind_Outputs(design.Config.Outputs.Items.Where(output => output.Profile == EncodedStrings.Get(5154)).ToArray());
        }
    }
}
