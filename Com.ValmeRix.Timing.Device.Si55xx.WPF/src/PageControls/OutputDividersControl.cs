/*
 * Builds a grid of check boxes, PLLs by output dividers, inside a stack panel, with a text block
 * underneath for topology errors. Fill_Meta stores the design and rebuilds the grid. A box's click
 * copies that PLL's enable table with one entry changed and writes the copy back. After each
 * rebuild and each click, Update_Check reruns the design's topology check and shows or clears its
 * message. Because Update_Check reads Design, Fill_Meta must run first.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    /// <summary>
    /// The output dividers page's view: for each enabled PLL, which output dividers it drives (the PLL's
    /// Output_Divider_Enable). A divider that the topology pins to a PLL is shown but cannot be changed.
    /// </summary>
    public class OutputDividersControl : UserControl
    {
        private readonly Grid Grid_Dividers = new Grid();
        private readonly TextBlock Text_Check = new TextBlock() { TextWrapping = TextWrapping.Wrap, Margin = new Thickness(0, 10, 0, 0) };
        private Si55xxDesign Design;

        public OutputDividersControl()
        {
            var panel = new StackPanel() { Margin = new Thickness(10) };
            panel.Children.Add(Grid_Dividers);
            panel.Children.Add(Text_Check);
            Content = panel;
        }

        /// <summary>Rebuilds the table from the design's PLLs and dividers.</summary>
        public void Fill_Meta(Si55xxDesign design)
        {
            Design = design;

            // The VCXO divider never gets a column, whatever the meta reports.
            var dividers = design.Meta.Output_Divider_IDs().Where(id => id != Si55xxOutputDividerID.VCXO).ToList();
            var plls = design.Config.PLLs.Values.Where(pll => pll.Enabled).ToList();

            // Clearing the children and both definition lists first lets Fill_Meta run again
            // without the old cells piling up under the new ones.
            Grid_Dividers.Children.Clear();
            Grid_Dividers.RowDefinitions.Clear();
            Grid_Dividers.ColumnDefinitions.Clear();
            // The <= bounds add one extra column and one extra row for headers. With 3 dividers
            // and 2 enabled PLLs, the grid is 4 columns by 3 rows: row 0 names the dividers from
            // column 1, column 0 names the PLLs from row 1, and 6 boxes fill the rest.
            for (int col = 0; col <= dividers.Count; col++)
                Grid_Dividers.ColumnDefinitions.Add(new ColumnDefinition() { Width = GridLength.Auto });
            for (int row = 0; row <= plls.Count; row++)
                Grid_Dividers.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto });

            for (int col = 0; col < dividers.Count; col++)
                Add(new TextBlock() { Text = dividers[col].Display(), Margin = new Thickness(10, 2, 10, 2) }, 0, col + 1);

            for (int row = 0; row < plls.Count; row++)
            {
                Si55xxPLLConfig pll = plls[row];
                Add(new TextBlock() { Text = pll.ID.ToString(), Margin = new Thickness(0, 2, 10, 2) }, row + 1, 0);

                for (int col = 0; col < dividers.Count; col++)
                {
                    Si55xxOutputDividerID divider = dividers[col];
                    // The box starts from the meta's view of the enable. It is disabled in every
                    // PLL row when any fixed entry names this divider, whichever PLL that entry
                    // belongs to.
                    var check = new CheckBox()
                    {
                        IsChecked = design.Meta.Is_Output_Divider_Enabled(pll.ID, divider),
                        IsEnabled = !design.Meta.Output_Dividers_Fixed().Any(fixed_div => fixed_div.Divider_ID == divider),
                        HorizontalAlignment = HorizontalAlignment.Center,
                    };
                    // pll, divider and check are declared inside the loops, so each handler
                    // captures its own cell's values. The == true comparison turns a null check
                    // state into false.
                    check.Click += (sender, e) => Set_Enable(pll, divider, check.IsChecked == true);
                    Add(check, row + 1, col + 1);
                }
            }

            Update_Check();
        }

        private void Add(UIElement element, int row, int col)
        {
            Grid.SetRow(element, row);
            Grid.SetColumn(element, col);
            Grid_Dividers.Children.Add(element);
        }

        /// <summary>
        /// Sets one divider's enable on the PLL; the table is given as a new copy so that the PLL reports the
        /// change.
        /// </summary>
        private void Set_Enable(Si55xxPLLConfig pll, Si55xxOutputDividerID divider, bool enabled)
        {
            var enables = new Si55xxOutputDividerEnableDictionary();
            foreach (var kvp in pll.Output_Divider_Enable)
                enables[kvp.Key] = kvp.Value;
            enables[divider] = enabled;
            pll.Output_Divider_Enable = enables;

            Update_Check();
        }

        private void Update_Check()
        {
            var result = Design.Meta.Check_Output_Divider_Topology();
            Text_Check.Text = result.Has_Error ? result.ToString() : string.Empty;
        }
    }
}
