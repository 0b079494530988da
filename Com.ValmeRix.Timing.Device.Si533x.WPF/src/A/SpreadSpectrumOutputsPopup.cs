/*
 * Shows a one-line summary of which outputs have spread spectrum enabled, and opens the check-box
 * control for editing them. The summary is rebuilt whenever any output's SS_NVM_Enabled changes.
 * The inner control is bound to the stored design and profile each time, just before the popup
 * opens.
 */
using System.ComponentModel;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.WPF.Controls;

namespace A
{
    internal class SpreadSpectrumOutputsPopup : PopupEditControlWithManager<SpreadSpectrumOutputsControl>
    {
        private Si533xDesign Design;
        private int Profile_Index;

        public SpreadSpectrumOutputsPopup()
        {
            Manager.BeforePopup += Manager_BeforePopup;
        }

        public void Bind(Si533xDesign design, int profile_index)
        {
            Design = design;
            Profile_Index = profile_index;
            foreach (var output in Design.Config.Outputs)
                output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
            Update_Caption();
        }

        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == "SS_NVM_Enabled")
                Update_Caption();
        }

        private void Manager_BeforePopup(object sender, System.EventArgs e)
        {
            Manager.Control.Bind(Design, Profile_Index);
        }

        /// <summary>
        /// Lists the driver indices of enabled outputs in collection order; with outputs 0 and 2
        /// enabled, the caption reads SS Enabled at CKA/CKB 0,2.
        /// </summary>
        private void Update_Caption()
        {
            var enabled_outputs = Design.Config.Outputs.Items.Where(x => x.SS_NVM_Enabled).ToArray();
            if (!enabled_outputs.Any())
                Caption = "(All SS Disabled)";
            else
            {
                var numbers = enabled_outputs.Select(o => o.Driver_Index);
                Caption = "SS Enabled at CKA/CKB " + string.Join(",", numbers);
            }
        }
    }
}
