/*
 * Shows one PLL's IO-delay controls and plan-derived status (Fpfd, Fdco, untrimmed delay and its
 * allowed range) as a single row. Bind detaches from any previously bound PLL, binds the check box
 * and spinner to the new config, subscribes to its PropertyChanged and fills the row.
 * RemoveHandler drops that subscription and the stored PLL. Enabling IO delay turns hitless
 * switching off and shows a warning shortly afterwards. UpdateStatus chooses between a status
 * message (free run or not configured) and the computed values, and it reads the stored PLL, so it
 * needs Bind to have run.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using System.ComponentModel;
using System.Linq;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// Interaction logic for Si538xPLLItem.xaml
    internal partial class Si538xPLLItem : UserControl
    {
        private Si538xPLLConfig pll;
        public Si538xPLLItem()
        {
            InitializeComponent();
        }

        public void Bind(Si538xPLLConfig pll,bool editable)
        {
            // Lets the same item be rebound to another PLL without the old config still calling
            // into it.
            RemoveHandler();
            this.pll = pll;
            MonitorRectangle.SetVisible(editable);
            if (!editable)
            {
                // If the frequncy is not editable, put 
                // 0px margin between the check and frequency controls
                ItemGrid.SetMarginTop(0);
            }
            // The check box label is the PLL's user name, so no separate name field is shown.
            IODelayEnableCheck.Content = this.pll.User_Name;
            IODelayEnableCheck.Bind(pll,TypeSupport.GetMemberName((Si538xPLLConfig x) => x.IO_Delay_Enable));

            IODelaySpin.Bind(pll,TypeSupport.GetMemberName((Si538xPLLConfig x) => x.IO_Delay));
            pll.PropertyChanged += PLL_PropertyChanged;
            UpdateStatus();
        }

        public void RemoveHandler()
        {
            if (pll != null)
            {
                pll.PropertyChanged -= PLL_PropertyChanged;
                pll = null;
            }
        }

        private void PLL_PropertyChanged(object sender,PropertyChangedEventArgs e)
        {
            if (e.PropertyName == TypeSupport.GetMemberName((Si538xPLLConfig x) => x.IO_Delay_Enable))
            {
                // Hitless_Switching is compared with true, so only an explicit true is cleared.
                if (pll.IO_Delay_Enable && pll.Hitless_Switching == true)
                {
                    pll.Hitless_Switching = false;
                    // The dialog opens 500 ms later on the UI thread and reads pll at that moment
                    // for the name in its text.
                    UIUtils.Run_On_UI_Thread_After_Delay(500,() =>
                    {
                        MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK,DialogPictureID.Warning,
                            "Warning: '" + pll.User_Name + @"', FC-MOVE ability has been revoked. The calibrated IO Delay value has caused a larger than allowed of output clock frequencies deviation.","You won't be able to use Hitless switching feature as long as an IO delay has been requested.","");
                    });
                }
            }
            // Update on UI thread
            if((e.PropertyName == TypeSupport.GetMemberName((Si538xPLLConfig x) => x.IO_Delay_Enable))
               || (e.PropertyName == TypeSupport.GetMemberName((Si538xPLLConfig x) => x.Fdco_List)))
            {
                // Only IO_Delay_Enable and Fdco_List changes refresh the row, and they are sent to
                // the UI thread because the text boxes must be set there.
                UIUtils.Run_On_UI_Thread_Sync(UpdateStatus);
            }
        }

        public void UpdateStatus()
        {
            // Fill values if we have the needed parts
            if (pll.Free_Run_Enable)
            {
                SetStatus("Free Run Mode");
            }
            else
            {
                // A row needs at least one assigned input and one assigned output; otherwise
                // control reaches the "LFC is Not Configured" status.
                if (pll.Assigned_Inputs.Any())
                {
                    if (pll.Assigned_Outputs.Any())
                    {
                        var plan = pll.Design.Plan;
                        // A missing plan or a plan with an error leaves the value texts empty, but
                        // the controls stay enabled.
                        bool valid = plan != null && !plan.Has_Error;

                        // Delay texts also need the delay enabled and a computed untrimmed value
                        // that is not NaN.
                        bool valid_delay = pll.IO_Delay_Enable && !double.IsNaN(pll.IO_Delay_Untrimmed) && valid;

                        // Plan arrays are indexed by the PLL's Index.
                        FpfdText.Text = valid ? plan.Fpfd[pll.Index].ToFreqString() : "";
                        FdcoText.Text = valid ? plan.Fdco[pll.Index].ToFreqString() : "";

                        IODelayText.Text = valid_delay ? EngineeringFormat.GetEnggMagHzStringInSerial(pll.IO_Delay_Untrimmed,1) + " ps" : "";
                        IODelayRangeText.Text = valid_delay ? EngineeringFormat.GetEnggMagHzStringInSerial(pll.IO_Delay_Range.Min,1) + " ps to " + EngineeringFormat.GetEnggMagHzStringInSerial(pll.IO_Delay_Range.Max,1) + " ps" : "";
                        EnableDisableItems(true);

                        // Overrides the enabling just done so the spinner is active only while the
                        // delay is enabled.
                        IODelaySpin.IsEnabled = pll.IO_Delay_Enable;
                        if (pll.IO_Delay_Enable)
                        {
                            IODelaySpin.Minimum = pll.IO_Delay_Range.Min;
                            IODelaySpin.Maximum = pll.IO_Delay_Range.Max;
                        }
                        else
                        {
                            // A disabled delay collapses the spinner range to 0..0.
                            IODelaySpin.Minimum = IODelaySpin.Maximum = 0;
                        }
                        // Returning here skips the not-configured fallback below.
                        return;
                    }
                }
                SetStatus("LFC is Not Configured");
            }
        }

        private void EnableDisableItems(bool enable)
        {
            IODelayEnableCheck.IsEnabled = IODelaySpin.IsEnabled = enable;
        }

        private void SetStatus(string message)
        {
            // The message goes into the Fpfd text, the other texts are cleared, and both controls
            // are disabled with a 0..0 spinner range.
            EnableDisableItems(false);
            FpfdText.Text = message;
            FdcoText.Text = IODelayText.Text = IODelayRangeText.Text = "";
            IODelaySpin.Minimum = IODelaySpin.Maximum = 0;
        }
    }
}
