/*
 * Shows the SYSREF pulser status for the firmware API handle that Bind stores. Clicking the pulse
 * button calls JESD_SYSREF_PULSER() and checks Pulser_Busy on its result. The outcome goes to the
 * PULSER_BUSY text block with a colour, and any exception messages go to its tooltip. Bind must
 * run before a click; otherwise the null handle throws and is reported as a general error.
 */
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows.Media;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic.Internal
{
    /// <summary>
    /// Interaction logic for Si55xxEVBToolsPulseControl.xaml
    /// </summary>
    internal partial class Si55xxEVBToolsPulseControl : System.Windows.Controls.UserControl
    {
        Si55xxFWAPI m_FW_API;

        public Si55xxEVBToolsPulseControl()
        {
            this.InitializeComponent();
        }

        public void Bind(Si55xxFWAPI fw_api)
        {
            m_FW_API = fw_api;

            PULSER_BUSY.Text = "N/A";
        }

        private void Button_Pulse_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                Set_Feedback_Display("N/A", Colors.DarkGray);
                // If the busy flag is set, the user sees orange advice to wait instead of success.
                // A TimeoutException is reported apart from any other exception.
                if (m_FW_API.JESD_SYSREF_PULSER().Pulser_Busy)
                {
                    Set_Feedback_Display("Do not send another SYSREF pulse until the busy bit clears.", Colors.Orange);
                }
                else
                {
                    Set_Feedback_Display("Success", Colors.Green);
                }
            }
            catch (TimeoutException)
            {
                Set_Feedback_Display("Timed out waiting for done values.", Colors.Red);
            }
            catch (Exception exc)
            {
                Set_Feedback_Display("An error occurred", Colors.Red, ExceptionUtils.Get_Messages(exc));
            }
        }

        /// <summary>
        /// The tooltip defaults to empty, so each call clears any error detail left by an earlier
        /// failure.
        /// </summary>
        private void Set_Feedback_Display(string line_1, Color line_1_color, string tooltip = "")
        {
            PULSER_BUSY.Text = line_1;
            PULSER_BUSY.Foreground = new SolidColorBrush(line_1_color);
            PULSER_BUSY.ToolTip = tooltip;
        }
    }
}
