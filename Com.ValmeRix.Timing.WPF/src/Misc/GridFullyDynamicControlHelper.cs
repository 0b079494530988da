/*
 * Builds the header row of a dynamic grid from column definitions declared up front, and creates
 * the real grid columns on the first Add_Cell call. Every grid column goes through
 * Add_Ext_Grid_Col. In ScrollableBody mode that method also adds the column to the body grid, so
 * both grids keep the same column indexes. With header decoration on, the content columns are
 * surrounded by separator columns, a right padding column and, when the first column has a label,
 * a left padding column, with a rounded Border behind them all. Set the columns and styling
 * properties before the first cell is added, because they are only read while the columns are
 * being created.
 */
namespace Com.ValmeRix.Timing.WPF.Misc
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Media;
    using Controls;
    using WPF;
    using Com.ValmeRix.Timing.Misc;

    public class GridFullyDynamicControlHelper<TRowInfo> : GridControlHelper<TRowInfo>, IGridFullyDynamicControlHelper
    {
        /// <summary>
        /// Next headers-grid column to fill. It counts padding and separator columns as well as
        /// content columns, so it is not an index into Columns.
        /// </summary>
        private int Header_Col_Index;
        /// <summary>
        /// Makes sure the right padding column and the background Border are added on the first
        /// Add_Cell only.
        /// </summary>
        private bool Header_Decoration_Added;

        public GridFullyDynamicControlHelper(GridFullyDynamicControl control, GridFullyDynamicControl.GridMode mode)
        {
            // Both grids are cleared. The headers grid then gets an "Auto" row for the header
            // content and an "8" row below it.
            control.Grid.Clear_All();
            control.Headers_Grid.Clear_All();
            UIUtils.Add_Grid_Row(control.Headers_Grid, "Auto");
            UIUtils.Add_Grid_Row(control.Headers_Grid, "8");

            if (mode != GridFullyDynamicControl.GridMode.ScrollableBody)
            {
                // Outside ScrollableBody mode the body grid is taken out of the middle grid and the
                // body rows share the columns of the headers grid.
                control.Outer_Middle_Grid.Children.Remove(control.Grid);

                Construct(control.Headers_Grid, 2);
                UIUtils.Set_Grid_Row_Height(control.Headers_Grid, 1, "1");
            }
            else  // ScrollableBody: every column added to the headers grid is mirrored into the body grid, so the two stay aligned.
            {
                Construct(control.Grid, 0);
            }

            Control = control;
            Mode = mode;
        }

        public GridFullyDynamicControl Control { get; private set; }
        public GridFullyDynamicControl.GridMode Mode { get; private set; }
        /// <summary>
        /// Holds definitions only. Once the first Add_Cell has created grid columns, definitions
        /// added here are never turned into columns, because columns are only created while the
        /// headers grid has none.
        /// </summary>
        public List<GridDynamicColumnDefinition> Columns { get; set; } = new List<GridDynamicColumnDefinition>();

        #region Properties

        public string Col_Sep_Width { get; set; } = "8";

        public bool Add_Header_Decoration { get; set; } = true;

        public Color Header_Text_Color { get; set; } = Colors.White;

        public Color Standard_Header_Background_Color { get; set; } = Color.FromRgb(0x5c, 0x5c, 0x5c);

        public FontWeight Header_Font_Weight { get; set; } = FontWeights.SemiBold;

        /// <summary>
        /// Left and Right become the widths of the padding columns through ToString, so the default
        /// 5 gives "5". Top and Bottom become margins on each header.
        /// </summary>
        public Thickness Header_Decoration_Padding { get; set; } = new Thickness(5);

        #endregion

        #region Helpers

        protected int Num_Actual_Grid_Cols => Control.Headers_Grid.ColumnDefinitions.Count;

        /// <summary>
        /// Checked for each header. If even one definition has a tooltip, every header is built as
        /// a WrapPanel.
        /// </summary>
        protected bool Has_Column_Tooltip => Columns.Any(c => !String.IsNullOrEmpty(c.Tooltip));

        #endregion

        #region Public

        public GridDynamicColumnDefinition Add_Col(string label, string width = "Auto", string tooltip = "")
        {
            var c = new GridDynamicColumnDefinition() { Label = label, Width = width, Tooltip = tooltip };
            Add_Col(c);
            return c;
        }

        public void Add_Col(GridDynamicColumnDefinition col)
        {
            Columns.Add(col);
        }

        /// <summary>
        /// Takes flat triples of label, width and tooltip. For example,
        /// "Name","100","","Time","60","Duration" gives two columns. A length that is not a
        /// multiple of 3 throws before any column is added.
        /// </summary>
        public void Add_Sized_Cols(params string[] labels_and_sizes_and_tooltips)
        {
            if (labels_and_sizes_and_tooltips.Length % 3 != 0)
            {
                throw new ArgumentException("Number of elements must be multiple of 3");
            }

            for (int i = 0; i < labels_and_sizes_and_tooltips.Length; i += 3)
            {
                var label = labels_and_sizes_and_tooltips[i];
                var width = labels_and_sizes_and_tooltips[i + 1];
                var tooltip = labels_and_sizes_and_tooltips[i + 2];
                Add_Col(label, width, tooltip);
            }
        }

        public override void Add_Cell(FrameworkElement c)
        {
            if (Columns.Count == 0)
            {
                throw new Exception("Columns not specified");
            }

            // An empty headers grid means this is the first cell, so every declared column is
            // created now, in declaration order.
            if (Num_Actual_Grid_Cols == 0)
            {
                foreach (var column in Columns)
                {
                    Add_Column(column);
                }
            }

            if (c != null)
            {
                if (Add_Header_Decoration)
                {
                    // This is the column before the last headers-grid column; after the first
                    // cell, that last column is the right padding column added below. The cell
                    // spans both columns.
                    if (Col_Index == Num_Actual_Grid_Cols - 2)
                    {
                        c.Set_Grid_Colspan(2);
                    }
                }
            }

            base.Add_Cell(c);

            if (Add_Header_Decoration)
            {
                if (!Header_Decoration_Added)
                {
                    // Added after the first cell so that it comes after all content columns. Its
                    // width is the right padding.
                    Add_Ext_Grid_Col(Header_Decoration_Padding.Right.ToString());

                    var rect = Create_Header_Decoration();

                    // Insertion at child index 0 draws the Border beneath the header text. No row
                    // is set, so it stays in row 0, and its colspan covers every column including
                    // both paddings.
                    Control.Headers_Grid.Children.Insert(0, rect);
                    rect.Set_Grid_Colspan(Num_Actual_Grid_Cols);

                    Header_Decoration_Added = true;
                }
            }
        }

        protected virtual UIElement Create_Header_Decoration()
        {
            return new Border()
            {
                CornerRadius = new CornerRadius(3),
                Background = new SolidColorBrush(Standard_Header_Background_Color)
            };
        }

        #endregion

        #region Implementation

        private void Add_Ext_Grid_Col(string width)
        {
            Control.Headers_Grid.Add_Col(width);
            if (Mode == GridFullyDynamicControl.GridMode.ScrollableBody)
            {
                Control.Grid.Add_Col(width);
            }
        }

        private void Add_Column(GridDynamicColumnDefinition d)
        {
            // An "Auto" width is rejected in ScrollableBody mode, so a fixed pixel width must be
            // given there.
            if (d.Width == "Auto")
            {
                if (Mode == GridFullyDynamicControl.GridMode.ScrollableBody)
                {
                    throw new Exception("Horizontal scrolling doesn't work well with star columns. Consider specifying num pixels for width");
                }
            }

            // Captured before the left padding can increase Header_Col_Index, so the first column
            // still skips the separator below.
            var first_col = Header_Col_Index == 0;

            if (Add_Header_Decoration)
            {
                if (first_col)
                {
                    if (!string.IsNullOrEmpty(Columns[0].Label))
                    {
                        // The padding column moves all content right by one, so the inherited
                        // start index is set to 1 before Reset_Row is called.
                        Add_Ext_Grid_Col(Header_Decoration_Padding.Left.ToString());
                        Header_Col_Index++;
                        Start_Col_Index = 1;
                        Reset_Row();
                    }
                }
            }

            if (!first_col)
            {
                if (Has_Col_Sep)
                {
                    Add_Ext_Grid_Col(Col_Sep_Width);
                    Header_Col_Index++;
                }
            }

            Add_Ext_Grid_Col(d.Width);

            FrameworkElement header;

            if (!Has_Column_Tooltip)
            {
                var block = Create_Header_Block(d.Label, d);
                if (!d.Vertical_Header)
                {
                    block.TextWrapping = TextWrapping.Wrap;
                }

                header = block;
            }
            else
            {
                var wrap_panel = new WrapPanel();

                if (d.Vertical_Header)
                {
                    var textblock = Create_Header_Block(d.Label, d);
                    var tooltip = Create_Tooltip(d);
                    tooltip.SetMarginTop(3);

                    wrap_panel.Children.Add(textblock);
                    wrap_panel.Children.Add(tooltip);
                }
                else
                {
                    // Splitting on '-' and ' ' lets the WrapPanel break between words. The
                    // separators are dropped, so "Start-Time Avg" becomes the blocks "Start",
                    // "Time" and "Avg". A null label throws here.
                    var splits = d.Label.Split('-', ' ');

                    if (!string.IsNullOrEmpty(d.Tooltip))
                    {
                        // Single tooltip can only go with the last split, so create
                        // separate text blocks for the previous splits.

                        for (int i = 0; i < splits.Length - 1; i++)
                        {
                            var s = splits[i];

                            var block = Create_Header_Block(s, d);
                            block.SetMarginRight(3);

                            wrap_panel.Children.Add(block);
                        }

                        {
                            // The last word and the tooltip icon share a horizontal StackPanel, so
                            // the icon never wraps onto a line by itself.
                            var h = new StackPanel();
                            h.Orientation = Orientation.Horizontal;

                            var block = Create_Header_Block(splits.Last(), d);
                            block.SetMarginRight(3);

                            var tooltip = Create_Tooltip(d);

                            h.Children.Add(block);
                            h.Children.Add(tooltip);

                            wrap_panel.Children.Add(h);
                        }
                    }
                    else
                    {
                        foreach (var s in splits)
                        {
                            var block = Create_Header_Block(s, d);
                            block.SetMarginRight(3);

                            wrap_panel.Children.Add(block);
                        }
                    }
                }

                header = wrap_panel;
            }


            if (Add_Header_Decoration)
            {
                header.SetMarginTop(Header_Decoration_Padding.Top);
                header.SetMarginBottom(Header_Decoration_Padding.Bottom);
            }
            header.Set_Grid_Position(Header_Col_Index, 0);
            header.VerticalAlignment = VerticalAlignment.Center;

            Control.Headers_Grid.Children.Add(header);
            Header_Col_Index++;
        }

        private TextBlock Create_Header_Block(string label, GridDynamicColumnDefinition definition)
        {
            var c = new TextBlock();
            c.Text = label;
            c.FontWeight = Header_Font_Weight;
            c.Foreground = new SolidColorBrush(Header_Text_Color);
            if (definition.Vertical_Header)
            {
                // As a LayoutTransform, the -90 degree rotation is applied before layout. The grid
                // therefore sizes the column to the rotated text, which reads bottom to top.
                var rotate = new RotateTransform(-90);
                c.LayoutTransform = rotate;
            }

            return c;
        }

        private HelpTooltipControl Create_Tooltip(GridDynamicColumnDefinition d)
        {
            var c = new HelpTooltipControl()
            {
                ToolTip = d.Tooltip
            };
            c.Width = c.Height = 15;
            c.Theme = HelpTooltipControl.ThemeID.Inverted;

            c.SetMarginLeft(1);
            c.SetMarginTop(1);

            return c;
        }

        #endregion
    }
}
