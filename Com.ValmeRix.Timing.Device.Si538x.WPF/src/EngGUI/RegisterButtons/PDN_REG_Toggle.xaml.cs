/*
 * Shows the PDN_REG setting as a check box. Checking or unchecking it writes 1 or 0 to the device.
 * The box is reread from the device on Bind, after a failed write and whenever an NVM reload event
 * arrives. The reload event is static; the control subscribes while loaded, and the handler moves
 * the reread onto the UI thread. Update_Count marks updates made by the code so the change handler
 * does not write the value it just read back to the device.
 */
using System;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.IO;

using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;


namespace Com.ValmeRix.Timing.Device.Si538x.WPF.EngGUI.RegisterButtons
{
    /// <summary>
    /// Interaction logic for PDN_REG_Toggle.xaml
    /// </summary>
    public partial class PDN_REG_Toggle : UserControl
        , IDUTDeviceAPIControl
    {

        private IDUTEVBDeviceAPI API;
        /// <summary>
        /// This stays above zero only while UpdateSetting is setting the check box.
        /// Check_PDN_CheckChanged ignores changes during that window.
        /// </summary>
        private int Update_Count;
        private string Setting_Name;


        public PDN_REG_Toggle()
        {
            InitializeComponent();

            UIUtils.Run_Load_Unload(
                this,
                Load,
                Unload
                );

            Setting_Name = Si5380Field.PDN_REG.ToString();
        }


        /// <summary>
        /// Gives the readable name of the setting for the current part. It is used only in the
        /// title of the write-error dialog.
        /// </summary>
        private string Setting_Display_Name
        {
            get
            {
                return API.Reg_Map.Display_Name(API.Part_ID, Setting_Name);
            }
        }


        public void Bind(IDUTEVBDeviceAPI api)
        {
            API = api;

            UpdateSetting();

            ToolTip =
                "Power down"
                + Environment.NewLine
                + "(Updated whenever NVM is reloaded, which includes software reset.)"
                ;
        }



        private void Si538xAPI_DeviceNVMReload(
            object sender,
            DeviceNVMReloadEventArgs e
            )
        {
            UIUtils.Run_On_UI_Thread_Async(
                UI_NVM_Reloaded
                );
        }

        private void Check_PDN_CheckChanged(
            object sender,
            EventArgs e
            )
        {
            // Skips changes caused by UpdateSetting itself, and any change made before Bind has
            // supplied an API.
            if (Update_Count > 0)
            {
                return;
            }

            if (API == null)
            {
                return;
            }

            try
            {
                byte new_val =
                    Check_PDN.IsChecked
                    ? (byte)1
                    : (byte)0
                    ;

                API.DUT.Write_Setting(Setting_Name, new_val);
            }
            catch (Exception ex)
            {
                MessageWindow.Do_Show_Ex_Messages_Dialog(
                    "Write " + Setting_Display_Name + " error",
                    ex
                    );

                // Rereads the device so the check box goes back to the value the device actually
                // holds after the failed write.
                UpdateSetting();
            }
        }

        private void UpdateSetting()
        {
            ++Update_Count;


            try
            {
                // Only a value of exactly 1 counts as checked; 0 or any other value clears the
                // box. A failed read is logged and leaves the box as it was. The counter is still
                // decremented because the exception is caught here.
                Check_PDN.IsChecked = API.DUT.Read_Setting(Setting_Name) == 1;
            }
            catch (Exception ex)
            {
                TimingLogger.OnException("NA", ex);
            }

            --Update_Count;

        }


        private void Load()
        {
            // Subscribing in Load and removing in Unload stops the static event from holding on to
            // this control after it is unloaded.
            Common1.API.CommonDeviceAPI1.DeviceNVMReload += Si538xAPI_DeviceNVMReload;
        }

        private void Unload()
        {
            Common1.API.CommonDeviceAPI1.DeviceNVMReload -= Si538xAPI_DeviceNVMReload;
        }

        private void UI_NVM_Reloaded()
        {
            UpdateSetting();
        }
    }
}
