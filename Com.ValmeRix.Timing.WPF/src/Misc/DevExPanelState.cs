/*
 * Holds a docking panel's size along one orientation and whether it was closed or auto-hidden.
 * Save captures both, and Restore applies them back to a panel.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using DevExpress.Xpf.Docking;
	using System.Windows.Controls;

	public class DevExPanelState {
		public DevExPanelState() {
		}

		public bool Closed;
		public double Dimension;

		public void Restore(Orientation orientation, LayoutPanel panel) {
			// A dimension of zero or less leaves the panel's current size as it is.
			if( Dimension > 0 ) {
				if( orientation == Orientation.Vertical ) {
					panel.ItemHeight = new System.Windows.GridLength(Dimension);
				} else {
					panel.ItemWidth = new System.Windows.GridLength(Dimension);
				}
			}

			if( Closed) {
				LayoutItemsHelper.GetDockLayoutManager(panel).DockController.Hide(panel);
			}
		}

		public void Save(Orientation orientation, LayoutPanel panel) {
			// Vertical stores the height, and any other orientation stores the width.
			Dimension = orientation == Orientation.Vertical ? panel.ActualHeight : panel.ActualWidth;
			Closed = panel.IsAutoHidden || panel.IsClosed;
		}
	}
}
