/*
 * A board-status panel that hands every refresh, whether it comes from the host or from its own
 * button, to the identifier-registers child control declared in its XAML.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.CEVB {
    public partial class Si538xCEVBInfoControl
        : Si538xCEVBUserControl {
        public Si538xCEVBInfoControl() {
            InitializeComponent();
        }

        public Si538xCEVBInfoControl(
            Com.ValmeRix.Timing.Device.Common1.API.ICommonEEVBAPI1 api
        )
            : this() {

            // The view is bound to the API only after InitializeComponent has created the XAML
            // elements.
            this.Bind(api);
        }

        #region Refresh
        /// <summary>
        /// Only the identifier-registers child is refreshed, and the reason is passed to it
        /// unchanged.
        /// </summary>
        public override async Task Refresh(EVBControlRefreshReason reason) {
            await this.Identifier_Registers.Refresh (reason);
        }
        #endregion

        #region Event handler: Button_Refresh_Click
        /// <summary>
        /// The panel's refresh button goes through the overridable Refresh and tags the request
        /// with the HelperRequest reason.
        /// </summary>
        private async void Button_Refresh_Click(
            object sender,
            System.Windows.RoutedEventArgs e
        ) {
            await this.Refresh(EVBControlRefreshReason.HelperRequest);
        }
        #endregion
    }
}
