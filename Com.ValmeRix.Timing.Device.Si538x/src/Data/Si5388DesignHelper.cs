/*
 * Supplies the Si5388 parts of a 1PPS firmware design: fixed bootloader and firmware resource
 * names, no DSR resource, and a fixed bootloader spec. It derives the 1PPS MB divider from plan
 * divider M_Outer[1] as an integer numerator over 2^31, and a DCO scale from that numerator. The
 * config script goes into the flash region from FlashRegion.Start to FlashRegion.End as
 * consecutive 4-byte records. While room remains, a zero record follows the last one.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Si538xFlashBuilder = A.FirmwareImage;
using WriteCommand = A.RegisterScriptWrite;


namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
    public class Si5388DesignHelper: Si538xFirmware1ppsDesignHelper
    {
        public Si5388DesignHelper(Si538xDesign design): base(design) {}

        public override bool Show_Export_Flash_Contents_Options { get { return true; } }

        public override bool Skip_Firmware { get { return false; } } 

        public byte DCO_Scale_MB
        {
            // The numerator ratio is an integer division done before the logarithm. A numerator 3
            // times MB_NUM_MIN gives floor(log2 3) + 6 = 7.
            get { return (byte) (Math.Floor(Math.Log((double) (MB_NUM / MB_NUM_MIN), 2)) + 6); }
        }

        public UInt64 MB_NUM_MIN
        {
            // Evaluated in double, this is 1289.0625 * 2^31 = 2768240640000, and that value
            // converts exactly.
            get { return (UInt64) (1.32E+10 * Math.Pow(2, 31) / 1.024E+07); }
        }

        public UInt64 MB_NUM
        {
            get { return (UInt64) One_PPS_MB.N; }
        }

        public SimpleDivider One_PPS_MB { get { return Calc_One_PPS_MB(Design.Plan); } }

        public override bool Embedded_Firmware_Only { get { return false; } }

        public string Pad_Power_IO_Programming_Explain
        {
            get
            {
                return "PAD_POWER IO voltage must be programmed to be compatible with PAD_POWER supply voltage before installing Si5388 on PCB.";
            }
        }

        public string Base_I2C_Address_Programming_Explain
        {
            get
            {
                return "I2C_BASE_AD[3:0] bits will reset to zero if Si5388 loses power.  "+
                    "If you use this I2C address mode, you will be expected to provide power and/or logic levels required to re-configure I2C_BASE_AD[3:0] bits after reset.  " +
                    "\n\n"+
                    "A simpler approach is to use I2C_BASE_AD[3:0] = 1'b0 always.";
            }
        }

        protected override string Bootloader_Resource_Filename {  get { return "Bootloader_5388_B1_v1.0" + Firmware_File_Extension; } }

        protected override string DSR_Resource_Filename {  get { return null; } }

        protected override bool Include_Config_Load_Writes_In_Flash_Config_Script {  get { return false; } }

        public static SimpleDivider Calc_One_PPS_MB(RationalFraction mb)
        {
            UInt64 denom = (UInt64)Math.Pow(2, 31);
            // The denominator is fixed at 2^31. The numerator comes from combining 2^31 with mb
            // through the RationalFraction helpers and converting the result to an integer. MB_NUM
            // reads this numerator.
            return new SimpleDivider(RationalFraction.MZ(RationalFraction.OA(denom), mb).QZ().ToInteger(), denom);
        }

        public static SimpleDivider Calc_One_PPS_MB(Si538xFreqPlan plan)
        {
            return Calc_One_PPS_MB(plan.M_Outer[1]);
        }

        public override Si538xFirmwareSpecification Firmware_Spec()
        {
            Si538xFirmwareDesignHelper fw = Design.FW;
            // The base spec is used unless Design.FW exists and reports embedded-only firmware. In
            // that case the release comes from the design's configuration instead.
            bool embedded_only = fw != null && fw.Embedded_Firmware_Only;
            if (!embedded_only)
            {
                return base.Firmware_Spec();
            }
            return Design.Config.FW.Firmware_Embedded_Release;
        }

        public override Si538xFirmwareSpecification Bootloader_Spec()
        {
            return new Si538xFirmwareSpecification(Si538xFirmwareType.Production, 1, 0, 0x01FA);
        }
                
        protected override string Firmware_Resource_Filename(Si538xFirmwareSpecification fw_release)
        {
            return "PROD_5388_B1_" + fw_release.Filename_String + Firmware_File_Extension;
        }

        protected override void Add_Config_Script_To_Flash(Si538xFlashBuilder fw, IList<WriteCommand> script)
        {
            uint addr = FlashRegion.Start;
            if (!fw.Has_Data_At_Address(addr))
            {
                // The pre-fill reserves 4 bytes per write, plus 4 for the zero record when the
                // count stays below FlashRegion.End. For example, 10 writes fill 44 bytes, 253952
                // through 253995.
                int c4s4_size = script.Count * 4;
                if (c4s4_size < FlashRegion.End)
                {
                    c4s4_size += 4;
                }
                fw.Fill_Data(addr, (uint)(((UInt64)addr) + (UInt64)c4s4_size - 1), 0x00);
            }
            foreach (WriteCommand w in script)
            {
                // The bound is checked before each record, so records already placed stay in the
                // image when the exception is thrown.
                if (addr > FlashRegion.End)
                {
                    throw new Exception("Config script has exceeded the flash per default flash map allocation.  Change flash map layout to accomodate more codes.");
                }
                byte[] bytes = ByteConverter.To_Bytes((ushort) w.Address);

                // The two address bytes are stored in the reverse order of the To_Bytes output.
                // The value follows, then a zero pad byte, making 4 bytes per record.
                fw.SetByte(addr, bytes[1]);
                fw.SetByte(addr + 1, bytes[0]);
                fw.SetByte(addr + 2, w.Value);
                fw.SetByte(addr + 3, 0x00);
                addr += 4;
            }
            // A record of four zero bytes marks the end of the script, but only when it starts
            // below FlashRegion.End.
            if (addr < FlashRegion.End)
            {
                for (int i = 0; i < 4; i++)
                {
                    fw.SetByte((uint)(((UInt64)addr) + (UInt64)i), 0x00);
                }
            }
        }
        
        private class FlashRegion
        {
            public static uint Origin;
            public static uint End = 260095;
            public static uint Start = 253952;
        }
    }
}
