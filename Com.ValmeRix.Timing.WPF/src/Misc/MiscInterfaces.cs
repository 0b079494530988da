/*
 * Declares small contracts shared across the WPF layer: a leak helper that takes delegate
 * snapshots and filters their deltas, and a background-brush provider. It also has a
 * check-box-like control surface, grid helpers that build rows, columns and cells, and flags for
 * needed input and first-run window preferences. An enumeration of open-file outcomes completes
 * it. The interfaces carry no state, and implementers decide how rows, cells and columns are
 * stored.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.WPF.Misc
{
    /// <summary>
    /// 
    /// </summary>
    public interface IAutoMemLeakHelper
    {
        /// <summary>
        /// The snapshot and delta types come from DelegateSnapshots; the filter decides which
        /// delegate changes in a delta to count.
        /// </summary>
        A.DelegateSnapshots.Snapshot Take_Snapshot();
        bool Unwanted_Delegates_Filter(A.DelegateSnapshots.Delta delta);
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IBrushProvider
    {
        Brush BackgroundBrush { get; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface ICheckEdit
    {
        event EventHandler Click;
        event EventHandler CheckedChanged;
        bool Checked { get; set; }
        bool Visible { get; set; }
        bool Enabled { get; set; }
        string Name { get; set; }
        string Text { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IGridControlHelper
    {
        /// <summary>
        /// Exposes the underlying WPF Grid, so callers can work on it directly besides using the
        /// helper's methods.
        /// </summary>
        System.Windows.Controls.Grid Grid { get; }
        string Row_Sep_Height { get; set; }
        int Start_Col_Index { get; set; }
        bool Has_Row_Sep { get; set; }
        bool Has_Col_Sep { get; set; }
        void Add_Cell(FrameworkElement c);
        /// <summary>
        /// Takes params, so it accepts any number of elements, none included.
        /// </summary>
        void Add_Cells(params FrameworkElement[] controls);
        void Add_Row(object row_info);
        IEnumerable<object> Rows { get; }
        /// <summary>
        /// col_i names the column explicitly and colspan defaults to 1; the second overload names
        /// the cell by an element already placed in it.
        /// </summary>
        void Add_To_Cell(FrameworkElement c, int col_i, int colspan = 1);
        void Add_To_Cell(FrameworkElement control_to_add,
            FrameworkElement control_already_in_cell, int colspan = 1);
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IGridFullyDynamicControlHelper : IGridControlHelper
    {
        GridFullyDynamicControl Control { get; }
        GridFullyDynamicControl.GridMode Mode { get; }
        string Col_Sep_Width { get; set; }
        bool Add_Header_Decoration { get; set; }
        Color Header_Text_Color { get; set; }
        Color Standard_Header_Background_Color { get; set; }
        /// <summary>
        /// width defaults to "Auto" and tooltip to an empty string; the new column definition is
        /// returned.
        /// </summary>
        GridDynamicColumnDefinition Add_Col(string label, string width = "Auto",
            string tooltip = "");
        void Add_Col(GridDynamicColumnDefinition col);
        /// <summary>
        /// Labels, sizes and tooltips arrive in one flat params string array, and the implementer
        /// decides how they are grouped.
        /// </summary>
        void Add_Sized_Cols(params string[] labels_and_sizes_and_tooltips);
        Thickness Header_Decoration_Padding { get; set; }
        List<GridDynamicColumnDefinition> Columns { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IInputNeeded
    {
        bool Input_Needed { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public interface IWindowAppPrefs
    {
        bool First_Time { get; set; }
    }

    /// <summary>
    /// 
    /// </summary>
    public enum OpenFileResultID
    {
        /// <summary>
        /// Implicit values run 0 to 3 in declaration order, so Opened is the default value.
        /// </summary>
        Opened,
        Cancelled,
        Error,
        // The Si538x burn tool's and firmware selector's name: Clear (the project taken away), a value of its own.
        Clear
    }
}
