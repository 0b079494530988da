/*
 * Shows the ThetaJA mode of a design's power assumptions as a popup editor's caption, with
 * EstimatedPowerPrefsControl as the popup content. Bind stores the design and listens for its
 * property changes so the caption can be refreshed. The popup control is bound to the design only
 * in BeforePopup, just before it opens, so Bind must run before the first popup.
 */
namespace A
{
    using System;
    using System.Windows;
    using System.ComponentModel;

    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.Misc;

    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.WPF.Messages;
    using System.Windows.Controls;

    internal class EstimatedPowerPrefsPopupEdit : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<EstimatedPowerPrefsControl>
    {
        private Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan Design;

        public EstimatedPowerPrefsPopupEdit()
        {
            // Subscribed in the constructor, so each opening of the popup binds the control to
            // whatever Design is current at that moment.
            this.Manager.BeforePopup += new EventHandler(this.Manager_BeforePopup);
        }

        public void Bind(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan design)
        {
            this.Design = design;
            this.Design.PropertyChanged += new PropertyChangedEventHandler(this.Design_PropertyChanged);
            this.Update_Caption();
        }

        private void Manager_BeforePopup(object sender, System.EventArgs e)
        {
            this.Manager.Control.Bind(this.Design);
        }

        private void Design_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The caption refresh goes through UIUtils.Run_On_UI_Thread_Sync instead of running
            // directly inside the event handler.
            Com.ValmeRix.Timing.WPF.Misc.UIUtils.Run_On_UI_Thread_Sync(this.Design_Changed);
        }

        private void Update_Caption()
        {
            // The caption is the mode's display string, not the numeric ThetaJA value.
            this.Caption = this.Design.Power_Est_Assumptions.ThetaJA_Mode_String;
        }

        private void Design_Changed()
        {
            this.Update_Caption();
        }
    }
}
