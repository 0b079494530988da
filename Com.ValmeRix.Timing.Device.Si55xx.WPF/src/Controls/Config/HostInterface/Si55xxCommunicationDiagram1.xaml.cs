/*
 * Hosts a diagram user control, and Customize hands the design and the control itself to a shared
 * utility that updates the diagram's device labels.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;

using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.HostInterface {
public partial class Si55xxCommunicationDiagram1 : UserControl {

	public Si55xxCommunicationDiagram1() {
		InitializeComponent();
	}

	/// <summary>
	/// Call after construction so that InitializeComponent has created the labels the utility works
	/// on.
	/// </summary>
	public void Customize(Si55xxDesign design) {
		TimingUIUtils.Update_Diagram_Device_Labels(design, this);
	}
}

} // NAMESPACE
