/*
 * Builds the rows of a WPF Grid from a list of elements that a derived row puts into Cells.
 * Seed_Columns adds one column definition for each distinct column label found on a representative
 * row, and can insert a bold header row at index 0. Append_To adds a row definition and places
 * each cell in the next column. The row index lives in a tracked value that is bound to Grid.Row,
 * so writing Row_Index moves every cell of the row. Inserting the header row does not renumber
 * rows that were already appended.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.WPF.Inline
{
	public class GridRow
	{
		
		protected readonly List<FrameworkElement> Cells;
		
		TrackedValue<int> Tracked_Row_Index = new TrackedValue<int>();
		
		public int Row_Index
		{
			get { return Tracked_Row_Index.Data; }
			set { Tracked_Row_Index.Data = value; }
		}
		
		protected static readonly DependencyPropertyKey Column_Label = DependencyProperty.RegisterAttachedReadOnly("Column_Label", typeof(string), typeof(ContentControl), null);
		
		protected GridRow()
		{
			Cells = new List<FrameworkElement>();
		}
		
		public void Append_To(Grid grid)
		{
			if (grid == null)
				return;
			grid.RowDefinitions.Add(new RowDefinition());
			// The row takes the last index. For example, with a header row and two data rows,
			// Count becomes 4 and this row gets index 3.
			Tracked_Row_Index.Data = grid.RowDefinitions.Count - 1;
			// Binding Grid.Row to the tracked value keeps the cells in step with later writes to
			// Row_Index.
			var row_binding = Tracked_Row_Index.Create_Data_Binding();
			int column = 0;
			foreach (var cell in Cells)
			{
				var bound = cell.SetBinding(Grid.RowProperty, row_binding);
				cell.SetValue(Grid.ColumnProperty, column);
				grid.Children.Add(cell);
				++column;
			}
		}
		
		public static void Seed_Columns<T>(Grid grid, T representative_row, bool populate_header_row) where T : GridRow
		{
			if (grid == null)
				return;
			if (representative_row == null)
				return;
			foreach (var item in representative_row.Cells)
			{
				var new_label = item.GetValue(Column_Label.DependencyProperty) as string;
				// A column is added only when no existing definition carries the same label, so
				// seeding twice with the same row type adds nothing.
				if (!grid.ColumnDefinitions.Any(i => new_label == i.GetValue(Column_Label.DependencyProperty) as string))
				{
					var temp = new ColumnDefinition();
					temp.SetValue(Column_Label, new_label);
					grid.ColumnDefinitions.Add(temp);
				}
			}
			if (populate_header_row)
			{
				// Add another row
				var x = new RowDefinition();
				grid.RowDefinitions.Insert(0, x);
				{
					int column = 0;
					foreach (var column_definition in grid.ColumnDefinitions)
					{
						var label = new Label();
						label.Content = column_definition.GetValue(Column_Label.DependencyProperty);
						label.FontWeight = FontWeights.Bold;
						label.Set_Grid_Position(column, 0);
						grid.Children.Add(label);
						++column;
					}
				}
			}
		}
		
		/// <summary>
		/// Returns the value's ToString() when present, otherwise fallback_text; for example, null
		/// with "-" gives "-".
		/// </summary>
		protected static string Format_Nullable<T>(T? nullable, string fallback_text) where T : struct
		{
			string temp_result = fallback_text;
			if (nullable.HasValue)
				temp_result = nullable.Value.ToString();
			return temp_result;
		}
	}
}
