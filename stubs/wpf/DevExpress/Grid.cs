// Stand-in for DevExpress.Xpf.Grid (DevExpress WPF data grid): a GridControl that hosts a WPF DataGrid,
// with the columns, view, row filter and row access that the code uses.
using System;
using System.Collections;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Markup;

namespace DevExpress.Xpf.Grid
{
	public class RowFilterEventArgs : EventArgs
	{
		public RowFilterEventArgs(int listSourceRowIndex) { ListSourceRowIndex = listSourceRowIndex; }
		public int ListSourceRowIndex { get; }
		public bool Visible { get; set; } = true;
		public bool Handled { get; set; }
	}
	public delegate void RowFilterEventHandler(object sender, RowFilterEventArgs e);

	public class CellValueChangedEventArgs : RoutedEventArgs
	{
		public CellValueChangedEventArgs(GridColumn column, object row, object value, object oldValue) { Column = column; Row = row; Value = value; OldValue = oldValue; }
		public GridColumn Column { get; }
		public object Row { get; }
		public object Value { get; }
		public object OldValue { get; }
		public int RowHandle { get; set; }
	}
	public delegate void CellValueChangedEventHandler(object sender, CellValueChangedEventArgs e);

	public class FocusedRowChangedEventArgs : RoutedEventArgs
	{
		public FocusedRowChangedEventArgs(object oldRow, object newRow) { OldRow = oldRow; NewRow = newRow; }
		public object OldRow { get; }
		public object NewRow { get; }
	}
	public delegate void FocusedRowChangedEventHandler(object sender, FocusedRowChangedEventArgs e);

	/// <summary>A double click on one of the grid's rows.</summary>
	public class RowDoubleClickEventArgs : RoutedEventArgs
	{
	}

	public delegate void RowDoubleClickEventHandler(object sender, RowDoubleClickEventArgs e);

	public enum MultiSelectMode { None, Row, Cell, MultipleRow }
	public enum AutoGenerateColumnsMode { None, AddNew, KeepOld, RemoveOld }

	public class GridColumnDataEventArgs : EventArgs
	{
		public GridColumnDataEventArgs(GridColumn column, int listSourceRowIndex, bool isGetData, object value) { Column = column; ListSourceRowIndex = listSourceRowIndex; IsGetData = isGetData; Value = value; }
		public GridColumn Column { get; }
		public int ListSourceRowIndex { get; }
		public bool IsGetData { get; }
		public bool IsSetData => !IsGetData;
		public object Value { get; set; }
	}
	public delegate void GridColumnDataEventHandler(object sender, GridColumnDataEventArgs e);

	/// <summary>A column: the field it shows, its header and whether it is shown.</summary>
	public class GridColumn : FrameworkContentElement
	{
		internal DataGridTextColumn Column = new DataGridTextColumn();

		public GridColumn() { }

		string _fieldName;
		public string FieldName
		{
			get => _fieldName;
			// The binding is OneWay, so edits in the stub's cells never reach the row. A
			// DevExpress column posts an edited value to its field.
			set { _fieldName = value; Column.Binding = new Binding(value) { Mode = BindingMode.OneWay }; if (Column.Header == null) Column.Header = value; }
		}
		public object Header { get => Column.Header; set => Column.Header = value; }

		DevExpress.Data.UnboundColumnType _unboundType;
		/// <summary>An unbound column takes each row's value from the grid's CustomUnboundColumnData.</summary>
		public DevExpress.Data.UnboundColumnType UnboundType
		{
			get => _unboundType;
			set
			{
				_unboundType = value;
				if (value != DevExpress.Data.UnboundColumnType.Bound)
					Column.Binding = new Binding { Mode = BindingMode.OneWay, Converter = new UnboundValue(this) };
			}
		}

