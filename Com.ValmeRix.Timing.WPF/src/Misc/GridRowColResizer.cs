/*
 * Records every column width and row height of a grid at construction, then hides or shows chosen
 * columns and rows by index. It passes UIUtils the recorded size, not the current one. Only
 * indexes that existed at construction are accepted; rows or columns added later throw
 * ArgumentException.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Windows.Controls;

    public class GridRowColResizer
    {
        public readonly Grid Grid;

        /// <summary>
        /// Holds sizes as UIUtils returned them, keyed by index. They are never updated after the
        /// constructor runs.
        /// </summary>
        private Dictionary<int, string> Widths = new Dictionary<int, string>();
        private Dictionary<int, string> Heights = new Dictionary<int, string>();

        public GridRowColResizer(Grid grid)
        {
            Grid = grid;

            for (int i = 0; i < grid.ColumnDefinitions.Count; i++)
            {
                Widths[i] = UIUtils.Get_Grid_Col_Width(grid, i);
            }

            for (int i = 0; i < grid.RowDefinitions.Count; i++)
            {
                Heights[i] = UIUtils.Get_Grid_Row_Height(grid, i);
            }
        }

        #region Columns

        public void Set_Col_Visibility(bool visible, params int[] column_indexes)
        {
            // Indexes are handled in order. An unregistered index throws only after the earlier
            // indexes have already been changed.
            foreach (var col_index in column_indexes)
            {
                Check_Col_Exists(col_index);
                UIUtils.Set_Grid_Col_Visibility(Grid, col_index, visible, Widths[col_index]);
            }
        }

        #endregion

        #region Rows

        public void Set_Row_Visibility(bool visible, params int[] row_indexes)
        {
            foreach (var row_index in row_indexes)
            {
                Check_Row_Exists(row_index);
                UIUtils.Set_Grid_Row_Visibility(Grid, row_index, visible, Heights[row_index]);
            }
        }

        #endregion

        #region Implementation

        private void Check_Col_Exists(int col_index)
        {
            if (!Widths.ContainsKey(col_index))
            {
                throw new ArgumentException("Column with index " + col_index.ToString() + " was not registered");
            }
        }

        private void Check_Row_Exists(int row_index)
        {
            if (!Heights.ContainsKey(row_index))
            {
                throw new ArgumentException("Row with index " + row_index.ToString() + " was not registered");
            }
        }

        #endregion
    }
}
