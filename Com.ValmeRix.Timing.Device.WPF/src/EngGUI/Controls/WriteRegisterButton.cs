using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Structures;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using DevExpress.Xpf.Core;
using System;
using System.Linq;
using System.Windows;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
    /// <summary>
    /// This button will write to settings on DUT.
    /// </summary>
    public class WriteRegisterButton : System.Windows.Controls.Button, Com.ValmeRix.Timing.Device.WPF.Misc.IDUTDeviceAPIControl
    {
        /// <summary>
        /// Chooses how Do_Setting_Write reaches the device; the default set in the constructor is
        /// ReadModifyWrite.
        /// </summary>
        public enum WriteMode
        {
            /// <summary>
            /// Full byte register will be written
            /// </summary>
            WriteFullByte,
            /// <summary>
            /// Byte at address will be read, and the relevant bits for the setting 
            /// will be overwritten
            /// </summary>
            ReadModifyWrite
        }

        public WriteRegisterButton()
        {
            UIUtils.Copy_Style(this, typeof(System.Windows.Controls.Button));
            Content = "Write";
            Write_Mode = WriteMode.ReadModifyWrite;

            // Text is rebuilt whenever the engineering-name option changes, because
            // Setting_Display_Name depends on it.
            UIUtils.Run_On_TimingAPI_EngineeringSettingNamesEnableChanged(this, On_TimingAPI_EngineeringSettingNamesEnableChanged);
        }

        #region Virtual members

        /// <summary>
        /// Value that will be written to the setting.
        /// </summary>
        public virtual byte Value { get { return 1; } }

        /// <summary>
        /// Whether to include the address and the starting bit in the tooltip.
        /// </summary>
        public virtual bool Include_Address { get { return true; } }

        /// <summary>
        /// A name that will be shown on the button instead of the setting name
        /// </summary>
        public virtual string Custom_Name { get { return string.Empty; } }

        #endregion

        /// <summary>
        /// Setting name in the register map that will be written.  How it is written
        /// depends on <see cref="Write_Mode"/>.
        /// </summary>
        public string Setting_Name
        {
            get { return _Setting_Name; }
            set
            {
                _Setting_Name = value;
                Update_Text();
            }
        }
        private string _Setting_Name;

        /// <summary>
        /// Display name of register setting in register map
        /// </summary>
        public string Setting_Display_Name { get { return API.Reg_Map.Display_Name(API.Part_ID, Setting_Name); } }

        /// <summary>
        /// Returns reference to register setting info in <see cref="API"/>.  
        /// </summary>
        public IRegmapSetting Setting_Info
        {
            get
            {
                // Returns null when no map is present or the name is unknown, and Bind then
                // collapses the button.
                if (API.Reg_Map?.Has_Setting(Setting_Name) != true)
                {
                    return null;
                }

                return API.Reg_Map[Setting_Name];
            }
        }

        /// <summary>
        /// Control setting is written, this determines how. <seealso cref="WriteMode"/>
        /// </summary>
        public WriteMode Write_Mode { get; set; }

        /// <summary>
        /// What will be displayed for control tip
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// API that will be used to handle backend reading and writing
        /// </summary>
        public IDUTEVBDeviceAPI API { get; private set; }

        /// <summary>
        /// Setting_Name must be set before this call; if it does not resolve in the register map,
        /// the button collapses and the tooltip and text are left unset.
        /// </summary>
        public virtual void Bind(IDUTEVBDeviceAPI api)
        {
            API = api;

            #region Bind Tooltip
            if (Setting_Info == null)
            {
                Visibility = System.Windows.Visibility.Collapsed;
                return;
            }

            Message msg = new Message();
            if (Include_Address)
            {
                // The tooltip uses only the first register's start bit, even if the setting spans
                // several registers.
                msg.Add("Register=0x{0}, Start Bit={1}", Setting_Info.Start_Addr, Setting_Info.Registers.First().Start_Bit);
            }
            if (string.IsNullOrEmpty(Description) == false)
            {
                msg.Add(Description);
            }
            // Trimmed so a tooltip without an address does not start or end with blank space.
            ToolTip = msg.ToString().Trim();
            #endregion

            Update_Text();
        }

        #region Events

        protected void On_Setting_Name_Changed(DependencyPropertyChangedEventArgs e)
        {
            Update_Text();
        }

        /// <summary>
        /// The write runs off the UI thread; the button is disabled for the duration so a second
        /// click cannot start an overlapping write.
        /// </summary>
        protected override async void OnClick()
        {
            base.OnClick();

            if (API == null)
            {
                MessageWindow.Do_Show_Error_Dialog("ERROR: In 'WriteRegisterButton.OnClick', No API is bound.", "Error", "");
                return;
            }

            if (string.IsNullOrEmpty(Setting_Name))
            {
                MessageWindow.Do_Show_Error_Dialog("ERROR: In 'WriteRegisterButton.OnClick', Setting binding is empty string.", "Error", "");
                return;
            }

            TimingLogger.OnMiscMessage(API.USB, "In 'WriteRegisterButton.OnClick'  Setting = '{0}'", Setting_Display_Name);
            Exception ex = null;
            try
            {
                IsEnabled = false;
                UIUtils.Cursor_Busy();
                // Polling is suspended while the write runs; the matching decrement follows the
                // catch, so it runs whether or not the write throws.
                API.Skip_Polling++;
                await Async_Task.Run(() => Do_Setting_Write());
            }
            catch (Exception ee) { ex = ee; }
            // Reached on both success and failure because the exception is caught and kept until
            // the UI has been restored.
            UIUtils.Cursor_Normal();
            IsEnabled = true;
            TimingLogger.OnMiscMessage(API.USB, "In 'WriteRegisterButton.OnClick'  Setting = '{0}'", Setting_Display_Name);
            API.Skip_Polling--;

            if (ex != null)
            {
                // The error is shown only after the cursor, button and polling counter have all
                // been restored.
                MessageWindow.Do_Show_Ex_Messages_Dialog("While attempting to write '" + Setting_Display_Name + "'.", ex, "ERROR WRITING SETTING FROM CONTROL", "Write Error", "");
            }
        }
        #endregion

        #region Private helpers

        /// <summary>
        /// Updates text on button, given settings for text overriden
        /// or actual settings on API being useable.
        /// </summary>
        private void Update_Text()
        {
            string text = "";
            if (string.IsNullOrEmpty(Custom_Name) == false)
            {
                text = Custom_Name;
            }
            else if (API == null || Setting_Info == null)
            {
                // Without an API or a resolved setting, the raw name is shown as it stands.
                text = Setting_Name;
            }
            else
            {
                text = Setting_Display_Name;
            }

            // Strips every "MCU_" from the shown text, wherever it occurs, so display names lose
            // that marker.
            Content = text.Replace("MCU_", "");
        }

        /// <summary>
        /// Hook for subclasses; it runs on the background task, not on the UI thread.
        /// </summary>
        protected virtual void After_Write()
        {

        }

        private void On_TimingAPI_EngineeringSettingNamesEnableChanged(TimingAPI.EngineeringSettingNamesEnableChangedArgs e)
        {
            Update_Text();
        }

        private void Do_Setting_Write()
        {
            if (Write_Mode == WriteMode.ReadModifyWrite)
            {
                // The device writes only this setting's bits, using the Value property, whose
                // default is 1.
                API.DUT.Write_Setting(Setting_Name, (ulong)Value);
            }
            else
            {
                IRegmapSetting setting = Setting_Info;
                uint addr = setting.Start_Addr;

                // This branch writes a whole byte built from the setting's start bit and ignores
                // Value, so it never touches the Value property.
                byte val = BitUtils.Set_Bytes(setting.Registers.First().Start_Bit, (byte)0);

                API.DUT.Write_Register(addr, val);
            }

            After_Write();
        }

        #endregion
    }
}
