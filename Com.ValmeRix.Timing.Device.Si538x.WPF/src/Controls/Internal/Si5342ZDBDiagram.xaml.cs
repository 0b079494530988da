/*
 * Code-behind for a XAML diagram control whose constructor does nothing beyond loading its markup.
 */
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    public partial class Si5342ZDBDiagram : System.Windows.Controls.UserControl
    {
        public Si5342ZDBDiagram()
        {
            InitializeComponent();
        }
    }
}
