/*
 * Shows whether the programmer is disconnected, wired or in a named socket mode, refreshing on
 * load, on Bind and whenever the programmer raises SocketChanged.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public partial class FieldProgrammerModeStatusControl : UserControl {
		// Fields 

		private FieldProgrammerDeviceAPI api;
		private EventSubscriptionHelper<FieldProgrammerDeviceAPI> subscription_helper;

		// Constructors 

		public FieldProgrammerModeStatusControl() {
			InitializeComponent();

			this.subscription_helper = new EventSubscriptionHelper<FieldProgrammerDeviceAPI>(this);
			// Wire and Unwire tell the subscription helper how to attach and detach the
			// SocketChanged handler for a given API.
			this.subscription_helper.Wire = (a) => a.FP.SocketChanged += this.FP_SocketChanged;
			this.subscription_helper.Unwire = (a) => a.FP.SocketChanged -= this.FP_SocketChanged;

			Loaded += (s, e) => Refresh();
		}

		// Methods 

		public void Bind(FieldProgrammerDeviceAPI api) {
			subscription_helper.Wireup(api);
			this.api = api;
			Refresh();
		}

		/// <summary>
		/// Queued onto the UI thread because Refresh sets TextBlock.Text.
		/// </summary>
		private void FP_SocketChanged(object sender, SocketChangedEventArgs e) => UIUtils.Run_On_UI_Thread_Async(FP_SocketChanged);

		private void FP_SocketChanged() => Refresh();

		private void Refresh() {
			// Having no bound API, or an API with no programmer object, reads as Disconnected.
			if (api?.FP == null)
				TextBlock.Text = "Disconnected";
			else
				TextBlock.Text = api.FP.Is_Wired ? "Wired" : "Socket mode: " + api.FP.Socket.Label;
		}
	}
}
