/*
 * Manages firmware upgrades and board-ID writes for one connected evaluation board, reached either
 * through USBXpress (bootloader path) or through the USB1 interface (normal path). Discover counts
 * both kinds of device, picks a Mode and fills the bindable status properties. Perform_Update,
 * Perform_Board_Ini and the EEPROM read, save and compare methods then act on the device the
 * caller names. Progress and errors are reported through the Message event. The constructor builds
 * the board-ID table from the per-family board lists and lists the .hex images found next to the
 * application.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using System.Threading;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Device.Si5332.IO;


namespace Com.ValmeRix.Timing.Device.Firmware
{
    public class BradeFen_USBX_FirmwareUpgrade_View : NotifyPropertyChanged
    {
        public class MessageArgs : EventArgs
        {
            public string msg;
        }
        /// <summary>
        /// Raised by Do_Message_Event for each status line; with no handler attached, messages are
        /// dropped.
        /// </summary>
        public event EventHandler<MessageArgs> Message;

        /// <summary>
        /// Filled by Compare_EEPROM_To_Files: each file name lands in exactly one of the two lists.
        /// </summary>
        public class Compare_Results
        {
            public List<string> Matching = new List<string>();
            public List<string> Mismatching = new List<string>();
        }

        /// <summary>
        /// One row of Board_ID_Table: the EEPROM target, board ID and revision that
        /// Perform_Board_Ini writes and then reads back.
        /// </summary>
        public class Board_IDs
        {
            public EEPROMTarget Target;
            public byte ID;
            public byte Rev;

            public Board_IDs(EEPROMTarget Target, byte ID, byte Rev)
            {
                this.Target = Target;
                this.ID = ID;
                this.Rev = Rev;
            }
        }

        /// <summary>
        /// Discover sets this; Perform_Update and the EEPROM methods take it as an argument and
        /// branch on it.
        /// </summary>
        public enum Mode_Type { Bootloader, Normal, Unknown }


        public static string Shared_Message_1;
        public static string Shared_Message_2;
        public static string Shared_Message_3;
        public static string Shared_Message_4;

        public readonly string Standard_Firmware_Image_Filenames_Folder;

        /// <summary>
        /// Keyed by board name; Si55xx and EEVB names get a prefix so they cannot collide with the
        /// plain Si5332 names.
        /// </summary>
        public readonly Dictionary<string, Board_IDs> Board_ID_Table;

        /// <summary>
        /// Backed by the base class Get/Set, so each change is stored there rather than in a field.
        /// </summary>
        public string Discover_Msg
        {
            get => (string)Get();
            private set => Set(value);
        }

        public string Selected_Device
        {
            get => (string)Get();
            private set
            {
                bool test = Set(value);                
            }
        }

        public bool DA_Detected
        {
            get => (bool)Get();
            private set => Set(value);
        }

        public bool EEPROM_Write_Enable
        {
            get => (bool)Get();
            private set => Set(value);
        }

        /// <summary>
        /// Stays null if the folder scan in the constructor throws, so readers must check for null.
        /// </summary>
        public FileInfo[] Standard_Firmware_Image_Filenames { get; private set; }

        /// <summary>
        /// Discover leaves this unchanged when it finds too many devices or none, so it keeps its
        /// earlier value.
        /// </summary>
        public Mode_Type Mode { get; private set; }

        public BradeFen_USBX_FirmwareUpgrade_View()
        {
            Standard_Firmware_Image_Filenames_Folder = Application.Current_Directory + "Firmware/";

            Board_ID_Table = new Dictionary<string, Board_IDs>();

            Mode = Mode_Type.Unknown;

            try
            {
                // Only files matching *.hex directly in the folder are listed; subfolders are not
                // searched.
                Standard_Firmware_Image_Filenames = (new DirectoryInfo(Standard_Firmware_Image_Filenames_Folder)).GetFiles("*.hex");
            }
            catch (Exception E)
            {
                Do_Message_Event("Discovery of Firmware Image Files failed. Check folder path !!!"+Standard_Firmware_Image_Filenames_Folder +" !!! exception = " + E.Message);
            }

            /// Load Table
            List<Si5332CEVB.BoardInfo> Boards_Si5332_Infos = new Si5332CEVB.BoardInfoList();

            foreach (Si5332CEVB.BoardInfo Info in Boards_Si5332_Infos)
            {
                // All Si5332 boards target the motherboard EEPROM with revision 1; a repeated
                // board name overwrites the earlier entry.
                Board_ID_Table[Info.Board] = new Board_IDs(EEPROMTarget.Motherboard, Info.ID_Code, 1);
            }

            /// Si55xx
            foreach (Si55xxCEVB.BoardInfo Info in new Si55xxCEVB(Misc.PartID.Si5518).Tables.Boards)
            {
                Board_ID_Table["Si55xx ~ " + Info.Board] = new Board_IDs(EEPROMTarget.Motherboard, Info.ID_Code, 1);
            }

            /// EEVB
            foreach (CommonEEVB1.DUTBoardInfo Info in CommonEEVB1.DUT_Boards_V4)
            {
                // EEVB boards are the only ones that target the daughterboard EEPROM; their ID is
                // narrowed to a byte.
                Board_ID_Table["EEVB ~ " + Info.Board] = new Board_IDs(EEPROMTarget.Daughterboard, (byte)Info.ID, 1);
            }
        }

        public void Discover()
        {
            Do_Message_Event("Discover is starting");

            // This count, not the filtered count below, decides whether the bootloader branch
            // runs.
            int Normal_Device_Count = USBXpressDevice.Discover();

            //--------
            IEnumerable<USBXpressDevice> Normal_Device_List = from Device in USBXpressDevice.Devices where !Device.Is_Bootloader select Device;

            // Used only in the final message, alongside the link names of the devices that are not
            // in bootloader mode.
            int Normal_Device_Count1 = Normal_Device_List.Count();

            string LinkNames = string.Join("\n", (from Normal_Device in Normal_Device_List select Normal_Device.Strings.LinkName)) + "\n";
            //^--------

            ReadOnlyCollection<UserUSBDevice> USB_Devices = UserUSB.Discover_Devices();

            int USB_Device_Count = USB_Devices.Count;


            // Validate -----------------------
            string Dev_Info = "";
            string USB_Info = "";

            // These three flags are cleared on every call, so a stale selection never survives a
            // rediscovery.
            Selected_Device = "";

            EEPROM_Write_Enable = false;

            DA_Detected = false;

            // Any second device of either kind stops the selection; for example, one USBXpress
            // device plus two USB1s ends up here.
            if ((Normal_Device_Count > 1) || (USB_Device_Count > 1)) 
            {
                Discover_Msg = "More than one (1) devices connected. Please disconnect extra device or devices.";
            }
            else if ((Normal_Device_Count == 0) && (USB_Device_Count == 0))
            {
                Discover_Msg = "No Devices Found.";
            }
            else
            {
                /// Only One Device Present ------------------------------
                if (Normal_Device_Count == 1)
                {
                    /// Bootloader Mode =====================
                    Mode = Mode_Type.Bootloader;

                    string Dev_SNum = USBXpressDevice.Devices[0].Strings.SerialNumber;

                    Selected_Device = "Bootloader Mode Device: " + Dev_SNum + " - Perform Firmware Update or Write (Board and Part) ID Codes Now.";
                    // A serial number containing any of these four prefixes marks a board whose ID
                    // EEPROM may be written.
                    if (Dev_SNum.Contains("Ini-")      ||
                        Dev_SNum.Contains("SM1-")|| Dev_SNum.Contains("SM2-") || Dev_SNum.Contains("Si52-")
                        )
                    {
                        EEPROM_Write_Enable = true;
                    }

                    MCUBootloader Boot_Dev = new MCUBootloader(USBXpressDevice.Devices[0]);

                    // Get_Device_Info is called twice: once to test for null and once more to
                    // format the result.
                    string Dev_Info_Str = Boot_Dev.Get_Device_Info() == null ? "Error Getting Device Info" : Device_Info_To_String(Boot_Dev.Get_Device_Info());

                    Dev_Info = "\nUSBXpress Device (Bootloader) Discovered:" +
                               "\n\tDescription : " + USBXpressDevice.Devices[0].Strings.Description +
                               "\n\tSerial Number :" + Dev_SNum +
                               "\n\tDevice Info : " + Dev_Info_Str +
                               "\n\n";
                }

                /// USB Mode =====================
                if (USB_Device_Count == 1)
                {
                    // When one device of each kind is found, this branch runs second and
                    // overwrites Mode and Selected_Device, so Normal wins.
                    Mode = Mode_Type.Normal;

                    Selected_Device = "Normal Mode Device: " + USB_Devices[0].Serial_Number + " - Perform Firmware Update or Write (Board and Part) ID Codes Now.";
                    // True only if the bootloader branch above enabled it during this same call,
                    // which means both devices are present.
                    if (EEPROM_Write_Enable) 
                    {
                        Selected_Device += "\nNOTE: Device is an EEVB Camellia3a (USB1RAIL), use Bootloader Mode (Serial # = " + USBXpressDevice.Devices[0].Strings.SerialNumber + ") to Write (Board and Part) ID Codes";
                    }

                    DA_Detected = true;
                    USB_Info = "\nUSB1 DAPV6 Device Discovered:" +
                               "\n\tUSB Device Serial Number:" + USB_Devices[0].Serial_Number +
                               "\n\tProduct Identifer : " + USB_Devices[0].Firmware.ToString() +
                               "\n\tDLL Version : " + USB_Devices[0].DLL_Version;
                }
                if ((Normal_Device_Count != 1) && (USB_Device_Count != 1))
                {
                    Mode = Mode_Type.Unknown;

                    Selected_Device = "";
                }
            }

            // Done -----------------------

            Discover_Msg = string.Format("Devices found: {0} are {1}", Normal_Device_Count1, LinkNames) + "\n" +
                           string.Format("USBXpress devices found: {0}{1}", Normal_Device_Count, Dev_Info) + "\n" +
                           string.Format("USB1s found: {0}{1}", USB_Device_Count, USB_Info) + "\n";

            Do_Message_Event("Discover is complete.");
        }

        public void Perform_Update(Mode_Type Mode, string ImageFileToLoad, int device_index = 0, string eeprom_bnd_file = "")
        {
            Do_Message_Event("Perform_Update is starting");

            // The Mode argument is used here, not the Mode property, so callers usually pass the
            // value Discover produced.
            if (Mode == Mode_Type.Bootloader)
            {
                Update_in_Bootloader_Mode(ImageFileToLoad, device_index);
            }
            else if (Mode == Mode_Type.Normal)
            {
                UserUSB.Perform_Firmware_Update(ImageFileToLoad, eeprom_bnd_file);
            }
            else
            {
                // Unknown is rejected before any device access, so nothing is written.
                throw new Exception("Unknown Mode. Perform_Update can not continue.");
            }

            Do_Message_Event("Perform_Update is complete.");
        }

        public byte Perform_Board_Ini(Board_IDs ID, int device_index = 0)
        {
            Do_Message_Event("Perform_Board_Ini starting");

            // A fresh discovery rebuilds Devices, so device_index is resolved against the current
            // enumeration.
            int Normal_Device_Count = USBXpressDevice.Discover();

            CommonMCU1 Com = new CommonMCU1(USBXpressDevice.Devices[device_index]);

            // Write It ----------
            Com.Write_Board_ID(ID.Target, ID.ID);

            // Read It ----------
            byte rID = Com.Read_Board_ID(ID.Target);

            // The ID is verified before the revision is written; a mismatch throws and leaves the
            // revision untouched.
            if (rID != ID.ID)
            {
                throw new Exception(string.Format("ERROR: Board ID Not written OK. Read: {0}, Expect {1}.", rID, ID.ID));
            }

            Com.Write_Board_Revision(ID.Target, ID.Rev);

            byte rRev = Com.Read_Board_Revision(ID.Target);

            if (rRev != ID.Rev)
            {
                throw new Exception(string.Format("ERROR: Board Revision No. Not written OK. Read:{0}, Expect {1}, ", rRev, ID.Rev));
            }

            // The braces are doubled so that string.Format prints them as literal braces.
            Do_Message_Event(String.Format("(Pass) {{ Device Tag: {0}, Write Board ID: {1}, Write Board Rev: {2} }}", ID.Target, ID.ID, ID.Rev));

            // Done -----------

            return rID;
        }

        public MemoryImage Perform_EEPROM_Read(Mode_Type Mode, string sn = "")
        {
            Do_Message_Event("Perform_EEPROM_Read is starting");

            // Only the USB1 path can read the EEPROM, so a bootloader or unknown mode throws
            // before any read.
            if (Mode != Mode_Type.Normal)
            {
                throw new Exception("EEPROM can only be read in Normal Mode.");
            }

            // The sn argument passes straight through to UserUSB.Read_Memory, so the empty default
            // leaves device choice to that method.
            byte[] Data = UserUSB.Read_Memory(0u, 64508u, sn);

            MemoryImage Image = new MemoryImage();
            // The read produces one block that starts at address 0, which the compare walks
            // address by address.
            Image.Add_Data(0u, Data);

            return Image;
        }

        public void Save_EEPROM_To_File(Mode_Type Mode, string filename, string sn = "")
        {
            // The EEPROM is read again on every save and written out in Intel HEX format.
            Perform_EEPROM_Read(Mode, sn).Save(MemoryImage.Format.Intel_Hex, filename);

            Do_Message_Event("Save_EEPROM_To_File is complete.");
        }

        public Compare_Results Compare_EEPROM_To_Files(Mode_Type Mode, IEnumerable<string> filenames, string sn = "")
        {
            Do_Message_Event("Compare_EEPROM_To_Files is starting");

            Compare_Results Results = new Compare_Results();

            // The EEPROM is read once and reused for every file in the list.
            MemoryImage EEPROM_Image = Perform_EEPROM_Read(Mode, sn);

            foreach (string filename in filenames)
            {
                // Each file is loaded as its own memory image; a file that fails to load throws
                // and ends the whole compare.
                MemoryImage File_Image = new MemoryImage(filename);

                // A file matches only if every address it defines is present in the EEPROM with
                // the same byte; EEPROM bytes outside the file's blocks are ignored.
                if (Compare_Ports_Pins_Model_Strings(File_Image, EEPROM_Image))
                {
                    Results.Matching.Add(filename);
                }
                else
                {
                    Results.Mismatching.Add(filename);
                }
            }

            Do_Message_Event("Compare_EEPROM_To_Files is complete.");

            return Results;
        }

        protected virtual void Do_Message_Event(string msg)
        {
            if (Message != null)
            {
                MessageArgs Args = new MessageArgs();
                Args.msg = msg;
                Message(this, Args);
            }
        }


        /////////////////////////////////////////////////////////////// Private Stuff ------------------------

        private void Update_in_Bootloader_Mode(string ImageFileToLoad, int device_index = 0)
        {
            string Progress_Msg;

            Do_Message_Event("Update_in_Bootloader_Mode is starting");

            // device_index must be valid in this enumeration and also in the one after the
            // bootloader launch.
            int Normal_Device_Count = USBXpressDevice.Discover();

            new MCUBootloader(USBXpressDevice.Devices[device_index]).Launch_Bootloader();

            // The wait gives the device time to restart into its bootloader before it is
            // enumerated again.
            Thread.Sleep(2000);

            Do_Message_Event("Bootloader launched. Discovering device again.");

            USBXpressDevice.Discover();

            // A new bootloader object is built on the rediscovered device, because the list was
            // rebuilt by the second Discover.
            MCUBootloader Boot_Dev = new MCUBootloader(USBXpressDevice.Devices[device_index]);

            MCUBootloader.DeviceInfo Info = Boot_Dev.Get_Device_Info();

            // Sets a 10 ms delay per page on the bootloader object before the update begins.
            Boot_Dev.Page_Delay_Ms = 10;

            Progress_Msg = "Firmware update in progress";

            // Each progress event appends one dot, so the repeated message grows: "...progress."
            // then "...progress..".
            Boot_Dev.PerformFirmwareUpdate_ProgressChanged += (Progress) =>
            {
                Progress_Msg += ".";
                Do_Message_Event(Progress_Msg);
            };

            Do_Message_Event(Progress_Msg);

            // Apply the Standard MCU Firmware Upgrade Bundle ---
            try
            {
                // If the update throws, the device is still reset by the finally block, and the
                // exception then reaches the caller.
                MCUBootloader.FirmwareUpdateResult Result = Boot_Dev.Perform_Firmware_Update(ImageFileToLoad);
            }
            finally
            {
                // The device is reset whatever the update result, a failed flash too, which
                // returns the board to its normal firmware.
                Boot_Dev.Reset_Device();
            }

            // Done --------------
            Do_Message_Event("Update_in_Bootloader_Mode is complete.");
        }

        private bool Compare_Ports_Pins_Model_Strings(MemoryImage First, MemoryImage Second)
        {
            // Only the first image's blocks drive the loop, so the check runs one way: Second may
            // hold extra data.
            foreach (MemoryImage.Block Block in First.Blocks)
            {
                uint i;
                // Ending_Address is the block's last byte, so it is compared too.
                for (i = Block.Starting_Address; i <= Block.Ending_Address; i++)
                {
                    // An address that Second lacks counts as a mismatch, not as a skipped byte.
                    if (!Second.Contains_Address(i))
                        return false;
                    if (First.Get_Byte(i) != Second.Get_Byte(i))
                        return false;
                }
            }
            // An image with no blocks never enters the loop, so it counts as a match.
            return true;
        }

        private string Device_Info_To_String(MCUBootloader.DeviceInfo HWV)
        {
            // DevCode is shown as four upper-case hex digits (0x1A gives "001A"); the version line
            // joins three High fields with dots.
            string text = "\n\t\tDevCode: " + HWV.Dev_Code.ToString("X4") +
                   "\n\t\tAPP FW ver: " + HWV.App_FW_Ver_High.ToString() +
                         "." + HWV.BL_FW_Ver_High.ToString() +
                             "." + HWV.USBX_FWLib_Ver_High.ToString() +
                   "\n\t\tSignature: " + HWV.Signature.ToString();

            return text;
        }
    }
}
