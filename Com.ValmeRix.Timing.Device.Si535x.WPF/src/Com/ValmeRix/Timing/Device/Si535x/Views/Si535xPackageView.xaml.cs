/*
 * Code-behind that shows the one package drawing matching the design's package type.
 */
#nullable disable
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.Views
{
    internal partial class Si535xPackageView : UserControl
    {
        public Si535xPackageView()
        {
            InitializeComponent();
        }

        /// <summary>
        /// After each call exactly one of the three views is visible. The 10mm and 9mm types are
        /// matched by name, and any other package type falls back to the 7mm view. The type is read
        /// once per call, and later config changes are not followed.
        /// </summary>
        public void Bind(Data.Si535xDesign design)
        {
            if (design.Config.Package_Type == Data.Si535xPackageType.Package10mm)
            {
                Package10mm_View.Visibility = Visibility.Visible;
                Package7mm_View.Visibility = Visibility.Collapsed;
                Package9mm_View.Visibility = Visibility.Collapsed;
            }
            else if (design.Config.Package_Type == Data.Si535xPackageType.Package9mm)
            {
                Package10mm_View.Visibility = Visibility.Collapsed;
                Package7mm_View.Visibility = Visibility.Collapsed;
                Package9mm_View.Visibility = Visibility.Visible;
            }
            else
            {
                Package7mm_View.Visibility = Visibility.Visible;
                Package10mm_View.Visibility = Visibility.Collapsed;
                Package9mm_View.Visibility = Visibility.Collapsed;
            }
        }
    }
}
