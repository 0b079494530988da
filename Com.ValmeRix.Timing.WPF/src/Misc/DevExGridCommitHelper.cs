/*
 * Makes a grid column commit each edit while the user is still editing. Setting the attached
 * CommitOnValueChanged flag on a GridColumn hooks the CellValueChanging event of that column's
 * TableView, and clearing the flag unhooks it. The shared handler then posts the editor value for
 * any column whose flag is true.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using DevExpress.Xpf.Grid;
	using System.Windows;
	using System.Windows.Threading;

	public class DevExGridCommitHelper {
		public static readonly DependencyProperty CommitOnValueChangedProperty =
			DependencyProperty.RegisterAttached("CommitOnValueChanged", typeof(bool), typeof(DevExGridCommitHelper),
				new PropertyMetadata(OnCommitOnValueChangedPropertyChanged));

		public static void SetCommitOnValueChanged(GridColumn element, bool value) {
			element.SetValue(CommitOnValueChangedProperty, value);
		}
		public static bool GetCommitOnValueChanged(GridColumn element) {
			return (bool)element.GetValue(CommitOnValueChangedProperty);
		}

		private static void OnCommitOnValueChangedPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e) {
			GridColumn grid_c = d as GridColumn;

			// A column declared in markup may not be attached to a view yet, so hooking is queued
			// on the current dispatcher. If the view is still not a TableView when the queued call
			// runs, nothing is hooked.
			if(grid_c.View == null ) {
				Dispatcher.CurrentDispatcher.BeginInvoke(new System.Action(() => Do_Hook_Event(grid_c, (bool)e.NewValue)));
			} else {
				Do_Hook_Event(grid_c, (bool)e.NewValue);
			}
		}

		private static void Do_Hook_Event(GridColumn c, bool hook) {
			var table_view = c.View as TableView;
			if( table_view == null) {
				return;
			}

			if(hook ) {
				table_view.CellValueChanging += On_Table_Cell_Value_Changing;
			} else {
				table_view.CellValueChanging -= On_Table_Cell_Value_Changing;
			}
		}

		/// <summary>
		/// One static handler can serve several columns of a view, so it reads the flag from the
		/// column being edited rather than assuming it.
		/// </summary>
		private static void On_Table_Cell_Value_Changing(object sender, CellValueChangedEventArgs e) {
			var table_view = sender as TableView;
			if( (bool)e.Column.GetValue(CommitOnValueChangedProperty) ) {
				table_view.PostEditor();
			}
		}
	}
}