		class UnboundValue : IValueConverter
		{
			readonly GridColumn col;
			public UnboundValue(GridColumn c) { col = c; }
			public object Convert(object row, Type t, object p, CultureInfo c) => col.OwnerControl?.Unbound_Value(col, row);
			public object ConvertBack(object v, Type t, object p, CultureInfo c) => Binding.DoNothing;
		}
		public object HeaderCaption => Column.Header ?? FieldName;
		public bool Visible { get => Column.Visibility == Visibility.Visible; set => Column.Visibility = value ? Visibility.Visible : Visibility.Collapsed; }
		public double Width { get => Column.Width.DisplayValue; set => Column.Width = new DataGridLength(value); }
		public bool ReadOnly { get => Column.IsReadOnly; set => Column.IsReadOnly = value; }
		public bool AllowEditing { get => !Column.IsReadOnly; set => Column.IsReadOnly = !value; }
		public TableView View { get; internal set; }
		public GridControl OwnerControl { get; internal set; }

		/// <summary>The text shown for a row: the field's value, through the column's binding.</summary>
		internal string Display_Text(object row)
		{
			if (row == null || string.IsNullOrEmpty(FieldName))
				return null;
			var prop = TypeDescriptor.GetProperties(row)[FieldName];
			object v = prop != null ? prop.GetValue(row) : row.GetType().GetField(FieldName)?.GetValue(row);
			return v == null ? null : Convert.ToString(v, CultureInfo.CurrentCulture);
		}
	}

	public class GridColumnCollection : ObservableCollection<GridColumn>
	{
	}

	/// <summary>The grid's view: headers, focused row, moving to a row and cell edits.</summary>
	public class TableView : FrameworkContentElement
	{
		internal GridControl Grid;

		public bool ShowColumnHeaders
		{
			get => Grid == null || Grid.Data_Grid.HeadersVisibility != DataGridHeadersVisibility.None;
			set { _show_headers = value; if (Grid != null) Grid.Data_Grid.HeadersVisibility = value ? DataGridHeadersVisibility.Column : DataGridHeadersVisibility.None; }
		}
		bool _show_headers = true;
		/// <summary>
		/// AutoWidth, ShowGroupPanel, AllowEditing and ShowIndicator are only stored here and
		/// change nothing on the grid, while DevExpress applies each of them. ShowGroupPanel also
		/// starts false here but true in DevExpress.
		/// </summary>
		public bool AutoWidth { get; set; }
		public bool ShowGroupPanel { get; set; }
		public bool AllowEditing { get; set; } = true;
		public bool ShowIndicator { get; set; }

		public event CellValueChangedEventHandler CellValueChanging;
		public event CellValueChangedEventHandler CellValueChanged;
		public event FocusedRowChangedEventHandler FocusedRowChanged;
		public event RowDoubleClickEventHandler RowDoubleClick;

		/// <summary>Sizes every column to its cells and header.</summary>
		public void BestFitColumns()
		{
			if (Grid == null) return;
			foreach (var column in Grid.Data_Grid.Columns)
				column.Width = new DataGridLength(1, DataGridLengthUnitType.Auto);
		}

		internal void Attach(GridControl grid)
		{
			Grid = grid;
			ShowColumnHeaders = _show_headers;
			grid.Data_Grid.SelectionChanged += (s, e) =>
				FocusedRowChanged?.Invoke(this, new FocusedRowChangedEventArgs(e.RemovedItems.Count > 0 ? e.RemovedItems[0] : null, grid.Data_Grid.SelectedItem));
			grid.Data_Grid.MouseDoubleClick += (s, e) =>
			{
				if (ItemsControl.ContainerFromElement(grid.Data_Grid, e.OriginalSource as DependencyObject) is DataGridRow)
					RowDoubleClick?.Invoke(this, new RowDoubleClickEventArgs());
			};
			grid.Data_Grid.CellEditEnding += (s, e) =>
			{
				var col = grid.Columns.FirstOrDefault(c => c.Column == e.Column);
				if (col == null)
					return;
				// Both events fire from CellEditEnding, before the edit is committed and even when
				// it is cancelled, with Value as the editor's raw text, and CellValueChanged gets
				// a null OldValue. DevExpress raises CellValueChanged only after the new value has
				// been posted to the row.
				object value = (e.EditingElement as TextBox)?.Text;
				CellValueChanging?.Invoke(this, new CellValueChangedEventArgs(col, e.Row.Item, value, col.Display_Text(e.Row.Item)));
				CellValueChanged?.Invoke(this, new CellValueChangedEventArgs(col, e.Row.Item, value, null));
			};
		}

