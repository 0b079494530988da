/*
 * Code-behind for the fixed 7mm package drawing, which only loads its XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    internal partial class Si535xPackage7mmView : UserControl
    {
        public Si535xPackage7mmView()
        {
            InitializeComponent();
        }
    }
}
