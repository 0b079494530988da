/*
 * Diagram control whose Customize call hands the design, cast with as to ISingleDeviceDesign, to a
 * shared helper that updates device labels here; a design lacking that interface arrives as null.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal {
	using Com.ValmeRix.Timing.WPF.Misc;
    using System.Windows.Controls;
	using Com.ValmeRix.Timing.Device.WPF.Misc;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.Si538x.Data;

	/// <summary>
	/// Interaction logic for Si538x_IntegratedCommunicationDiagram.xaml
	/// </summary>
	public partial class Si538xCommunicationDiagram1 : UserControl {
        public Si538xCommunicationDiagram1() {
            this.InitializeComponent();
        }

        public void Customize(Si538xDesign design) {
			TimingUIUtils.Update_Diagram_Device_Labels(design as ISingleDeviceDesign, this); //Global labels
		}
	}
}
