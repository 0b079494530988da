/*
 * Wizard page where the user picks a device revision and configuration. Unlike the other pages,
 * its event handlers are attached and detached through LoadTBDialog and UnloadTBDialog, which are
 * passed to UIUtils.Run_Load_Unload, and not in Show or Leaving_Page. Show clears the header,
 * disables Previous, fills the revision control and sets Next. Changes to the design's revision or
 * config re-check Next, and the TimingAPI WZ event refills the control.
 */
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.CBPro;
using Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls;
using Com.ValmeRix.Timing.Device.WPF.CBPro;
using Com.ValmeRix.Timing.WPF.Wizard;
using System;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Com.ValmeRix.Timing.Misc.UnitConversion;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.PageControls
{
    public partial class RevisionPageControl : WizardPageBaseControl
    {
        public RevisionPageControl()
        {
            InitializeComponent();

            this.Size_Mode_Width = WizardPageSizeMode.SizeToContents;
            this.Size_Mode_Height = WizardPageSizeMode.SizeToContents;

            // Ties handler setup and removal to the two methods below, so their subscriptions
            // follow this call and not page navigation.
            UIUtils.Run_Load_Unload(this, LoadTBDialog, UnloadTBDialog);
        }

        public override void Show(WizardShowPageMode mode)
        {
            base.Show(mode);

            this.Wizard.Set_Header(string.Empty);
            // Previous is disabled on every Show, not only the first one.
            this.Wizard[WizardButtonID.Previous] = WizardButtonState.Disabled;

            this.ConfigRevsCtl.Fill_Meta(Design);
            Update_Buttons();
        }

        void Design_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Only these two design properties affect Can_Go_Next, so other design changes are
            // ignored.
            if (e.PropertyName == SingleDeviceDesign.Device_Revision_Key || e.PropertyName == SingleDeviceDesign.Config_Key)
            {
                Update_Buttons();
            }
        }

        void TimingAPI_LockedFeatureEnableChanged(object sender, TimingAPI.VBL e)
        {
            // Refills the control from the design and leaves the Next state as it is.
            this.ConfigRevsCtl.Fill_Meta(Design);
        }

        void Update_Buttons()
        {
            this.Wizard.Set_Button_Enable(WizardButtonID.Next, Can_Go_Next());
        }

        /// <summary>
        /// Worked cases: no revision gives false; revision set with FW null gives true; revision
        /// set with FW present but Firmware_Release null gives false; revision and release both set
        /// gives true.
        /// </summary>
        bool Can_Go_Next()
        {
            /// If the User did not select a revision, then disable NEXT
            if (!Design.Device_Revision.HasValue) return false;

            /// If the User did not select a config, then disable NEXT
            if (Design.Config.FW != null)
            {
                if (Design.Config.FW.Firmware_Release == null) return false;
            }

            return true;
        }

        private void LoadTBDialog()
        {
            TimingAPI.WZ += new EventHandler<TimingAPI.VBL>(TimingAPI_LockedFeatureEnableChanged);
            Design.PropertyChanged += new PropertyChangedEventHandler(Design_PropertyChanged);
        }

        private void UnloadTBDialog()
        {
            // A new delegate for the same method and target is equal to the one added, so this
            // removes the handler attached in LoadTBDialog.
            TimingAPI.WZ -= new EventHandler<TimingAPI.VBL>(TimingAPI_LockedFeatureEnableChanged);
            Design.PropertyChanged -= new PropertyChangedEventHandler(Design_PropertyChanged);
        }
    }
}
