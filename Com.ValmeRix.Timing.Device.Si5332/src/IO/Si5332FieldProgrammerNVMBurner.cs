using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using System.Threading.Tasks;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.USBXp;
using Resources = Com.ValmeRix.Timing.Device.Si5332.Properties.Resources;
using DesignSource = Com.ValmeRix.Timing.Misc.EncryptionMode;
using Utils = Com.ValmeRix.Timing.Misc.NumberUtils;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    /// <summary>
    /// A MasterNVMBurner is the high-level class responsible for burning configurations
    /// to a DUT's non-volatile memory (NVM).
    /// </summary>
    public class Si5332FieldProgrammerNVMBurner : FieldProgrammerNVMBurner<Si5332Design, Si5332APIWrapper, Si5332API, Si5332DUT>
    {
        private string dut_label;

        private int nvm_available_space_bytes;

        private int nvm_data_frame_count;

        private int nvm_design_needed_bytes;

        private bool nvm_user_space_available;

        private bool nvm_match_device_grade;

        private bool nvm_burned;

        private bool nvm_multiprofile_burned;

        private Si5332IdentifierSettings dut_id;

        private Si5332DUTHelper dut_helper;

        private Si5332EasyDUT easy_dut;

        private Si5332PTENVMFile nvm_pte_file;

        private bool is_generating_scan_nvm_burn_file;

        /// <summary>
        /// Happy constructor
        /// </summary>
        /// <param name="api"></param>
        public Si5332FieldProgrammerNVMBurner(FieldProgrammerDeviceAPI api) : base()
        {
            this.APIW = new Si5332APIWrapper(api);

            // This helper shares the programmer connection with the wrapper and talks on the
            // EEPROM bus. Its address starts as 0x6A and is overwritten from the preferences
            // before each use.
            this.dut_helper = new Si5332DUTHelper(this.APIW.FP, 0x6A, I2CBus.EEPROM);
            this.Socket_State = new SocketAndDUTState();
        }

        /// <summary>
        /// Determines if a DUT is present on the adapter board.
        /// </summary>
        public bool DUT_Present => this.DUT_ID != null;

        /// <summary>
        /// Ready when a device was found and, unless ignored, the selected data source is there.
        /// </summary>
        public override bool Is_Ready_For_Burn(bool ignore_data_source_state = false)
        {
            if (!this.DUT_Present)
                return false;
            if (ignore_data_source_state)
                return true;
            switch (this.Data_Source)
            {
                case DataSource.ProjectFile: return File.Exists(this.Project_File);
                case DataSource.NVMFile: return File.Exists(this.NVM_File);
                default: return this.Design != null;
            }
        }

        /// <summary>
        /// Gets or sets human readable identifier of the DUT. String that is displayed
        /// on the form to the user informing them of the state of the DUT.
        /// </summary>
        public string DUT_Label
        {
            get
            {
                return this.dut_label;
            }

            private set
            {
                this.dut_label = value;
            }
        }

        /// <summary>
        /// Gets or sets the available space on the DUT... in BYTES.
        /// </summary>
        public int NVM_Available_Space
        {
            get
            {
                return this.nvm_available_space_bytes;
            }

            private set
            {
                this.nvm_available_space_bytes = value;
            }
        }

        /// <summary>
        /// Gets or sets the burned data frame count for the current DUT.
        /// </summary>
        public int NVM_Data_Frame_Count
        {
            get
            {
                return this.nvm_data_frame_count;
            }

            private set
            {
                this.nvm_data_frame_count = value;
            }
        }

        /// <summary>
        /// Gets or sets the current C file needed byte count for the current DUT NVM.
        /// </summary>
        public int NVM_Design_Needed_Bytes
        {
            get
            {
                return this.nvm_design_needed_bytes;
            }

            private set
            {
                this.nvm_design_needed_bytes = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining if the rom has enough space
        /// available to burn the current design.
        /// </summary>
        public bool NVM_User_Space_Available
        {
            get
            {
                return this.nvm_user_space_available;
            }

            private set
            {
                this.nvm_user_space_available = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining if the device grade of the burned
        /// routine matches the current designs device grade.
        /// </summary>
        public bool NVM_Match_Device_Grade
        {
            get
            {
                return this.nvm_match_device_grade;
            }

            private set
            {
                this.nvm_match_device_grade = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining if the DUT
        /// has already been burned with some configuration.
        /// </summary>
        public bool NVM_Burned
        {
            get
            {
                return this.nvm_burned;
            }

            private set
            {
                this.nvm_burned = value;
            }
        }

        /// <summary>
        /// Gets or sets a value determining if the current NVM
        /// has a multiprofile design burned.
        /// </summary>
        public bool NVM_Multiprofile_Burned
        {
            get
            {
                return this.nvm_multiprofile_burned;
            }

            private set
            {
                this.nvm_multiprofile_burned = value;
            }
        }

        /// <summary>
        /// Gets or sets identifier settings of the currently connected DUT.
        /// </summary>
        public Si5332IdentifierSettings DUT_ID
        {
            get
            {
                return this.dut_id;
            }

            private set
            {
                this.dut_id = value;
            }
        }

        /// <summary>
        /// Gets or sets the current parsed NVM file based upon 
        /// the current connected part.
        /// </summary>
        private Si5332PTENVMFile NVM_PTE_File
        {
            get
            {
                return this.nvm_pte_file;
            }

            set
            {
                this.nvm_pte_file = value;
            }
        }
        #region Public Methods

        /// <summary>
        /// Powers up the DUTs and configures them with the appropriate
        /// I2C address, voltages, etc.
        /// </summary>
        public override void Power_Up_And_Configure()
        {
            FP_Prefs.Family_ID = FieldProgrammerDeviceFamilyID.Si5332;
            this.APIW.FP.Set_Comms_And_Power_Up(FP_Prefs, false);
            // The scan mode set here is the same one burn_NVM_file uses before a file burn.
            this.APIW.Ready_For_Programming(ReadyForProgrammingScan.Dual_DUT_EEPROM_Dual_I2C);
        }

        public bool FW_Can_Burn()
        {
            Version FW = this.APIW.FP.MCU_Firmware_Version;
            // Burning needs MCU firmware version 0.0x53 or later. Versions with more components
            // compare component by component.
            return FW >= new Version(0, 0x53);
        }

        /// <summary>
        /// Updates the firmware on the EVB. Subscribe to events in order to track the
        /// progress of the operation.
        /// </summary>
        public void Update_Firmware()
        {
            this.update_firmware();
        }

        /// <summary>
        /// Updates the firmware on the EVB. Subscribe to events in order to track the
        /// progress of the operation. This is a task-based version of Update_Firmware, so it
        /// can be called non-blocking; however, events should still be used to track operation
        /// progress.
        /// </summary>
        public async Task Update_Firmware_Async()
        {
            await Task.Run(() => this.update_firmware());
        }

        /// <summary>
        /// Burns a NVM burn file.
        /// </summary>
        /// <param name="file_path">Path for the burn file.</param>
        public void Burn_NVM_File(string file_path)
        {
            this.burn_NVM_file(file_path);
        }

        /// <summary>
        /// Burns a NVM burn file. This is a task-based version of Burn_NVM_File, so it
        /// can be called non-blocking; however, events should still be used to track operation
        /// progress.
        /// </summary>
        /// <param name="file_path">Path for the burn file.</param>
        public async Task Burn_NVM_File_Async(string file_path)
        {
            await Task.Run(() => this.burn_NVM_file(file_path));
        }

        /// <summary>
        /// Tests the behavior of the burning API by generating the equivalent command
        /// stream for a PTE file-based NVM burn without sending the commands to the MCU.
        /// </summary>
        /// <param name="design">The design to be burned.</param>
        /// <returns>A human readable version of the command stream that would be sent
        /// to the DUT during a design burn.</returns>
        public static string NVM_Burn_API_Test(ISingleDeviceDesignWithPlan design)
        {
            string file_contents = string.Empty;
            Si5332Design d = (Si5332Design)design;

            // The name returned here is parsed directly as burn-file text. If a part and revision
            // combination is not listed, it yields an empty string, and the CFG match then fails.
            string contents = parse_new_daughter_board_design_name(d);

            Dictionary<uint, byte> data_frame_bytes = generate_data_frame_bytes(contents);

            // Create the NVM CFG/PRE file.
            Si5332PTENVMFile pte_file = new Si5332PTENVMFile(d);

            if (d.Meta.Multiprofile_Mode == MultiprofileMode.Enabled)
            {
                // Evaluate the multiprofile design, determine if it provides an RSA, and then attempt to generate a burn file.
                Si5332MultiprofileRegGen.RegGenResult result = Si5332ImportExportUtils.Evaluate_Multiprofile(d, false, false);
                Si5332PTENVMFile.MultiprofileNVMResult gen_file_result = pte_file.Generate_Multiprofile_NVM_Burn_Sections(data_frame_bytes, result.Data_RAM, result.Number_Of_Profiles);
            }
            else
            {
                pte_file.Generate_NVM_Reburn_Sections(data_frame_bytes);
            }

            // Test the space available of the NVM PTE file.
            // Check to make sure the burned NVM is not greater than the maximum allowed space.
            if (pte_file.File_Sections.Config.Sum(x => x.Frames.Sum(k => k.Data.Count + 4)) > Si5332Globals.Multiprofile_Max_Allowed_NVM_Space)
            {
                throw new Exception("Current burn file is too big.");
            }

            foreach (Si5332PTENVMFileConfigSection i in pte_file.File_Sections.Config)
            {
                file_contents += i.ToString() + Environment.NewLine;
            }

            return file_contents;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Parses the CFG section of a burn file into NVM addresses and their data bytes.
        /// </summary>
        /// <param name="file_contents"></param>
        /// <returns></returns>
        private static Dictionary<uint, byte> generate_data_frame_bytes(string file_contents)
        {
            Dictionary<uint, byte> rval = new Dictionary<uint, byte>();

            // The map is pre-seeded with every address from 0x4000 up to 0x40FF set to zero, so
            // any address the file does not mention still appears with a zero byte. The downstream
            // section generators therefore always see a full 256-entry image, even when the CFG
            // section holds no frames.
            for (uint i = 0x4000; i < 0x4100; i++)
            {
                rval[i] = 0;
            }

            string burn_file_CFG_start = string.Empty;
            Match cfgMatch;
            try
            {
                // The tags must each stand on their own line. If no match is found, Result throws,
                // and that failure is wrapped into a parse error.
                cfgMatch = Regex.Match(file_contents, @"^[\W]*#Config start[\W]*$([\w\W]*?)^[\W]*#Config end[\W]*$", RegexOptions.Singleline | RegexOptions.Multiline);
                burn_file_CFG_start = cfgMatch.Result("$1");
            }
            catch (Exception e)
            {
                throw new Exception("Unable to parse the CFG section. Do you have the start/end tags?", e);
            }

            bool inFrame = false;
            string startFrame = string.Empty;

            foreach (Match frames in Regex.Matches(burn_file_CFG_start, "^(.+?):[\\W]*(.+)[\\W]*$", RegexOptions.Multiline))
            {
                // Only entries whose key, read as hex, is 0xA00 or higher are treated as frame
                // data; lower keys are skipped.
                if (Utils.ConvertToNumber("0x" + frames.Result("$1")) >= 0xA00)
                {
                    foreach (Match fullLines in Regex.Matches(frames.Result("$2"), @"^(.+?):[\W]*(.+)[\W]*$"))
                    {
                        // Inside a frame, a "Start Address" line sets the base, and a "Value:
                        // Value" header line ends the frame's address run. Each later line's key
                        // is appended as text to the base before conversion. With base "0x40" and
                        // key "1A", the address is 0x401A. If an address appears more than once,
                        // the last value written wins.
                        if (fullLines.Result("$1") == "Start Address")
                        {
                            startFrame = "0x" + fullLines.Result("$2");
                            inFrame = true;
                            continue;
                        }

                        if (fullLines.Result("$1") == "Value" && fullLines.Result("$2") == "Value")
                        {
                            inFrame = false;
                            continue;
                        }

                        if (inFrame)
                        {
                            uint start = (uint)Utils.ConvertToNumber(startFrame + fullLines.Result("$1"));
                            byte data = Utils.GetLowByte(fullLines.Result("$2"));

                            rval[start] = data;
                        }
                    }
                }
            }

            return rval;
        }

        /// <summary>
        /// Burns a NVM burn file.
        /// </summary>
        /// <param name="file_path">Directory for the burn file.</param>
        private void burn_NVM_file(string file_path)
        {
            try
            {
                this.APIW.Ready_For_Programming(ReadyForProgrammingScan.Dual_DUT_EEPROM_Dual_I2C);
                Si5332DUTHelper eeprom_helper = new Si5332DUTHelper(this.APIW.FP, this.APIW.FP_Prefs.I2C_Address, I2CBus.EEPROM);
                string burn_file_contents = File.ReadAllText(file_path);
                List<Si5332DUTHelper.ManualBurnSection> burn_data_frames = new List<Si5332DUTHelper.ManualBurnSection>();

                // Use a regular expression to parse the NVM burn file string into its respective
                // data frames.
                foreach (Match i in Regex.Matches(burn_file_contents, "^#Frame start[\\W]*(.+?)^[\\W]*#Value Value[\\W]*$([\\W\\w]*?)#Frame end[\\W]*$", RegexOptions.Singleline))
                {
                    string frame_contents = i.Result("$1");

                    Si5332DUTHelper.ManualBurnSection convert_to_burn_format = new Si5332DUTHelper.ManualBurnSection();

                    convert_to_burn_format.Name = i.Result("$2");
                    convert_to_burn_format.frame_data = new List<uint>();

                    // The two words after "BOOST OPERATION MODE" are read as hex bytes for
                    // PROT0_CTRL and PROT1_CTRL. A frame without this line fails in Result and
                    // ends up in the outer catch.
                    Match boosts = Regex.Match(frame_contents, "BOOST OPERATION MODE[\\W]+([\\w]+)[\\W]+([\\w]+)");

                    convert_to_burn_format.PROT0_CTRL = Convert.ToByte("0x" + boosts.Result("$1"), 16);
                    convert_to_burn_format.PROT1_CTRL = Convert.ToByte("0x" + boosts.Result("$2"), 16);

                    foreach (Match start_and_values in Regex.Matches(frame_contents, "^(.+?):[\\W]*(.+)[\\W]*$"))
                    {
                        if (Utils.ConvertToNumber("0x" + start_and_values.Result("$1")) >= 0xA00)
                        {
                            foreach (Match data in Regex.Matches(start_and_values.Result("$2"), "[\\W]+([\\w]+)"))
                            {
                                // Only the low byte of each data word is kept, and it is widened
                                // to uint for the frame data list.
                                convert_to_burn_format.frame_data.Add((uint)Utils.GetLowByte(data.Result("$1")));
                            }
                        }
                    }

                    burn_data_frames.Add(convert_to_burn_format);
                }
                
                // Do the burn.
                this.attach_burn_handlers(eeprom_helper);
                try
                {
                    // The unlock, the manual burn and the lock run together. Any failure among
                    // them is reported as a locked EEPROM. The handlers are always detached and
                    // the board is always powered down afterwards.
                    eeprom_helper.Unlock_NVM_with_Address();
                    eeprom_helper.Do_Burn_NVM_Manual(burn_data_frames, false);
                    eeprom_helper.Lock_Part();
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to burn because EEPROM device is locked.", ex);
                }
                finally
                {
                    this.detach_burn_handlers(eeprom_helper);
                    this.Power_Down();
                }
            }
            catch (Exception ex)
            {
                EventLogUtilities.AddEntry("Unable to burn file: " + ex.Message);
                throw new Exception("Unable to burn because EEPROM device is locked.", ex);
            }
        }

        /// <summary>
        /// Updates the firmware of the EVB.
        /// </summary>
        private void update_firmware()
        {
            // USB-polling retry is turned off while the board leaves and re-enters USB as a
            // bootloader. The old value is restored only when the update succeeds; an exception
            // skips the restore.
            bool old_value = MasterDeviceAPIFactory.Retry_Device_API_Creation_In_USB_Polling;

            MasterDeviceAPIFactory.Retry_Device_API_Creation_In_USB_Polling = false;

            System.Threading.Thread.Sleep(1000);

            try
            {
                APIW.API.Skip_Polling++;

                this.OnMessage("Updating firmware... Do not unplug the EVB!");
                MCUBootloader mCUBootloader = new MCUBootloader(((RequestAPIBase)APIW.FP).USB);
                mCUBootloader.Launch_Bootloader();
                // This delay gives the board time to re-enumerate as the bootloader before
                // discovery runs.
                System.Threading.Thread.Sleep(1000);
                USBXpressDevice.Discover(null);
                USBXpressDevice uSBXpressDevice = null;
                foreach (USBXpressDevice device in USBXpressDevice.Devices)
                {
                    string text = device.Strings[USBXpress.DeviceStringID.Manufacturer].ToLower();
                    string text2 = device.Strings[USBXpress.DeviceStringID.Product].ToLower();
                    // The bootloader is identified by a marker in the manufacturer string and by
                    // an exact lowercase product name. When several devices match, the last one
                    // found is used.
                    if (text.Contains(MCUBootloader.BOOTLOADER_SPECIAL_CHARACTER) && text2 == "bradefen")
                    {
                        uSBXpressDevice = device;
                    }
                }
                if (uSBXpressDevice == null)
                {
                    throw new Exception("Unable to enter EVB bootloader mode. No bootloader device was found.");
                }
                mCUBootloader = new MCUBootloader(uSBXpressDevice);
                mCUBootloader.Page_Delay_Ms = 10;
                mCUBootloader.PerformFirmwareUpdate_Start += new MCUBootloader.FirmwareStartProgressEventHandler(this.mcu_PerformFirmwareUpdate_Start);
                mCUBootloader.PerformFirmwareUpdate_ProgressChanged += new MCUBootloader.FirmwareUpdateProgressChangedEventHandler(this.mcu_PerformFirmwareUpdate_ProgressChanged);
                mCUBootloader.PerformFirmwareUpdate_Completed += new MCUBootloader.FirmwareEndProgressEventHandler(this.mcu_PerformFirmwareUpdate_Completed);
                try
                {
                    mCUBootloader.Perform_Firmware_Update();
                }
                finally
                {
                    mCUBootloader.PerformFirmwareUpdate_Start -= new MCUBootloader.FirmwareStartProgressEventHandler(this.mcu_PerformFirmwareUpdate_Start);
                    mCUBootloader.PerformFirmwareUpdate_ProgressChanged -= new MCUBootloader.FirmwareUpdateProgressChangedEventHandler(this.mcu_PerformFirmwareUpdate_ProgressChanged);
                    mCUBootloader.PerformFirmwareUpdate_Completed -= new MCUBootloader.FirmwareEndProgressEventHandler(this.mcu_PerformFirmwareUpdate_Completed);
                    // The device is reset even when the update throws, so the board leaves
                    // bootloader mode.
                    mCUBootloader.Reset_Device();
                }
            }
            finally
            {
                APIW.API.Skip_Polling--;
            }

            MasterDeviceAPIFactory.Retry_Device_API_Creation_In_USB_Polling = old_value;
        }

        private void mcu_PerformFirmwareUpdate_Completed(Si5332DUTHelperProgressBarTypeEventArgs e)
        {
            base.OnProgressBarEnd();
        }

        private void mcu_PerformFirmwareUpdate_ProgressChanged(Si5332DUTHelperProgressBarUpdateArgs e)
        {
            this.OnProgressBarUpdate((int)e.Percentage);
        }

        private void mcu_PerformFirmwareUpdate_Start(Si5332DUTHelperBeginProgressBarEventArgs e)
        {
            this.OnProgressBarStart((int)e.Minimum, (int)e.Maximum);
        }
        #endregion

        protected override void Do_Scan()
        {
            try
            {
                // Polling stays suspended for the whole scan. The finally block always powers
                // down, raises OnScanCompleted and decrements the counter, even on the early
                // returns below.
                this.APIW.API.Skip_Polling++;

                // State is reset first, so an early return leaves DUT_Present false and the labels
                // set to "N/A" instead of showing results from the previous part.
                this.Socket_State = new SocketAndDUTState();
                this.DUT_ID = null;

                this.Mode_Label = this.APIW.FP.Target_Label;

                this.DUT_Label = "N/A";
                this.NVM_Label = "N/A";
                this.Design_ID_Label = "N/A";

                try
                {
                    this.Socket_State = this.APIW.FP.Check_Socket_And_DUT_State();
                }
                catch (Exception ex)
                {
                    EventLogUtilities.AddEntry("*** Scan error: {0} ***", ex.XMessage());
                    return;
                }

                // When a socket is fitted but not ready, the scan stops before powering up the
                // DUT.
                if (this.Socket_State.Has_Socket && !this.Socket_State.Is_Ready)
                {
                    // Socket is not ready. No further action required.
                    this.Mode_Label += " - Socket is not ready - please install the device!";
                    return;
                }

                this.Power_Up_And_Configure();
                this.DUT_Label = (this.Target == FieldProgrammerTarget.Socket) ? "EVB Socket" : "EVB Sample";

                try
                {
                    this.DUT_ID = this.APIW.DUT.Read_ID_Settings();
                }
                catch (DUTCommunicationException)
                {
                    this.DUT_Label = "No communication";
                    return;
                }

                // An invalid part ID ends the scan with DUT_ID still set, so DUT_Present reports
                // true for this case.
                if (this.DUT_ID.Part_ID == PartID.Invalid)
                {
                    this.DUT_Label = "Couldn't determine part... Possibly burned to B2 device!";
                    return;
                }

                this.DUT_Label = "Si" + this.DUT_ID.Part_Number;
                this.Design_ID_Label = this.DUT_ID.DESIGN_ID;

                if (string.IsNullOrEmpty(this.Design_ID_Label))
                {
                    this.Design_ID_Label = "Cannot be determined";
                }

                // The helper keeps its own I2C address, set in the constructor to 0x6A. It is
                // refreshed from the preferences before each use so it follows the configured
                // address.
                this.dut_helper.I2C_Address = FP_Prefs.I2C_Address;

                try
                {
                    // Reading the burn information happens after a soft reset. On a failure, the
                    // label is set and then the exception is rethrown, so Do_Burn aborts with
                    // "Cannot scan before burn".
                    this.APIW.DUT.Soft_Reset();
                    Si5332DUT.NVMInformation ni = APIW.DUT.Read_NVM_Burn_Information(this.dut_helper);
                    this.NVM_Data_Frame_Count = ni.NVM_Data_Frame_Count;
                    this.NVM_Available_Space = ni.NVM_Available_Space;
                    this.NVM_Label = System.Convert.ToString(this.NVM_Data_Frame_Count, 10) + " frames burned" + System.Environment.NewLine + System.Convert.ToString(this.NVM_Available_Space, 10) + " bytes still available";
                    this.NVM_Multiprofile_Burned = ni.Multiprofile_Burned;
                    this.NVM_Burned = ni.Field_Burned;
                }
                catch (Exception ex)
                {
                    this.NVM_Label = "Could not communicate with the EEPROM";
                    // Rethrowing here still runs the outer finally block, so power-down and
                    // OnScanCompleted happen on this path too.
                    throw new Exception(this.NVM_Label, ex);
                }

                // If there is a design loaded..
                if (this.Design != null)
                {
                    this.scan_and_compare_NVM_design_to_DUT();
                }
            }
            finally
            {
                this.Power_Down();
                OnScanCompleted();

                this.APIW.API.Skip_Polling--;
            }
        }


        /// <summary>
        /// Performs a NVM check/compare.
        /// </summary>
        private void scan_and_compare_NVM_design_to_DUT()
        {
            if (this.Design == null)
            {
                throw new Exception("Cannot scan because NVM data is null");
            }

            try
            {
                this.dut_helper.I2C_Address = FP_Prefs.I2C_Address;

                // Unlock the part.
                this.dut_helper.Unlock_NVM();

                // The CFG read takes the whole 0x4000 to 0x40FF page; the 0x4100 read asks for
                // 0xFF bytes (0x4100 to 0x41FE).
                byte[] cfg = this.dut_helper.I2EAR_Read_DUT_Bytes(0x4000, 0x100);
                byte[] pre = this.dut_helper.I2EAR_Read_DUT_Bytes(0x4100, 0xFF);

                Dictionary<uint, byte> data_frame_bytes = new Dictionary<uint, byte>();

                // Only the CFG bytes feed the map, keyed by absolute address; for example i = 0x10
                // stores cfg[0x10] under 0x4010. The bytes read from 0x4100 are not used in this
                // method.
                for (uint i = 0; i < 0x100; i++)
                {
                    uint addr = 0x4000 + i;

                    data_frame_bytes.Add(addr, cfg[i]);
                }

                this.NVM_PTE_File = new Si5332PTENVMFile(this.Design);

                if (this.Design.Meta.Multiprofile_Mode == MultiprofileMode.Enabled)
                {
                    // Evaluate the multiprofile design, determine if it provides an RSA, and then attempt to generate a burn file.
                    Si5332MultiprofileRegGen.RegGenResult result = Si5332ImportExportUtils.Evaluate_Multiprofile(this.Design, false, false);
                    Si5332PTENVMFile.MultiprofileNVMResult gen_file_result = this.NVM_PTE_File.Generate_Multiprofile_NVM_Burn_Sections(data_frame_bytes, result.Data_RAM, result.Number_Of_Profiles);
                }
                else
                {
                    this.NVM_PTE_File.Generate_NVM_Reburn_Sections(data_frame_bytes);
                }

                // Test the space available of the NVM PTE file.
                this.NVM_Design_Needed_Bytes = this.NVM_PTE_File.File_Sections.Config.Sum(x => x.Frames.Sum(k => k.Data.Count + 4));
                this.NVM_User_Space_Available = this.NVM_Design_Needed_Bytes <= this.NVM_Available_Space;

                if (!this.NVM_User_Space_Available)
                {
                    this.NVM_Label = "Current burn file is too big.";
                }
                return;
            }
            catch (Exception ex)
            {
                throw new Exception("Cannot scan EEPROM data", ex);
            }
            finally
            {
                // Do_Burn sets this flag around its own scan so the generated file survives for
                // the burn that follows. An ordinary scan clears it, so a stale file can never be
                // burned.
                if (!this.is_generating_scan_nvm_burn_file)
                {
                    this.NVM_PTE_File = null;
                }

                // Lock_Part runs on every path, including failures, so the part is relocked after
                // the Unlock_NVM above.
                this.dut_helper.Lock_Part();
            }
        }

        /// <summary>
        /// Burns the design to the EEPROM
        /// </summary>
        protected override void Do_Burn()
        {
            this.OnMessage("Attempting to burn.");

            // Burning is refused unless the IO voltage preference is 3.3 V. Any other setting
            // fails before any scan or power-up.
            if (this.APIW.FP_Prefs.IO_Voltage != FieldProgrammerRegulatorVoltageID.V3P30)
            {
                throw new Exception("Unable to burn. Please rescan the DUT.");
            }

            // Scan the EEPROM for current state.
            try
            {
                // The rescan refreshes socket state, DUT_ID, space, grade and NVM_PTE_File. All of
                // the checks below read these values. If the scan throws, the flag stays true
                // until the next successful burn scan.
                this.is_generating_scan_nvm_burn_file = true;
                this.Do_Scan();
                this.is_generating_scan_nvm_burn_file = false;
            }
            catch (Exception ex)
            {
                throw new Exception("Cannot scan before burn", ex);
            }

            if (this.Target == FieldProgrammerTarget.Socket)
            {
                if (!this.Socket_State.Has_Socket)
                {
                    throw new Exception("No socket is installed on the EVB.");
                }
                else if (this.Socket_State.Orientation == DUTOrientation.Unrecognized)
                {
                    throw new Exception("No DUT recognized in socket. Please check that the DUT is properly seated in the socket.");
                }
            }

            //' Check configuration
            if (!this.DUT_Present)
            {
                throw new Exception("Unable to determine DUT_ID.");
            }

            IEnumerable<string> part_grades = this.Design.Part_Grades;

            // The grade read from the part must be one of the design's listed grades. A null
            // DEVICE_GRADE matches only if the list contains null.
            this.NVM_Match_Device_Grade = part_grades.Contains(this.DUT_ID.DEVICE_GRADE);

            if (!this.NVM_Match_Device_Grade)
            {
                throw new Exception("Device grade mismatch. Are you sure you are using the correct chipset?");
            }

            if (this.Design.Part_ID != DUT_ID.Part_ID)
            {
                throw new Exception("The current DUT and part ID do not match");
            }
            
            if (this.Design.Meta.Multiprofile_Mode == MultiprofileMode.Enabled)
            {
                // A multiprofile design can only go onto a part whose NVM holds no multiprofile
                // burn yet. A single-profile design is not subject to this check.
                if (this.NVM_Multiprofile_Burned)
                {
                    throw new Exception("Multiprofile designs cannot be burned after another design has already been burned. Please replace the part.");
                }
            }

            if (!this.NVM_User_Space_Available)
            {
                throw new Exception("The NVM is too big to be burned.");
            }

            // NVM_PTE_File is only set when a design was loaded during the scan. This check
            // assumes at least one config section exists; First() throws when there are none.
            if (this.NVM_PTE_File.File_Sections.Config.First().Frames.Count == 0)
            {
                throw new Exception("You have not generated an NVM burn sequence yet!");
            }

            // All tests have passed - let's burn this thing.
            try
            {
                // Skip_Polling is a counter, not a flag. Each increment is paired with a decrement
                // in a finally block, so nested sections (Do_Scan inside Do_Burn) keep polling
                // suspended until the outermost one exits.
                this.APIW.API.Skip_Polling++;

                this.Power_Up_And_Configure();

                // The hook lets subscribers cancel after power-up. An early return still passes
                // through the finally block, which powers down and restores polling.
                Common1.IO.FieldProgrammerNVMBurner<Si5332Design, Si5332APIWrapper, Si5332API, Si5332DUT>.BeforeBurnEventArgs hookReturn = new Common1.IO.FieldProgrammerNVMBurner<Si5332Design, Si5332APIWrapper, Si5332API, Si5332DUT>.BeforeBurnEventArgs();
                this.OnBeforeBurn(hookReturn);

                if (hookReturn.Cancel)
                    return;

                this.OnMessage("Erasing and burning NVM.");

                this.attach_burn_handlers(this.dut_helper);

                this.dut_helper.I2C_Address = this.APIW.FP_Prefs.I2C_Address;
                try
                {
                    this.dut_helper.Burn_NVM(this.NVM_PTE_File, true);

                    // This register write runs only after Burn_NVM returns without throwing.
                    this.APIW.DUT.Write_Register(0x06, 0x04);
                }
                catch (Exception ex)
                {
                    throw new Exception("Unable to burn because EEPROM device is locked.", ex);
                }
            }

            finally
            {
                this.detach_burn_handlers(this.dut_helper);
                this.Power_Down();
                this.APIW.API.Skip_Polling--;
            }
        }

        /// <summary>
        /// Subscribes to the events regarding the progress bar and messages
        /// during a burn.
        /// </summary>
        /// <param name="dut_helper">Current DUT.</param>
        private void attach_burn_handlers(Si5332DUTHelper dut_helper)
        {
            dut_helper.Message += this.Burn_Message;
            dut_helper.ProgressBarStart += this.Burn_ProgressBarStart;
            dut_helper.ProgressBarEnd += this.Burn_ProgressBarEnd;
            dut_helper.ProgressBarUpdate += this.Burn_ProgressbarUpdate;
        }

        /// <summary>
        /// Handles the progress bar update event.
        /// </summary>
        /// <param name="o">Object (Si5332DUTHelper)</param>
        /// <param name="e">Event args</param>
        private void Burn_ProgressbarUpdate(object o, Si5332DUTHelperProgressBarUpdateArgs e)
        {
            this.OnProgressBarUpdate((int)e.Percentage);
        }

        /// <summary>
        /// Handles the progress bar end event.
        /// </summary>
        /// <param name="o">Object (Si5332DUTHelper)</param>
        /// <param name="e">Event args</param>
        private void Burn_ProgressBarEnd(object o, Si5332DUTHelperProgressBarTypeEventArgs e)
        {
            this.OnProgressBarEnd();
        }

        /// <summary>
        /// Handles the progress bar start event.
        /// </summary>
        /// <param name="o">Object (Si5332DUTHelper)</param>
        /// <param name="e">Event args</param>
        private void Burn_ProgressBarStart(object o, Si5332DUTHelperBeginProgressBarEventArgs e)
        {
            this.OnProgressBarStart((int)e.Minimum, (int)e.Maximum);
        }

        /// <summary>
        /// Unsubscribes to the events regarding the progress bar and messages
        /// during a burn.
        /// </summary>
        /// <param name="dut_helper"></param>
        private void detach_burn_handlers(Si5332DUTHelper dut_helper)
        {
            dut_helper.Message -= this.Burn_Message;
            dut_helper.ProgressBarStart -= this.Burn_ProgressBarStart;
            dut_helper.ProgressBarEnd -= this.Burn_ProgressBarEnd;
            dut_helper.ProgressBarUpdate -= this.Burn_ProgressbarUpdate;
        }

        /// <summary>
        /// Handles the 'Burn_Message' event from a NVM Burn attempt.
        /// </summary>
        /// <param name="o">Si5332DUTHelper object.</param>
        /// <param name="e">Message args.</param>
        private void Burn_Message(object o, Si5332DUTHelperMessageEventArgs e)
        {
            this.OnMessage(e.Message);
        }

        #region newstuff

        private static Si5332Design parse_new_daughter_board_design(Si5332Design design)
        {
            Si5332Design rval = null;

            // A missing revision is handled like Early_Silicon. Revisions other than these two,
            // and part IDs not listed, return null.
            if ((!design.Device_Revision.HasValue) || design.Device_Revision.Value == Si5332DeviceRevision.Early_Silicon)
            {
                switch (design.Part_ID)
                {
                    case PartID.Si534_5_44:
                        rval = Si5332Design.Restore(Resources.Si5348_EMBEDDED_CRYSTAL_3_45_55_160, DesignSource.Unknown);
                        break;
                    case PartID.Si534_6_46:
                        rval = Si5332Design.Restore(Resources.Si5346_E_LINECARD_LAT_3M, DesignSource.Unknown);
                        break;
                    case PartID.Si534_7_47:
                        rval = Si5332Design.Restore(Resources.Si5347_EMBEDDED_CRYSTAL_3_45_55_160, DesignSource.Unknown);
                        break;
                    case PartID.Si534_9_49:
                        rval = Si5332Design.Restore(Resources.Si514_EMBEDDED_CRYSTAL_3_45_55_160, DesignSource.Unknown);
                        break;
                }
            }
            else if (design.Device_Revision.Value == Si5332DeviceRevision.D)
            {
                if (design.Meta.Is_Embedded_Crystal)
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si534_5_44:
                            rval = Si5332Design.Restore(Resources.Si5345_E_FREERUN_3M, DesignSource.Unknown);
                            break;
                        case PartID.Si534_6_46:
                            rval = Si5332Design.Restore(Resources.Si5346_E_LINECARD_LAT_3M, DesignSource.Unknown);
                            break;
                        case PartID.Si534_7_47:
                            rval = Si5332Design.Restore(Resources.Si5347_EMBEDDED_CRYSTAL_3_45_55_160, DesignSource.Unknown);
                            break;
                    }
                }
                else
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si534_5_44:
                            rval = Si5332Design.Restore(Resources.Si5345_EXTERNAL_XTAL_3_45_55_160, DesignSource.Unknown);
                            break;
                        case PartID.Si534_6_46:
                            rval = Si5332Design.Restore(Resources.Si5346_EXTERNAL_XTAL_3_45_55_160, DesignSource.Unknown);
                            break;
                        case PartID.Si534_7_47:
                            rval = Si5332Design.Restore(Resources.Si5347_EXTERNAL_XTAL_3_45_55_160, DesignSource.Unknown);
                            break;
                        case PartID.Si534_9_49:
                            rval = Si5332Design.Restore(Resources.Si514_EXTERNAL_XTAL_3_45_55_160, DesignSource.Unknown);
                            break;
                    }
                }
            }

            return rval;
        }

        private static string parse_new_daughter_board_design_name(Si5332Design design)
        {
            string rval = string.Empty;

            // The lookup mirrors parse_new_daughter_board_design. Unlisted combinations return an
            // empty string.
            if ((!design.Device_Revision.HasValue) || design.Device_Revision.Value == Si5332DeviceRevision.Early_Silicon)
            {
                switch (design.Part_ID)
                {
                    case PartID.Si534_5_44:
                        rval = Resources.Si5348_EMBEDDED_CRYSTAL_3_45_55_160;
                        break;
                    case PartID.Si534_6_46:
                        rval = Resources.Si5346_E_LINECARD_LAT_3M;
                        break;
                    case PartID.Si534_7_47:
                        rval = Resources.Si5347_EMBEDDED_CRYSTAL_3_45_55_160;
                        break;
                    case PartID.Si534_9_49:
                        rval = Resources.Si514_EMBEDDED_CRYSTAL_3_45_55_160;
                        break;
                }
            }
            else if (design.Device_Revision.Value == Si5332DeviceRevision.D)
            {
                if (design.Meta.Is_Embedded_Crystal)
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si534_5_44:
                            rval = Resources.Si5345_E_FREERUN_3M;
                            break;
                        case PartID.Si534_6_46:
                            rval = Resources.Si5346_E_LINECARD_LAT_3M;
                            break;
                        case PartID.Si534_7_47:
                            rval = Resources.Si5347_EMBEDDED_CRYSTAL_3_45_55_160;
                            break;
                    }
                }
                else
                {
                    switch (design.Part_ID)
                    {
                        case PartID.Si534_5_44:
                            rval = Resources.Si5345_EXTERNAL_XTAL_3_45_55_160;
                            break;
                        case PartID.Si534_6_46:
                            rval = Resources.Si5346_EXTERNAL_XTAL_3_45_55_160;
                            break;
                        case PartID.Si534_7_47:
                            rval = Resources.Si5347_EXTERNAL_XTAL_3_45_55_160;
                            break;
                        case PartID.Si534_9_49:
                            rval = Resources.Si514_EMBEDDED_CRYSTAL_3_45_55_160;
                            break;
                    }
                }
            }

            return rval;
        }
        #endregion
    }
}
