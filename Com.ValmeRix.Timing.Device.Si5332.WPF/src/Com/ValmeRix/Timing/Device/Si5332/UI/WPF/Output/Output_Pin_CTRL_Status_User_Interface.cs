using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace Com.ValmeRix.Timing.Device.Si5332.UI.WPF.Output
{
    /// <summary>
    /// One output's row of the output pin status view: the output's name, with a separator below
    /// it unless hidden. An index past the design's outputs leaves the row collapsed.
    /// </summary>
    public class Output_Pin_CTRL_Status_User_Interface : StackPanel
    {
        private readonly TextBlock Output_Name = new TextBlock();
        private readonly Rectangle Separator = new Rectangle() { Height = 1, Fill = Brushes.Gray };

        public Output_Pin_CTRL_Status_User_Interface()
        {
            this.Children.Add(this.Output_Name);
            this.Children.Add(this.Separator);
        }

        public bool Hide_Separator
        {
            get { return this.Separator.Visibility != Visibility.Visible; }
            set { this.Separator.Visibility = value ? Visibility.Collapsed : Visibility.Visible; }
        }

        public void Init_UI(Si5332Design design, int index)
        {
            if (index >= design.Config.Outputs.Count)
            {
                this.Visibility = Visibility.Collapsed;
                return;
            }
            this.Visibility = Visibility.Visible;
            this.Output_Name.Text = design.Config.Outputs[index].User_Name;
        }
    }
}
