/*
 * Hosts a pull-up/pull-down panel for a board API. The only constructor requires the API. It
 * builds the XAML and immediately binds the named PullUpDown child, so the control cannot be
 * created without an API.
 */
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.IO.MCU.CygnalDLL;
using Com.ValmeRix.Timing.Device.IO.MCU;
using Com.ValmeRix.Timing.Device.Common1.EEVB.MCUCmds.Msgs;
using Com.ValmeRix.Timing.Device.Common1.EEVB.Commands;
using Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal;
using Com.ValmeRix.Timing.Device.Common1.API;

// ********* ********* ********* ********* ********* ********* ********* *********
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB {
    /// <summary>
    /// Interaction logic for CommonEEVB1PullUpDownControl.xaml
    /// </summary>
    public partial class CommonEEVB1PullUpDownControl : UserControl {
        #region ---------- constructors/destructors ----------
        public CommonEEVB1PullUpDownControl(ICommonEEVBAPI1 api) {
            this.InitializeComponent();
            // This call must follow InitializeComponent, which creates PullUpDown.
            this.PullUpDown.Bind(api);
        }
        #endregion // ---------- constructors/destructors ----------
    } // class
} // namespace
