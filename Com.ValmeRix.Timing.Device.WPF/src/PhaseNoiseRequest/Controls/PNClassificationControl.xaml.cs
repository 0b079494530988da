/*
 * Ties two report controls to the single third-party-order preference in ServicePrefs, passing
 * false to the first control and true to the second.
 */
using Com.ValmeRix.Timing.Device.WPF.Services.Common;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.Controls {
    public partial class PNClassificationControl : UserControl {
        public PNClassificationControl() {
            InitializeComponent();
        }

        public void Bind(ServicePrefs classification) {
            Report_One.Bind(classification, ServicePrefs.Order_Is_For_Third_Party_Key, false);
            Report_Two.Bind(classification, ServicePrefs.Order_Is_For_Third_Party_Key, true);
        }
    }
}
