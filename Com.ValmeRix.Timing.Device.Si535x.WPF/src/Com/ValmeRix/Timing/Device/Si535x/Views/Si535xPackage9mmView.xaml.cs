/*
 * Code-behind for the fixed 9mm package drawing, which only loads its XAML.
 */
#nullable disable
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    internal partial class Si535xPackage9mmView : UserControl
    {
        public Si535xPackage9mmView()
        {
            InitializeComponent();
        }
    }
}