		public object FocusedRow
		{
			get => Grid?.Data_Grid.SelectedItem;
			set { if (Grid != null) Grid.Data_Grid.SelectedItem = value; }
		}

		public int FocusedRowHandle
		{
			get => Grid == null ? -1 : Grid.Data_Grid.SelectedIndex;
			set { if (Grid != null) Grid.Data_Grid.SelectedIndex = value < 0 ? -1 : value; }		// a negative handle (InvalidRowHandle) focuses no row
		}

		public void MoveLastRow()
		{
			if (Grid == null || Grid.Data_Grid.Items.Count == 0)
				return;
			object last = Grid.Data_Grid.Items[Grid.Data_Grid.Items.Count - 1];
			Grid.Data_Grid.SelectedItem = last;
			Grid.Data_Grid.ScrollIntoView(last);
		}

		public void MoveFirstRow()
		{
			if (Grid == null || Grid.Data_Grid.Items.Count == 0)
				return;
			Grid.Data_Grid.SelectedIndex = 0;
			Grid.Data_Grid.ScrollIntoView(Grid.Data_Grid.Items[0]);
		}

		public void PostEditor() => Grid?.Data_Grid.CommitEdit(DataGridEditingUnit.Cell, true);
		public void CommitEditing() => Grid?.Data_Grid.CommitEdit(DataGridEditingUnit.Row, true);
		public void ScrollIntoView(object row) => Grid?.Data_Grid.ScrollIntoView(row);
	}

	/// <summary>Row counts of the grid's source, before and after the row filter.</summary>
	public class DataControllerInfo
	{
		readonly GridControl grid;
		internal DataControllerInfo(GridControl g) { grid = g; }
		public int ListSourceRowCount => grid.Source_List.Count;
		public int VisibleCount => grid.Data_Grid.Items.Count;
	}

	public abstract class DataControlBase : ContentControl
	{
		/// <summary>Lets a grid take the size of its rows inside an unbounded panel.</summary>
		public static bool AllowInfiniteGridSize { get; set; }
	}

	[ContentProperty("Columns")]
	public class GridControl : DataControlBase
	{
		/// <summary>The row handle of no row.</summary>
		public const int InvalidRowHandle = int.MinValue;

		internal readonly DataGrid Data_Grid = new DataGrid { AutoGenerateColumns = false, IsReadOnly = false, CanUserAddRows = false };

		public GridControl()
		{
			Content = Data_Grid;
			Columns.CollectionChanged += (s, e) =>
			{
				Data_Grid.Columns.Clear();
				foreach (var c in Columns)
				{
					c.OwnerControl = this;
					c.View = View;
					Data_Grid.Columns.Add(c.Column);
				}
			};
			DataController = new DataControllerInfo(this);
		}

		public GridColumnCollection Columns { get; } = new GridColumnCollection();

		TableView _view;
		public TableView View
		{
			get => _view;
			set { _view = value; _view?.Attach(this); foreach (var c in Columns) c.View = value; }
		}

		public DataControllerInfo DataController { get; }

		public MultiSelectMode SelectionMode
		{
			// None and Cell both become single-row selection here, and the getter can only report
			// Row or MultipleRow. DevExpress keeps Cell as cell selection.
			get => Data_Grid.SelectionMode == DataGridSelectionMode.Extended ? MultiSelectMode.MultipleRow : MultiSelectMode.Row;
			set => Data_Grid.SelectionMode = value == MultiSelectMode.MultipleRow ? DataGridSelectionMode.Extended : DataGridSelectionMode.Single;
		}

