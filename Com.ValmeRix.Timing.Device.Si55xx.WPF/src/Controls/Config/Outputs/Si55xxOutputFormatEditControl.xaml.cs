/*
 * Popup body that edits one output format. Bind moves the change subscription to the new format,
 * sets the header texts from the output's name, binds the frequency format and the four LVCMOS
 * check boxes, and then refreshes state. Every later property change on the format refreshes state
 * again.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    partial class Si55xxOutputFormatEditControl : System.Windows.Controls.UserControl
    {
        Si55xxOutputFormat signal_format = null;
        public Si55xxOutputFormatEditControl()
        {
            InitializeComponent();
        }
        internal void Bind(Si55xxOutputFormat signal_format)
        {
            if (this.signal_format != null)
                this.signal_format.PropertyChanged -= Format_PropertyChanged;

            this.signal_format = signal_format;
            // The argument is dereferenced here, so binding a null format throws.
            this.signal_format.PropertyChanged += Format_PropertyChanged;
            taTop.Text = signal_format.Output.Name;
            taBottom.Text = signal_format.Output.Name + " Output Format";
            freqOutputFormat.Bind(signal_format);
            chkCMOSEnableA.Bind(signal_format, nameof(Si55xxOutputFormat.CMOS_Enable_A));
            chkCMOSSwapDrive.Bind(signal_format, nameof(Si55xxOutputFormat.CMOS_Swap_Drive));
            chkCMOSEnableB.Bind(signal_format, nameof(Si55xxOutputFormat.CMOS_Enable_B));
            chkCMOSSwapSlew.Bind(signal_format, nameof(Si55xxOutputFormat.CMOS_Swap_Slew));
            UpdateState();
        }
        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            UpdateState();
        }
        void UpdateState()
        {
            grpLvCmosConfig.SetVisible(signal_format.Is_LVCMOS);
            // Input is flagged as needed only for LVCMOS formats with neither enable set; for
            // example, an LVCMOS format with Enable A set clears both flags, and a non-LVCMOS
            // format also clears them while its group is hidden.
            bool both_available = signal_format.Is_LVCMOS && !signal_format.CMOS_Enable_A && !signal_format.CMOS_Enable_B;
            chkCMOSEnableA.Set_Input_Needed(both_available);
            chkCMOSSwapDrive.Set_Input_Needed(both_available);
        }
    }
}
