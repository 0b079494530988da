/*
 * Shows exactly one of three pin diagrams (QFN50, QFP64 or QFN40) to match the design's package
 * type. The choice is made once, when Bind is called, and nothing here reacts to later package
 * changes.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace Com.ValmeRix.DeviceProgrammer.Revb.Wpf.Pages.Design.Editors
{
    internal partial class DefaultPinsView : UserControl
    {
        public DefaultPinsView()
            : base()
        {
            InitializeComponent();
        }

        public void Bind(Si535xDesign design)
        {
            // A package type outside these three cases leaves every diagram's visibility as it was
            // before the call.
            if (design.Config.Package_Type == Si535xPackageType.Package50QFN)
            {
                QFN50.Visibility = Visibility.Visible;
                QFP64.Visibility = Visibility.Collapsed;
                QFN40.Visibility = Visibility.Collapsed;
            }
            else if (design.Config.Package_Type == Si535xPackageType.Package64QFP)
            {
                QFN50.Visibility = Visibility.Collapsed;
                QFP64.Visibility = Visibility.Visible;
                QFN40.Visibility = Visibility.Collapsed;
            }
            else if (design.Config.Package_Type == Si535xPackageType.Package40QFN)
            {
                QFN40.Visibility = Visibility.Visible;
                QFN50.Visibility = Visibility.Collapsed;
                QFP64.Visibility = Visibility.Collapsed;
            }
        }
    }
}