		IEnumerable _itemsSource;
		public IEnumerable ItemsSource
		{
			get => _itemsSource;
			set { _itemsSource = value; Data_Grid.ItemsSource = value; Apply_Filter(); }
		}

		public object SelectedItem { get => Data_Grid.SelectedItem; set => Data_Grid.SelectedItem = value; }

		/// <summary>AddNew and the other modes make a column for each public property of the rows.</summary>
		public AutoGenerateColumnsMode AutoGenerateColumns
		{
			// KeepOld and RemoveOld read back as AddNew, since only on or off is stored, unlike
			// DevExpress, which keeps the mode that was set.
			get => Data_Grid.AutoGenerateColumns ? AutoGenerateColumnsMode.AddNew : AutoGenerateColumnsMode.None;
			set => Data_Grid.AutoGenerateColumns = value != AutoGenerateColumnsMode.None;
		}

		public event GridColumnDataEventHandler CustomUnboundColumnData;

		internal object Unbound_Value(GridColumn col, object row)
		{
			var e = new GridColumnDataEventArgs(col, Source_List.IndexOf(row), true, null);
			CustomUnboundColumnData?.Invoke(this, e);
			return e.Value;
		}
		public object CurrentItem { get => Data_Grid.CurrentItem; set => Data_Grid.CurrentItem = value; }

		event RowFilterEventHandler _customRowFilter;
		public event RowFilterEventHandler CustomRowFilter
		{
			add { _customRowFilter += value; Apply_Filter(); }
			remove { _customRowFilter -= value; Apply_Filter(); }
		}

		internal IList Source_List => _itemsSource as IList ?? (_itemsSource == null ? new ArrayList() : new ArrayList(_itemsSource.Cast<object>().ToList()));

		int _updates;
		public void BeginDataUpdate() { _updates++; }
		public void EndDataUpdate() { if (--_updates <= 0) { _updates = 0; RefreshData(); } }

		public void RefreshData()
		{
			if (_updates > 0)
				return;
			CollectionViewSource.GetDefaultView(Data_Grid.ItemsSource)?.Refresh();
		}

		void Apply_Filter()
		{
			var view = CollectionViewSource.GetDefaultView(Data_Grid.ItemsSource);
			if (view == null)
				return;
			if (_customRowFilter == null)
			{
				view.Filter = null;
				return;
			}
			view.Filter = item =>
			{
				// Handled is never read here: Visible alone decides. DevExpress applies Visible
				// only when a handler also sets Handled.
				var e = new RowFilterEventArgs(Source_List.IndexOf(item));
				_customRowFilter?.Invoke(this, e);
				return e.Visible;
			};
		}

		/// <summary>Row handles are positions in the filtered list; -1 (invalid) for a hidden row.</summary>
		public int GetRowHandleByListIndex(int listIndex)
		{
			if (listIndex < 0 || listIndex >= Source_List.Count)
				return int.MinValue;
			return Data_Grid.Items.IndexOf(Source_List[listIndex]) is int h && h >= 0 ? h : int.MinValue;
		}

		public bool IsRowVisible(int rowHandle) => rowHandle >= 0 && rowHandle < Data_Grid.Items.Count;

		public object GetRowByListIndex(int listIndex) => listIndex >= 0 && listIndex < Source_List.Count ? Source_List[listIndex] : null;

		public object GetRow(int rowHandle) => IsRowVisible(rowHandle) ? Data_Grid.Items[rowHandle] : null;

		public string GetCellDisplayTextByListIndex(int listIndex, GridColumn column) => column.Display_Text(GetRowByListIndex(listIndex));

		public int VisibleRowCount => Data_Grid.Items.Count;
	}
}

namespace DevExpress.Xpf.Grid.Hierarchy
{
	// Named in a using directive only; the type keeps the namespace.
	public enum HierarchyNodeKind { Row, Group }
}
