/*
 * Forwards the design and clock name given to Bind on to the Clock_Pin control and does nothing
 * else with them.
 */
using Com.ValmeRix.Timing.Device.Si535x.Data;
using System.Windows.Controls;

namespace A
{
    /// <summary>
    /// Interaction logic for Si53xxPinControlledUserControl.xaml
    /// </summary>
    partial class Si53xxPinControlledUserControl : UserControl
    {
        public Si53xxPinControlledUserControl()
        {
            this.InitializeComponent();
        }

        public void Bind(Si535xDesign design, string clock_name)
        {
            this.Clock_Pin.Bind(design, clock_name);
        }
    }
}
