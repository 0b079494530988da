/*
 * Fills a text box with the name of the design's part ID enum value each time Bind is called.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;
using Com.ValmeRix.Timing.Device.Si5332.Data;

namespace A
{
    internal partial class PartNameView : UserControl
    {
        public PartNameView()
        {
            InitializeComponent();
        }

        public void Bind(Si5332Design design)
        {
            tbx_chip_name.Text = design.Part_ID.ToString();
        }
    }
}
