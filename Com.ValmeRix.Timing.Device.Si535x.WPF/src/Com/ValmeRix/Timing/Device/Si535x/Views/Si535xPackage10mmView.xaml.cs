/*
 * Code-behind for the fixed 10mm package drawing, which only loads its XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    internal partial class Si535xPackage10mmView : UserControl
    {
        public Si535xPackage10mmView()
        {
            InitializeComponent();
        }
    }
}
