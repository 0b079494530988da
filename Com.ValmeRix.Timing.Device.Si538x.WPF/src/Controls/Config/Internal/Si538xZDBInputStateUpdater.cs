/*
 * Keeps a clock input's state editor and optional gapped-clock editor in step with whether that
 * input is assigned to ZDB. The constructor applies the state once; Attach subscribes to
 * PropertyChanged on the design's ZDB config so each change there reruns Update_State, and Detach
 * removes that handler. Attach and Detach should be paired, since an attached handler keeps this
 * updater referenced by the ZDB object.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    using A;
    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Interface;
    using Com.ValmeRix.Timing.Device.Si538x.IO;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.WPF.Misc;
    using System.ComponentModel;
    using System.Windows;
    using System.Windows.Controls;

    internal class Si538xZDBInputStateUpdater
    {
        #region - Initialization -

        private readonly Si538xClockInputConfig clock;
        private readonly Si538xInputClockConfigStatePopupEdit state_Edit;
        private readonly Si538xGappedClockCheckEdit gapped_Edit;

        internal Si538xZDBInputStateUpdater(Si538xClockInputConfig clock, Si538xInputClockConfigStatePopupEdit state_Edit, Si538xGappedClockCheckEdit gapped_Edit)
        {
            this.clock = clock; this.state_Edit = state_Edit; this.gapped_Edit = gapped_Edit;
            Update_State();
        }

        private Si538xDesign Design => clock.Design;

        /// <summary>
        /// Does nothing when the design has no ZDB config, so the state then stays as the
        /// constructor set it.
        /// </summary>
        public void Attach()
        {if (this.Design.Config.ZDB != null) this.Design.Config.ZDB.PropertyChanged += this.ZDB_PropertyChanged;}
        public void Detach()
        {if (this.Design.Config.ZDB != null) this.Design.Config.ZDB.PropertyChanged -= this.ZDB_PropertyChanged;}

        private void ZDB_PropertyChanged(object sender, PropertyChangedEventArgs e) {this.Update_State();}
        private void Update_State()
        {
            // Assigned inputs get a fixed caption instead of a binding and both editors are
            // locked; gapped_Edit may be null, hence the checks.
            if (this.clock.Is_Assigned_To_ZDB)
            {
                state_Edit.Caption = YUF.ZZ(27179);
                this.state_Edit.IsEnabled = false;
                if (this.gapped_Edit != null) {this.gapped_Edit.IsEnabled = false;}
            }
            else
            {
                // Unassigned inputs rebind the editor to the clock on every update and re-enable
                // both editors.
                this.state_Edit.Bind(this.clock, YUF.ZZ(24263));
                this.state_Edit.IsEnabled = true;
                if (this.gapped_Edit != null) {this.gapped_Edit.IsEnabled = true;}
            }
        }
        #endregion
    }
}
