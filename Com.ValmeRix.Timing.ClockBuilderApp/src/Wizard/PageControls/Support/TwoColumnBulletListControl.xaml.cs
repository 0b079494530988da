/*
 * Lays a list of strings out as bullet points in two passes over Bullets_Grid. Whenever Bullets
 * changes, the grid's children are rebuilt: each string gets a bullet TextBlock and a wrapping
 * text TextBlock. The first pass takes the first half of the items, rounded up, and the second
 * pass takes the rest.
 */
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.PageControls.Support {
    /// <summary>
    /// Interaction logic for TwoColumnBulletListControl.xaml
    /// </summary>
    public partial class TwoColumnBulletListControl : UserControl {
        public TwoColumnBulletListControl () {
            InitializeComponent();
        }

        public static DependencyProperty Bullets_Property = DependencyProperty.Register(nameof(Bullets), typeof(IEnumerable<string>), typeof(TwoColumnBulletListControl), new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.None, (d, e) => ((TwoColumnBulletListControl)d).On_Bullets_Changed(e)));
        /// <summary>Bullets to display</summary>
        [System.ComponentModel.Description("Bullets to display"), System.ComponentModel.Category("ValmeRix")]
        public IEnumerable<string> Bullets { get { return (IEnumerable<string>)GetValue(Bullets_Property); } set { SetValue(Bullets_Property, value); } }

        protected void On_Bullets_Changed (DependencyPropertyChangedEventArgs e) {
            // Data ...
            string[] ss = Bullets.ToArray();
            int n_columns = 2;
            // The decimal casts keep the fractional part so Ceiling rounds up: 5 items give 5/2 =
            // 2.5, so n_rows = 3, whereas integer division would give 2.
            int n_rows = (int)Math.Ceiling((decimal)ss.Length / (decimal)n_columns);

            // Output ...
            string bullet = "•";
            int string_index = 0;
            WPF.Misc.UIUtils.Clear_Children(Bullets_Grid);
            // The outer index (named row) picks the pass and the inner index (named col) the slot
            // within it. With 5 items, the first pass places items 0 to 2 and the second places
            // items 3 and 4. With no items, n_rows is 0, so nothing is added.
            for (int row = 0 ; row < n_columns ; row++) {
                for (int col = 0 ; col < n_rows ; col++) {
                    // Bullets in the second pass get a left margin of 8 instead of 3.
                    int left_margin = (row == 0) ? 3 : 8;
                    int right_margin = 3;
                    TextBlock tb = new TextBlock() { Text = bullet, Margin = new Thickness(left_margin, 0, right_margin, 0) };
                    // The bullet takes the even first position (row * 2) and its text the odd one
                    // next to it, so each pass uses two positions.
                    tb.Set_Grid_Position(row * 2, col);// The bullets
                    Bullets_Grid.Children.Add(tb);

                    tb = new TextBlock() { Text = ss[string_index], TextWrapping = TextWrapping.Wrap };
                    tb.Set_Grid_Position((row * 2 + 1), col);// The items
                    Bullets_Grid.Children.Add(tb);

                    string_index = string_index + 1;
                    // The two passes offer 2 × n_rows slots, one more than there are items when
                    // the count is odd. With 5 items, index 5 triggers this return before ss[5] is
                    // read.
                    if (string_index == ss.Length) { return; }
                }
            }
        }
    }
}
