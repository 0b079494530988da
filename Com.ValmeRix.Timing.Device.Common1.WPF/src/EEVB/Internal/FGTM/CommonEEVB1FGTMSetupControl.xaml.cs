/*
 * Provides the FGTM setup panel, whose connect button, once the user confirms, runs Setup_5338 on
 * the controller handed in by Bind and then enables or disables the pulse width, frequency,
 * amplitude and output-enable inputs according to whether that call threw.
 */
namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.EEVB.Internal.FGTM
{
    using Com.ValmeRix.Timing.Device.Common1.API;
    using Com.ValmeRix.Timing.Device.Common1.IO;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
    using Com.ValmeRix.Timing.WPF.Windows;
    using System;

	public partial class CommonEEVB1FGTMSetupControl : CommonEEVB1UserControl
	{
        #region Member data

        FGTMController fgtm_controller;

        #endregion Member data

        #region Initialization

        public CommonEEVB1FGTMSetupControl()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Must be called before the connect button is used; the click handler uses fgtm_controller
        /// without a null check.
        /// </summary>
        public void Bind(ICommonEEVBAPI1 api, FGTMController fgtm_controller)
        {
            this.Bind((Com.ValmeRix.Timing.Device.IO.IEVB)(api.EVB));
            this.fgtm_controller = fgtm_controller;
        }
        #endregion Initialization

        void Connect_FGTM_Button_OnClock(object sender, EventArgs e)
        {
            // Setup runs only after the user confirms, since it changes board clocking.
            var res = MessageWindow.Do_Show_OK_Cancel_Dialog(Com.ValmeRix.Timing.WPF.Controls.DialogPictureID.Info, "FGTM CONNECTION", "Are you sure you want to connect the FGTM to EFR?", "Yes", "", "");
            // Only an OK result proceeds; cancelling leaves the four inputs in whatever state the
            // last attempt left them.
            if(res == MessageWindow.ResultID.OK)
            {
                try
                {
                    // If this throws, the enabling lines below are skipped and the catch disables
                    // all four inputs instead.
                    fgtm_controller.Setup_5338();

                    this.numerical_P1_Pulse_Width.IsEnabled = true;
                    this.numerical_P2_Frequency.IsEnabled = true;
                    this.spin_P3_Amplitude.IsEnabled = true;
                    this.check_output_enable.IsEnabled = true;
                }
                catch
                {
                    // The exception is swallowed without a message, so the disabled inputs are the
                    // only sign that setup failed.
                    this.numerical_P1_Pulse_Width.IsEnabled = false;
                    this.numerical_P2_Frequency.IsEnabled = false;
                    this.spin_P3_Amplitude.IsEnabled = false;
                    this.check_output_enable.IsEnabled = false;
                }
            }
        }
    }
}
