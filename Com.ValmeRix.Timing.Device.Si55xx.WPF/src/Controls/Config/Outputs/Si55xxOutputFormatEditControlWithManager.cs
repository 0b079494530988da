/*
 * Popup button for an output format whose caption, enabled state and error flag follow the format,
 * its output and that output's supply group. Bind moves the subscriptions on all three objects to
 * the new format, and any change on them reruns Update_States. The popup's editor is bound to the
 * current format just before the popup opens.
 */
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    class Si55xxOutputFormatEditControlWithManager : PopupEditControlWithManager<Si55xxOutputFormatEditControl>
    {        
        Si55xxOutputFormat format = null;
        internal Si55xxOutputFormatEditControlWithManager()
        {
            // Subscribed once in the constructor; binding the editor on each opening makes it show
            // whichever format is bound at that moment.
            Manager.BeforePopup += Manager_BeforePopup;
        }        
        public void Bind(Si55xxOutputFormat format)
        {
            // Unhook the format, its output and its supply group from the old format, matching the
            // subscriptions made below.
            if (this.format != null)
            {
                this.format.PropertyChanged -= Format_PropertyChanged;
                this.format.Output.PropertyChanged -= Output_PropertyChanged;
                this.format.Output.Supply_Group.PropertyChanged -= Group_PropertyChanged;
            }
            this.format = format;
            this.format.PropertyChanged += Format_PropertyChanged;
            this.format.Output.PropertyChanged += Output_PropertyChanged;
            this.format.Output.Supply_Group.PropertyChanged += Group_PropertyChanged;
            Update_States();
        }
        private void Manager_BeforePopup(object sender, EventArgs e)
        {
            Manager.Control.Bind(format);
        }
        private void Format_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_States();
        }
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_States();
        }
        private void Group_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_States();
        }
        void Update_States()
        {
            Caption = format.Label_Short;
            // Outputs left out of the frequency plan disable the button.
            IsEnabled = format.Output.Include_In_Freq_Plan;
            // Check(false) validates the format, and any error marks the button as needing input.
            Input_Needed = format.Check(false).Has_Error;
        }
    }
}
