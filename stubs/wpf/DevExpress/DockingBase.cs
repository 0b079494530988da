// Stand-in for DevExpress.Xpf.Docking.Base (DevExpress WPF docking's event data) and DevExpress.Xpf.Core.DXDialog:
// the selected tab's change carries the new and the old item; the dialog is a WPF window.
using System;

namespace DevExpress.Xpf.Docking.Base
{
	public class SelectedItemChangedEventArgs : EventArgs
	{
		public SelectedItemChangedEventArgs(object item, object old_item) { Item = item; OldItem = old_item; }
		public object Item { get; }
		public object OldItem { get; }
	}

	public delegate void SelectedItemChangedEventHandler(object sender, SelectedItemChangedEventArgs e);
}

namespace DevExpress.Xpf.Core
{
	public class DXDialog : System.Windows.Window { }
}
