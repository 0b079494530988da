/*
 * Fills a WPF Grid row by row, with Row_Index and Col_Index as a shared cursor. Add_Cell places a
 * control at the current row and column, then moves right, skipping a separator column when
 * Has_Col_Sep is set. Add_Row then records the row data, calls Grid.Add_Row for the row and, when
 * Has_Row_Sep is set, for a separator row, advancing Row_Index past both. It finally returns the
 * column cursor to Start_Col_Index. Add_To_Cell places a control at a chosen column or on another
 * control's cell without moving the cursor.
 */
namespace Com.ValmeRix.Timing.WPF.Misc {
	using System.Collections.Generic;
	using System.Linq;
	using System.Windows;
	using System.Windows.Controls;

	public class GridControlHelper<TRowInfo> : IGridControlHelper {
		
		private Grid _grid;
		private int _start_col_index;
		private int _row_index;
		private int _col_index;

		public List<TRowInfo> Rows = new List<TRowInfo>();
		private string _row_sep_height = "3";
		private string _row_height = "Auto";
		private bool _has_row_sep = true;
		private bool _has_col_sep = true;

		public GridControlHelper(Grid grid, int start_row_i) {
			Construct(grid, start_row_i);
		}

		/// <summary>
		/// For subclasses, which must call Construct before adding rows or cells, since Grid stays
		/// null until then.
		/// </summary>
		protected GridControlHelper() {
			
		}

		public Grid Grid {
			get {
				return _grid;
			}
			private set {
				_grid = value;
			}
		}

		public string Row_Sep_Height {
			get {
				return _row_sep_height;
			}
			set {
				_row_sep_height = value;
			}
		}

		public string Row_Height {
			get {
				return _row_height;
			}
			set {
				_row_height = value;
			}
		}

		/// <summary>
		/// Applied only by Reset_Row, which runs after each Add_Row. Cells added before the first
		/// Add_Row start at column 0 whatever this holds.
		/// </summary>
		public int Start_Col_Index {
			get {
				return _start_col_index;
			}
			set {
				_start_col_index = value;
			}
		}

		public bool Has_Row_Sep {
			get {
				return _has_row_sep;
			}
			set {
				_has_row_sep = value;
			}
		}

		public bool Has_Col_Sep {

			get {
				return _has_col_sep;
			}
			set {
				_has_col_sep = value;
			}
		}


		protected int Row_Index {
			get {
				return _row_index;
			}
			private set {
				_row_index = value;
			}
		}

		protected int Col_Index {
			get {
				return _col_index;
			}
			private set {
				_col_index = value;
			}
		}

		/// <summary>
		/// Non-generic view of Rows for IGridControlHelper callers. The explicit Add_Row below
		/// casts back to TRowInfo and throws on another type.
		/// </summary>
		IEnumerable<object> IGridControlHelper.Rows {
			get {
				return Rows.Cast<object>();
			}
		}

		protected void Construct(Grid grid, int start_row_i) {
			Grid = grid;
			Row_Index = start_row_i;
		}

		/// <summary>
		/// With row separators on and a start row of 0, the first cells sit in row 0 and the
		/// separator takes row 1. The next row's cells then go to row 2.
		/// </summary>
		public void Add_Row(TRowInfo row_info) {
			Rows.Add(row_info);
			Do_Add_Row(Row_Height);
			if (Has_Row_Sep) {
				Do_Add_Row(Row_Sep_Height);
			}

			Reset_Row();
		}

		void IGridControlHelper.Add_Row(object row_info) {
			Add_Row((TRowInfo)row_info);
		}

		public virtual void Add_Cell(FrameworkElement c) {
			if (c != null) {
				Grid.Children.Add(c);
				WPFExtensionMethods.Set_Grid_Position(c, Col_Index, Row_Index);
			}
			// The cursor advances even for a null control, so null leaves an empty cell. With
			// column separators on and a start of 0, cells land at columns 0, 2 and 4.
			Col_Index++;

			if (Has_Col_Sep) {
				Col_Index++;
			}
		}

		public void Add_To_Cell(FrameworkElement c, int col_i, int colspan = 1) {
			Grid.Children.Add(c);
			WPFExtensionMethods.Set_Grid_Position(c, col_i, Row_Index);
			c.Set_Grid_Colspan(colspan);
		}

		/// <summary>
		/// Takes the column and row from the existing control, so it can target any earlier row,
		/// not only the current one.
		/// </summary>
		public void Add_To_Cell(FrameworkElement control_to_add, FrameworkElement control_already_in_cell, int colspan = 1) {
			var col_i = Grid.GetColumn(control_already_in_cell);
			var row_i = Grid.GetRow(control_already_in_cell);

			Grid.Children.Add(control_to_add);
			WPFExtensionMethods.Set_Grid_Position(control_to_add, col_i, row_i);
			control_to_add.Set_Grid_Colspan(colspan);
		}



		public void Add_Cells(params FrameworkElement[] controls) {
			foreach (var control in controls) {
				Add_Cell(control);
			}
		}


		void Do_Add_Row(string row_height) {
			Grid.Add_Row(row_height);
			Row_Index++;
		}

		protected void Reset_Row() {
			Col_Index = Start_Col_Index;
		}
	}
}
