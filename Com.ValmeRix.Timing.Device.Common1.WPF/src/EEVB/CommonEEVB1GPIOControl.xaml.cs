/*
 * Builds the GPIO panel for an evaluation board API. The XAML children are created first, and then
 * the GPIO control is bound to the API's EEVB. The spare GPIO group is then either bound with the
 * caller's preferences or hidden, depending on the board revision.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.Generic;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Interaction logic for CommonEEVB1GPIOControl.xaml
    /// </summary>
    public partial class CommonEEVB1GPIOControl : UserControl {
        /// ****************************************************************************
        public CommonEEVB1GPIOControl(ICommonEEVBAPI1 api, CommonEEVB1SpareGPIOControl.UserPrefs spare_gpio_prefs) {
            // This must run before the named children are used, because those fields are unset
            // until the XAML loads.
            InitializeComponent();

            this.GPIOCtl.Bind(api.EEVB);

            // Revision 3 and later get the spare group. For example, revision 2 collapses it, so
            // SpareGPIOs is left unbound and spare_gpio_prefs is ignored.
            if (api.EEVB.Board_Revision >= 3) {
                this.SpareGPIOs.Bind(api, spare_gpio_prefs);
            }
            else { // Older board revisions: don't display the spare gpio group.
                SpareGPIOGroup.Visibility = Visibility.Collapsed;
            }
        } // ctor
        /// ****************************************************************************


    } // class
} // namespace
