/*
 * Code-behind for a XAML diagram control; construction just runs InitializeComponent to build the
 * markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    public partial class Si5344ClockOutputsDiagram : UserControl
    {
        public Si5344ClockOutputsDiagram()
        {
            InitializeComponent();
        }
    }
}
