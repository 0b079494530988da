/*
 * Shows identification data for a bound device. Refresh reads three DUT settings as hexadecimal
 * RSEL1 to RSEL3 text, then asks the firmware for part info and version. Each read has its own try
 * block, so a failure is logged and leaves only that label at N/A. The revision rows show only
 * when an API exists and either the Engineering locked feature is enabled or the board is an EVB.
 * This is rechecked on Bind, after each Refresh and when locked features change.
 */
using Com.ValmeRix.Timing.Device.Common1.API;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;
using LockedFeature = Com.ValmeRix.Timing.WPF.TimingAPI.LockedFeature;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Threading.Tasks;
using System.Windows.Controls;
using System;
using Com.ValmeRix.Timing.Device.Si55xx.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.EngGUI.Generic
{
    public partial class Si55xxIdentifierRegistersControl : UserControl, IRefreshableEVBControl
    {
        private Si55xxAPIWrapper m_API;

        public Si55xxIdentifierRegistersControl()
        {
            this.InitializeComponent();

            // Reapplies row visibility whenever a locked feature is enabled or disabled, because
            // the Engineering feature is part of the visibility test.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, t_locked_feature => Set_Revision_Register_Visibilities());
        }

        public Si55xxIdentifierRegistersControl(ICommonEEVBAPI1 api)
            : this()
        {
            Bind(api);
        }

        public void Bind(IDUTEVBDeviceAPI api)
        {
            m_API = new Si55xxAPIWrapper(api);

            Clear_Labels();
            Set_Revision_Register_Visibilities();
        }

        public async Task Refresh(EVBControlRefreshReason reason)
        {
            // Clears first so that any value that cannot be read this time shows N/A rather than
            // an older result.
            Clear_Labels();

            try
            {
                // The three settings share one try block, so a failure stops the remaining
                // settings, which keep N/A. ToString("X") gives uppercase hex with no padding, so
                // a value of 10 shows as 0xA.
                RSEL1.Text = "0x" + m_API.DUT.Read_Setting(Si5500Field.CHIP_REVID).ToString("X");
                RSEL2.Text = "0x" + m_API.DUT.Read_Setting(Si5500Field.IO_MUX_CONFIG).ToString("X");
                RSEL3.Text = "0x" + m_API.DUT.Read_Setting(Si5500Field.PKG_REVID).ToString("X");
            }
            catch (Exception exc)
            {
                Log.Err(exc, "Could not get RSEL1, 2, or RSEL 3 values.");
            }

            // One firmware API instance serves both the part info query and the version query.
            var fw = m_API.FWAPI();

            try
            {
                PART_INFO.Text = fw.GET_PART_INFO().ToMultilineString();
            }
            catch (Exception exc)
            {
                Log.Err(exc, "Could not get PART_INFO.");
            }

            try
            {
                FIRMWARE_VERSION.Text = fw.VERSION().ToMultilineString();
            }
            catch (Exception exc)
            {
                Log.Err(exc, "Could not get VERSION.");
            }

            Set_Revision_Register_Visibilities();
        }

        /// <summary>
        /// Text shown for every value that is not yet read or could not be read.
        /// </summary>
        private static string Null_Label = "N/A";

        public void Clear_Labels()
        {
            RSEL1.Text = Null_Label;
            RSEL2.Text = Null_Label;
            RSEL3.Text = Null_Label;
            PART_INFO.Text = Null_Label;
            FIRMWARE_VERSION.Text = Null_Label;
        }

        private void Set_Revision_Register_Visibilities()
        {
            // Evaluated left to right, so with no API the result is false and Board_Type is never
            // read.
            bool visible = (m_API.API != null) && (TimingAPI.Is_Locked_Feature_Enabled(LockedFeature.Engineering) || (m_API.API.Board_Type == BoardTypeID.EVB));
            // When shown, each of the six rows gets back its height, alternating Auto and star;
            // when hidden, all of them collapse together.
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 0, visible, "Auto");
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 1, visible, "*");
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 2, visible, "Auto");
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 3, visible, "*");
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 4, visible, "Auto");
            UIUtils.Set_Grid_Row_Visibility(Revisions_Grid, 5, visible, "*");
        }
    }
}
