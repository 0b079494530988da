/*
 * Shows the device's identifier registers and firmware-release fields. While loaded, the control
 * listens for protected-feature changes and NVM reloads, and it removes both handlers on unload.
 * Bind wraps the API, blanks every field and sets section visibility. Refresh reads the identifier
 * settings on a worker task, then fills the text boxes after the await; any exception blanks all
 * fields instead. Update_UI shows the identifier group only when the protected feature is enabled
 * or the board is Device_On_Target_Board, and shows the firmware group only when the register map
 * has the VCO setting.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using TimingAPI = Com.ValmeRix.Timing.WPF.TimingAPI;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.Generic
{
    /////// Interaction logic for Si538xIdentifierRegistersControl.xaml
    public partial class Si538xIdentifierRegistersControl : UserControl, IRefreshableEVBControl
    {
        private Si538xAPIWrapper Wrapper;

        /// <summary>
        /// One placeholder serves both for null property values and for clearing the fields.
        /// </summary>
        private static string Null_Label = "";

        public Si538xIdentifierRegistersControl()
        {
            InitializeComponent();

            // The first action adds and the second removes the same two handlers on static events,
            // so an unloaded control does not keep receiving updates.
            this.Run_Load_Unload(() =>
            {
                TimingAPI.ProtectedFeatureEnableChanged += TimingAPI_ProtectedFeatureEnableChanged;
                CommonDeviceAPI1.DeviceNVMReload += Si538xAPI_DeviceNVMReload;
            },
            () =>
            {
                TimingAPI.ProtectedFeatureEnableChanged -= TimingAPI_ProtectedFeatureEnableChanged;
                CommonDeviceAPI1.DeviceNVMReload -= Si538xAPI_DeviceNVMReload;
            });
        }

        public Si538xIdentifierRegistersControl(ICommonEEVBAPI1 api) : this()
        {
            Bind(api);
        }

        public void Bind(IDUTEVBDeviceAPI api)
        {
            // Refresh and Update_UI both dereference Wrapper, so Bind must run before either is
            // called.
            Wrapper = new Si538xAPIWrapper(api);
            // Removes values left over from a previously bound device before any new read.
            Clear_Labels();
            Update_UI();
        }

        public async Task Refresh(EVBControlRefreshReason reason)
        {
            // The catch covers both a failed hardware read and any failure while filling the
            // fields.
            try     // Handle no device attached
            {
                Si538xIdentifierSettings id = null;
                // The hardware read runs off the calling thread. After the await, the assignments
                // continue on the captured context, so they land on the UI thread when Refresh is
                // started there.
                await Task.Run(() =>
                {
                    id = new Si538xIdentifierSettings(Wrapper.DUT);      // Read state from the hardware
                });

                DEVICE_PN_BASE.Text = Object_To_String(id.DEVICE_PN_BASE);
                BASELINE_ID.Text = Object_To_String(id.BASELINE_ID);
                DEVICE_GRADE.Text = Object_To_String(id.DEVICE_GRADE);
                DEVICE_REV.Text = Object_To_String(id.DEVICE_REV);
                DIE_REV.Text = Object_To_String(id.DIE_REV);
                OPN_ID.Text = Object_To_String(id.OPN_ID);
                OPN_REVISION.Text = Object_To_String(id.OPN_REVISION);
                PKG_ID.Text = Object_To_String(id.PKG_ID);
                TEMP_GRADE.Text = Object_To_String(id.TEMP_GRADE);
                TOOL_VERSION.Text = Object_To_String(id.TOOL_VERSION);
                DESIGN_ID.Text = Object_To_String(id.DESIGN_ID);

                VCO_VARIANT.Text = Object_To_String(id.VCO_VARIANT);

                // When no firmware release is reported, the four firmware boxes keep whatever they
                // showed before.
                if (id.Firmware_Release != null)
                {
                    FIRMWARE_TYPE.Text = Object_To_String(id.Firmware_Release.Type);
                    FIRMWARE_MAJOR.Text = Object_To_String(id.Firmware_Release.Major_Version);
                    FIRMWARE_MINOR.Text = Object_To_String(id.Firmware_Release.Minor_Version);
                    FIRMWARE_BUILD.Text = Object_To_String(id.Firmware_Release.Build);
                }

                // Visibility is recomputed after each successful read.
                Update_UI();
            }
            catch
            {
                // Only the text is blanked here; group visibility stays as it was.
                Clear_Labels();
            }
        }

        #region HELPER FUNCTIONS (PRIVATE)

        private string Object_To_String(object o)
        {
            // For example, null gives the empty placeholder and 5 gives "5".
            return o?.ToString() ?? Null_Label;
        }

        public void Clear_Labels()
        {
            DEVICE_PN_BASE.Text = Null_Label;
            BASELINE_ID.Text = Null_Label;
            DEVICE_GRADE.Text = Null_Label;
            DEVICE_REV.Text = Null_Label;
            DIE_REV.Text = Null_Label;
            OPN_ID.Text = Null_Label;
            OPN_REVISION.Text = Null_Label;
            PKG_ID.Text = Null_Label;
            TEMP_GRADE.Text = Null_Label;
            TOOL_VERSION.Text = Null_Label;
            DESIGN_ID.Text = Null_Label;

            VCO_VARIANT.Text = Null_Label;
            FIRMWARE_TYPE.Text = Null_Label;
            FIRMWARE_MAJOR.Text = Null_Label;
            FIRMWARE_MINOR.Text = Null_Label;
            FIRMWARE_BUILD.Text = Null_Label;
        }

        private void TimingAPI_ProtectedFeatureEnableChanged(object sender, TimingAPI.ProtectedFeatureEnableEventArgs e)
        {
            Update_UI();
        }

        private void Si538xAPI_DeviceNVMReload(object sender, DeviceNVMReloadEventArgs e)
        {
            // Any NVM reload starts a refresh through the UI-thread helper, so the read and the
            // text updates follow the same path as any other refresh.
            UIUtils.Run_On_UI_Thread_Async(async () => await Refresh(EVBControlRefreshReason.NVMReload));
        }

        private void Update_UI()
        {
            // Short-circuiting means a null API hides the group without reading the feature flag
            // or the board type. With the feature disabled, a Device_On_Target_Board board still
            // shows the group, and any other board hides it.
            IO_IDENTIFIER_REGS.SetVisible((Wrapper.API != null) && (TimingAPI.Is_Protected_Feature_Enabled(ProtectedFeature.Identifier_Registers) || Wrapper.API.Board_Type == BoardTypeID.Device_On_Target_Board));
            // A null API or register map makes the chain null, which is not true, so the firmware
            // group is hidden.
            Firmware_Identification_INFORMATION.SetVisible(Wrapper.API?.DUT.Reg_Map?.Has_Setting(Si5380Field.VCO.ToString()) == true);
        }


        #endregion
    }
}
