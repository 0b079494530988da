/*
 * Shows one check box per clock output for turning spread spectrum on, each bound to that output's
 * SS_NVM_Enabled flag and labelled with its user name. Outputs are matched by driver index to four
 * fixed check boxes. A box stays enabled only while its output's mode is something other than
 * Unused, and this is checked again whenever the output's mode property changes.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    internal partial class SpreadSpectrumOutputsControl : UserControl
    {
        private Si533xDesign Design;
        private Si533xProfile Profile;

        public SpreadSpectrumOutputsControl()
        {
            InitializeComponent();
        }

        public void Bind(Si533xDesign design, int profile_index)
        {
            Design = design;
            Profile = Design.Config.Misc.Profiles[profile_index];
            foreach (var output in Design.Config.Outputs)
            {
                var cb = Get(output.Driver_Index);
                cb.Content = output.User_Name;
                cb.Bind(output, "SS_NVM_Enabled");
                output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
                Output_Enable_Updated(output);
            }
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == ClockConfig.Mode_Key)
                Output_Enable_Updated((Si533xClockOutputConfig)sender);
        }

        /// <summary>
        /// Driver indices 0 to 3 map to the four check boxes. Any other index throws
        /// InvalidOperationException, so Bind fails on a design that holds an output with a higher
        /// index.
        /// </summary>
        private SiCheckEdit Get(int driver_index)
        {
            switch (driver_index)
            {
                case 0: return CkA01;
                case 1: return CkA23;
                case 2: return CkB01;
                case 3: return CkB23;
                default: throw new InvalidOperationException();
            }
        }

        /// <summary>
        /// Only the Unused mode disables the box; its checked value is left as it is.
        /// </summary>
        private void Output_Enable_Updated(Si533xClockOutputConfig output)
        {
            Get(output.Driver_Index).IsEnabled = output.Output_Mode != Si533xClockOutputEnabledMode.Unused;
        }
    }
}
