/*
 * Adapts a bound StatusSnapshotControl to the StatusControlHelper base by forwarding clearing,
 * reading and polling to that control. It also builds a clipboard report from the control's most
 * recent snapshot. Bind must be called before Clear_Flags, Read, Copy_To_Clipboard or Do_Poll,
 * because each of them dereferences the bound control without a null check.
 */
namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    #region Using Directives

    using System;
    using System.Linq;
    using System.Threading.Tasks;

    using Com.ValmeRix.Timing.Device.IO;
    using Com.ValmeRix.Timing.Device.WPF.Misc;

    using Free.Misc;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.WPF.Misc;

    using StatusType = Com.ValmeRix.Timing.Device.IO.StatusSnapshot.StatusType;

    #endregion Using Directives

    public class StatusSnapshotEVBControlHelper : StatusControlHelper
    {
        private readonly IDUT Device;
        private StatusSnapshotControl EVB_Control;



        // It loads settings from a pre-existing UserPrefs.
        //
        public StatusSnapshotEVBControlHelper(IDUT dut, StatusRegisterFieldControlHelperUserPrefs prefs = null)
            : base(dut.USB, prefs)
        {
            Device = dut;
        }



        /// <summary>
        /// Read from the device on every access rather than cached here, so the interval always
        /// matches the device's current setting.
        /// </summary>
        protected override int Polling_Interval
        {
            get
            {
                return Device.Status_Register_Polling_Interval;
            }
        }



        /// <summary>
        /// Stores the control that every later call forwards to; a second call replaces it.
        /// </summary>
        public void Bind(StatusSnapshotControl status_control)
        {
            EVB_Control = status_control;
        }



        /// <summary>
        /// Function Clear_Flags clears the status.
        /// </summary>
        ///
        public async override Task Clear_Flags(bool show_exceptions_to_user)
        {
            await EVB_Control.Clear_Flags(show_exceptions_to_user);
        }



        /// <summary>
        /// Reads through the control's UI-side update path, passing the flag so the control decides
        /// whether failures reach the user.
        /// </summary>
        public async override Task Read(bool show_exceptions_to_user)
        {
            await EVB_Control.Update_From_UI(show_exceptions_to_user);
        }



        public override void Copy_To_Clipboard()
        {
            // Engineering privilege turns on the enable logic, the enable state and pattern
            // prefixes, and the prefix also needs the control's user preference. A
            // customer-privilege report therefore carries headers only, wrapped at 78 characters.
            var rep_opts = new StatusSnapshot.ReportOptions()
            {
                Include_Section_Headers = true,

                Include_Enable_Logic_In_Description = TimingAPI.Has_Privilege(Privilege.Engineering),

                Include_Enable_State = TimingAPI.Has_Privilege(Privilege.Engineering),

                Include_Pattern_For_Multi_Bits_Settings = TimingAPI.Has_Privilege(Privilege.Engineering) && EVB_Control.Prefs.Show_Pattern_Prefix,

                Line_Length = 78,

                Include_Group_Test = Included,
            };

            // With no snapshot yet, the error text is copied instead, so the clipboard still
            // receives something.
            if (EVB_Control.Last_Snapshot == null)
            {
                UIUtils.Copy_Text_To_Clipboard(Kr.Default.Error_creating_register_snapshot);
            }
            else
            {
                var str = EVB_Control.Last_Snapshot.Gen_Report(rep_opts);
                UIUtils.Copy_Text_To_Clipboard(str);
            }
        }



        /// <summary>
        /// Polling uses the control's thread-side update, unlike Read, which goes through
        /// Update_From_UI.
        /// </summary>
        protected override void Do_Poll()
        {
            EVB_Control.Update_From_Thread();
        }



        /// <summary>
        /// Passed as the report's group filter, so the copied text lists only the groups the
        /// control currently shows as rows.
        /// </summary>
        private bool Included(IStatusGroupSnapshot status)
        {
            return (EVB_Control.Show_Row(status.Group_Info));
        }
    }
}
