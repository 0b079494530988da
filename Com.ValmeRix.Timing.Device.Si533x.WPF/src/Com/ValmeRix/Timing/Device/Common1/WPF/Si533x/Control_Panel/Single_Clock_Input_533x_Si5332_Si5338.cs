/*
 * Header panel that shows the user name of one clock input; the name-based Bind looks the input up
 * in the design and does nothing when no input has that name.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Data;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.Si533x.Control_Panel
{
    /// <summary>
    /// Interaction logic for Single_Clock_Input_533x_Si5332_Si5338.xaml
    /// </summary>
    internal partial class Single_Clock_Input_533x_Si5332_Si5338 : UserControl, IBindClock<Si533xDesign>
    {
        public Single_Clock_Input_533x_Si5332_Si5338()
        {
            this.InitializeComponent();
        }

        public void Bind(Si533xClockInputConfig clock)
        {
            // Text is set once per Bind call; later renames of the input are not tracked here.
            this.Header_Text_Block.Text = (clock.User_Name);
        }

        public void Bind(Si533xDesign design, string clock_name)
        {
            var clock = design.Config.Inputs[clock_name];
            if(clock==null)return;

            this.Bind(clock);
        }
    }
}
