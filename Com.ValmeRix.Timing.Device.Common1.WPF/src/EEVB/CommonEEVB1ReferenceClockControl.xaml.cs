/*
 * Builds the XAML children, then binds both reference-clock panels, 5338 first and 5346 second, to
 * the same board API.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.API;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Interaction logic for CommonEEVB1ReferenceClockControl.xaml
    /// </summary>
    public partial class CommonEEVB1ReferenceClockControl : UserControl {
        public CommonEEVB1ReferenceClockControl(ICommonEEVBAPI1 api) 
        : base() {
            this.InitializeComponent();

            this.ReferenceClock5338.Bind(api);
            this.ReferenceClock5346.Bind(api);
        } // ctor
    } // class
} // namespace
