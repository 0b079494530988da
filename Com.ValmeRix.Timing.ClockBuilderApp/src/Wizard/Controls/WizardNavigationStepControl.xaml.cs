/*
 * One row of the wizard's step list: an order label, a header label and a background rectangle
 * whose colors show the step's state. The state is fixed at construction. Only Enabled rows get a
 * hand cursor and a yellow highlight under the mouse. Selected rows are white on blue, and
 * Disabled rows are light gray on white.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard.Controls
{
    public partial class WizardNavigationStepControl : UserControl
    {
        StateID State;

        public WizardNavigationStepControl(string order_info, string label, StateID state)
        {
            this.InitializeComponent();

            //  Give a minimum width to the Order control
            Order.Width = 75;

            //  If there is no order info, hide this label and move the Header label to make room for it.
            if (!string.IsNullOrEmpty(order_info)) Order.Content = order_info;
            else
            {
                // With no order info the order column is collapsed, and the header gets a 7-unit
                // left margin instead.
                Order.Visibility = Visibility.Collapsed;
                Header.SetMarginLeft(7);
            }

            Header.Content = label;

            State = state;

            if (State == StateID.Selected) Colorize(Colors.White, Color.FromRgb(24, 123, 189));
            else if (State == StateID.Disabled) Colorize(Colors.LightGray, Colors.White);
            else
            {
                Cursor = Cursors.Hand;
                Change_Colors();
            }
        }

        void Grid_MouseEnter(object sender, MouseEventArgs e)
        {
            if (State == StateID.Enabled) Highlight_Colors();
        }

        void Grid_MouseLeave(object sender, MouseEventArgs e)
        {
            if (State == StateID.Enabled) Change_Colors();
        }

        void Highlight_Colors()
        {
            Colorize(Colors.Black, Color.FromRgb(249, 240, 38));
        }

        void Change_Colors()
        {
            Colorize(Colors.Black, Colors.White);
        }

        /// <summary>
        /// Both labels share one text brush, and a new background brush is made on each call.
        /// </summary>
        void Colorize(Color text_color, Color background_color)
        {
            Label label = Order;
            Label label2 = Header;
            SolidColorBrush brush = new SolidColorBrush(text_color);
            Brush brush2 = brush;
            label2.Foreground = brush;
            label.Foreground = brush2;
            Rect.Fill = new SolidColorBrush(background_color);
        }

        public enum StateID
        {
            Enabled, Disabled, Selected
        }
    }
}
