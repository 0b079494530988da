// Stand-in for DevExpress.Xpf.Docking.Base (DevExpress WPF docking's event data), DevExpress.Xpf.Core.DXDialog and
// DXGridDataController: the selected tab's change carries the new and the old item; the dialog is a WPF window; the grid's
// threading check is a setting that nothing here checks (the stand-in grid is a DataGrid).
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

	public static class DXGridDataController
	{
		public static bool DisableThreadingProblemsDetection { get; set; }
	}
}
