/*
 * Base for helpers that link a DUT EVB device API to the engineering GUI's panels, window and
 * front-panel control. Subclasses must build the main panels, and the panel properties are
 * assigned from outside through their public setters. Refresh, design-written and DUT
 * identification events are passed on to each panel control that implements the matching
 * interface. DUT identification state starts as Unverified for OTP sample boards and Scan_Needed
 * otherwise. Each state change clears the stored DUT ID where needed, runs a subclass hook, then
 * notifies panels and the window in turn, logging any setter's exception so the others still run.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Data.DUT;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc
{
    public abstract class EVBGUIHelper<TDeviceAPI> : IEVBGUIHelper where TDeviceAPI : IDUTEVBDeviceAPI
    {
        public TDeviceAPI API { get; private set; }
        IDUTEVBDeviceAPI IEVBGUIHelper.API => API;
        public Window Window { get; set; }
        public IEnumerable<EVBGUIPanel> Main_Panels { get; set; }
        public EVBGUIPanel Control_Panel { get; set; }
        public IRefreshableEVBControl FP_Control { get; set; }
        /// <summary>
        /// A lazy iterator, so each enumeration reflects the current Main_Panels and Control_Panel;
        /// main panels come first, null entries are skipped.
        /// </summary>
        public IEnumerable<EVBGUIPanel> All_Panels
        {
            get
            {
                if (Main_Panels != null)
                    foreach (var panel in Main_Panels)
                        yield return panel;

                if (Control_Panel != null)
                    yield return Control_Panel;
            }
        }

        public DUTIdentificationState DUT_Identification_State { get; private set; }

        public EVBGUIHelper(TDeviceAPI api)
        {
            API = api;
            // An OTP sample board starts Unverified; any other board starts needing a scan.
            DUT_Identification_State = api.Board_Type == BoardTypeID.OTPSAMPLE ? DUTIdentificationState.Unverified : DUTIdentificationState.Scan_Needed;
        }

        public abstract IEnumerable<EVBGUIPanel> Create_Main_Panels();

        public virtual int Num_Register_Address_Bytes_Normal => API.Part_Family.Num_Address_Bytes;
        public virtual int Num_Register_Address_Bytes_Factory => API.Part_Family.Num_Address_Bytes;

        public virtual EVBGUIPanel Create_Control_Panel()
        {
            return null;
        }

        public virtual void Refresh_Panels(EVBControlRefreshReason reason)
        {
            foreach (var panel in All_Panels)
                if (panel.Control is IRefreshableEVBControl refresher)
                    refresher.Refresh(reason);

            // FP_Control is not among All_Panels, so it is refreshed separately, after the panels.
            FP_Control?.Refresh(reason);
        }

        public virtual void Design_Written(ISingleDeviceDesignWithPlan design)
        {
            foreach (var panel in All_Panels)
                (panel.Control as IDesignWritten)?.Design_Written(design);
        }

        public virtual void GUI_Shown()
        {

            // Warns only when the part ID is unknown and the board is not an OTP sample board.
            if (API.Part_ID_Or_Fallback == Com.ValmeRix.Timing.Device.Misc.PartID.None && API.Board_Type != BoardTypeID.OTPSAMPLE)
            {
                var message = EngLang.DUT_DONT_KNOW_ID;
                var dialog_result = MessageWindow.Do_Show_Html_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Warning, message, EngLang.HEADING_DUT_DONT_KNOW_ID, "");
            }
        }

        public virtual bool Show_Status_Bar_Panel(StatusBarPanelID panel_id)
        {
            return false;
        }

        public virtual object Status_Bar_Panel_Content(StatusBarPanelID panel_id)
        {
            // The base version throws, so a subclass that returns true from Show_Status_Bar_Panel
            // must also override this to supply content.
            throw new NotImplementedException();
        }

        public virtual StatusSnapshotControl.GlobalOptions Create_Status_Snapshot_Control_Options()
        {
            return new StatusSnapshotControl.GlobalOptions();
        }

        #region DUT Identification

        /// <summary>
        /// Unverified moves to Scan_Needed; Verified, Scan_Needed and Rescan_Needed all move to
        /// Rescan_Needed, so a second request after Scan_Needed yields Rescan_Needed. Any other
        /// state throws.
        /// </summary>
        public async Task Set_DUT_Scan_Needed()
        {
            switch (DUT_Identification_State)
            {
                case DUTIdentificationState.Unverified:
                    await Set_DUT_Identification_State(DUTIdentificationState.Scan_Needed);
                    break;

                case DUTIdentificationState.Verified:
                case DUTIdentificationState.Scan_Needed:
                case DUTIdentificationState.Rescan_Needed:
                    await Set_DUT_Identification_State(DUTIdentificationState.Rescan_Needed);
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        public async Task Set_DUT_Identification_State(DUTIdentificationState state)
        {

            // For Unverified and Rescan_Needed the DUT's stored ID is cleared, and this is skipped
            // when there is no DUT.
            if (state == DUTIdentificationState.Unverified || state == DUTIdentificationState.Rescan_Needed)
                API.DUT?.Clear_ID();

            DUT_Identification_State = state;

            // The subclass hook sees the new state before any panel or the window is notified.
            DUT_Identification_State_Changed(state);

            // The panel setters are collected into a list first, so the window can be added after
            // them and is always notified last.
            var setters = All_Panels.Select(p => p.Control as ISetDUTIdentificationState)
                .Where(c => c != null).ToList();

            if (Window is ISetDUTIdentificationState window_setter)
                setters.Add(window_setter);

            foreach (var setter in setters)
            {
                // Each setter is awaited one at a time, and a failure is logged with the setter's
                // type without stopping the rest.
                try
                {
                    await setter.Set_DUT_Identification_State(state);
                }
                catch (Exception e)
                {
                    Log.ERR(e, EngLang.ERR_IN_SET_DUT_ID_STATE, setter.GetType());
                }
            }
        }

        protected virtual void DUT_Identification_State_Changed(DUTIdentificationState state)
        {
        }

        #endregion

    }
}
