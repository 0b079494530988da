/*
 * Supplies the Si5383 parts of a 1PPS firmware design: resource file names built around
 * Firmware_Processor_Filename_ID, and how a register-write config script is laid into a flash
 * image. Add_Config_Script_To_Flash builds two parallel tables of SIZE_BLOCK_CODES slots each.
 * Slot i keeps a 16-bit register address at Address_Start + 2i and its byte value at Value_Start +
 * i. Every slot is written, so a short script leaves the rest of both tables padded rather than
 * holding older contents.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Si538xFlashBuilder = A.FirmwareImage;
using WriteCommand = A.RegisterScriptWrite;


namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public class Si5383DesignHelper: Si538xFirmware1ppsDesignHelper
    {
        public Si5383DesignHelper(Si538xDesign design): base(design) {}

        public override bool Show_Export_Flash_Contents_Options { get { return false; } }

        protected override string Bootloader_Resource_Filename
        {
            get { return "Bootloader_" + Firmware_Processor_Filename_ID() + Firmware_File_Extension; }
        }

        protected override string DSR_Resource_Filename
        {
            get { return "DSR_" + Firmware_Processor_Filename_ID() + Firmware_File_Extension; }
        }

        protected override bool Include_Config_Load_Writes_In_Flash_Config_Script {  get { return true; } }

        protected override string Firmware_Resource_Filename(Si538xFirmwareSpecification fw_release)
        {
            // Only this name lowercases the processor ID; the Bootloader and DSR names use it
            // unchanged.
            return "PROD_" + Firmware_Processor_Filename_ID().ToLower() + "_1PPS_" + fw_release.Filename_String + Firmware_File_Extension;
        }

        protected override void Add_Config_Script_To_Flash(Si538xFlashBuilder fw, IList<WriteCommand> script)
        {
            // The tables have a fixed size, so a script longer than 2048 writes is rejected before
            // any byte is changed.
            if (script.Count > SIZE_BLOCK_CODES) { throw new Exception("Too many writes in script to fit in flash."); }
            // The zero fill covers both tables, 56320 through 62463, and happens only when the
            // image holds no data at 56320, so that the SetByte calls below land in a populated
            // range.
            if (!(fw.Has_Data_At_Address(FlashMap.Address_Start)))  { fw.Fill_Data(FlashMap.Address_Start, FlashMap.Fill_End, 0x00); }
            for (int i = 0; i < SIZE_BLOCK_CODES; i++)
            {
                UInt16 addr;
                byte val;
                if (i < script.Count)
                {
                    addr = (UInt16)(script[i].Address);
                    val = script[i].Value;
                }
                else
                {
                    // Unused slots get address 0xFFFF and value 0xFF. For example, a script of 5
                    // writes pads slots 5 to 2047.
                    addr = 0xFFFF;
                    val = 0xFF;
                }
                // Element 0 of the To_Bytes output goes to the lower address. Slot 3, for example,
                // uses 56326 and 56327 for the address and 60419 for the value.
                byte[] addr_bytes = ByteConverter.To_Bytes(addr);
                fw.SetByte((UInt32)(FlashMap.Address_Start + i*2), addr_bytes[0]);
                fw.SetByte((UInt32)(FlashMap.Address_Start + i*2 + 1), addr_bytes[1]);
                
                fw.SetByte((UInt32)(FlashMap.Value_Start + i), val);
            }
        }

        /// <summary>Slots of the two tables: 2-byte addresses from 56320 and values from 60416 to 62463.</summary>
        private const int SIZE_BLOCK_CODES = 2048;

        private class FlashMap
        {
            public static uint Address_Start = 56320;
            public static uint Value_Start = 60416;
            public static uint Fill_End = 62463;
            public static uint Limit;
        }
    }
}
