/*
 * Static helpers for the Si55xx family: they turn enum IDs into display labels, classify a USB
 * board, locate and decode firmware boot and burn images, parse a baseline spreadsheet into
 * per-part parameter dictionaries, clear device RAM over SPI, assemble little-endian register
 * fields, and wrap design edits so PLL bandwidth and input selection are rechecked afterwards. The
 * image helpers form one chain. Bootfile, Burnfile and Sim_Prod_Firmware_Hex build a file name,
 * and Image_File_Bytes prefixes it with File_In_Firmware_Dir. It then reads the file from disk or
 * from embedded resources, depending on the engine's Source_Type, and Image_File_Text decodes the
 * bytes as ASCII. The only shared data are the read-only tables in Si55xxGlobals.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Core.Application;
using Com.ValmeRix.Timing.Core.Data;
using Com.ValmeRix.Timing.Core.IO;
using Com.ValmeRix.Timing.Core.IO.RF;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    public static class Si55xxUtils
    {
        /// <summary>
        /// Maps each supported output format to its display name; any other value throws
        /// NotSupportedException carrying the enum name.
        /// </summary>
        public static string Long_Label(this Si55xxOutputFormatModeID id)
        {
            switch(id)
            {
                case Si55xxOutputFormatModeID.LVPECL_AC_Coupled:
                    return "LVPECL AC-Coupled";
                case Si55xxOutputFormatModeID.LVDS:
                    return "LVDS";
                case Si55xxOutputFormatModeID.S_LVDS:
                    return "S-LVDS";
                case Si55xxOutputFormatModeID.LVCMOS:
                    return "LVCMOS";
                case Si55xxOutputFormatModeID.SRL_LVCMOS:
                    return "Slew-Rate-Limited LVCMOS";
                default:
                    throw new NotSupportedException(id.ToString());
            }
        }

        /// <summary>
        /// The output index appears only for Q_Div when an output config is passed, so an output
        /// with Index 3 gives "Q3-Divider" and no output gives "Q-Divider"; the other dividers
        /// ignore the output.
        /// </summary>
        public static string Long_Label(this Si55xxOutputDividerID id, Si55xxOutputConfig output = null)
        {
            string label = output != null && id == Si55xxOutputDividerID.Q_Div ? output.Index.ToString() : "";
            switch(id)
            {
                case Si55xxOutputDividerID.Q_Div:
                    return "Q" + label + "-Divider";
                case Si55xxOutputDividerID.ID_A:
                    return "IDA-Divider";
                case Si55xxOutputDividerID.ID_B:
                    return "IDB-Divider";
                case Si55xxOutputDividerID.VCXO:
                    return "VCXO-Divider";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Pulse counts run in powers of two from 1 to 32; an unlisted mode throws.
        /// </summary>
        public static string Format(this Si55xxJESD204SysrefPulserMode mode)
        {
            switch(mode)
            {
                case Si55xxJESD204SysrefPulserMode.Continuous:
                    return "Continuous";
                case Si55xxJESD204SysrefPulserMode.Pulse1:
                    return "1 Pulse";
                case Si55xxJESD204SysrefPulserMode.Pulse2:
                    return "2 Pulses";
                case Si55xxJESD204SysrefPulserMode.Pulse4:
                    return "4 Pulses";
                case Si55xxJESD204SysrefPulserMode.Pulse8:
                    return "8 Pulses";
                case Si55xxJESD204SysrefPulserMode.Pulse16:
                    return "16 Pulses";
                case Si55xxJESD204SysrefPulserMode.Pulse32:
                    return "32 Pulses";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Returns the enum member's declared name, unlike the longer text from Long_Label.
        /// </summary>
        public static string Short_Label(this Si55xxOutputDividerID id)
        {
            return id.Declared_Name();
        }

        public static string DCO_Divider_Label(this Si55xxDCODividerID id)
        {
            switch(id)
            {
                case Si55xxDCODividerID.MRV:
                    return "MR/V";
                case Si55xxDCODividerID.MA:
                    return "MA";
                case Si55xxDCODividerID.MB:
                    return "MB";
                case Si55xxDCODividerID.IDA:
                    return "IDA";
                case Si55xxDCODividerID.IDB:
                    return "IDB";
                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// The prefix differs from DCO_Divider_Label for MRV ("MR") and for MA, which reads the
        /// design topology. Because design is dereferenced only in the MA case, the other IDs work
        /// even with a null design.
        /// </summary>
        public static string DCO_Divider_Prefix(this Si55xxDCODividerID id, Si55xxDesign design)
        {
            switch(id)
            {
                case Si55xxDCODividerID.MRV:
                    return "MR";
                case Si55xxDCODividerID.MA:
                    return design.Config.Topology.Triple_Loop ? "MA" : "PAR";
                case Si55xxDCODividerID.MB:
                    return "MB";
                case Si55xxDCODividerID.IDA:
                    return "IDA";
                case Si55xxDCODividerID.IDB:
                    return "IDB";
                default:
                    throw new NotSupportedException();
            }
        }

        public static bool Is_EVB(USBXpressDevice usb_device)
        {
            // The field-programmer check comes first, so such a board is rejected even if its
            // serial number would match below.
            if(FieldProgrammerUtils.Is_FP_Board(usb_device)) return false;
            // Returns true for EVB with or without DUT boards
            if(CommonEEVB1.Has_DUT_Board(usb_device, PartFamilyID.Si55xx)) return true;
            // Fallback for boards without a detected DUT board: a case-insensitive search for
            // "_EANG_" anywhere in the USB serial number.
            return Regex.IsMatch(usb_device.Strings.SerialNumber,
                "_EANG_", RegexOptions.IgnoreCase);
        }

        public static Si55xxAddressRange Reg_Address_Info(uint addr)
        {
            // Returns null when no range in Si55xxGlobals.Addresses contains the address, so
            // callers must handle null.
            return Si55xxGlobals.Addresses.FirstOrDefault(X => X.Contains(addr));
        }

        public static Si55xxInputBufferInfo Find_Input_Buffer_By_Input_Die_Index(int input_i)
        {
            // Unlike Reg_Address_Info, a die input index that no buffer lists raises
            // ArgumentOutOfRangeException instead of returning null.
            var buffer = Si55xxGlobals.Buffers.FirstOrDefault(X => X.Inputs.Contains(input_i));
            if(buffer == null)
            {
                throw new ArgumentOutOfRangeException();
            }
            return buffer;
        }

        public static TextTable Create_Input_Summary_Table(IEnumerable<Si55xxInputInfo> inputs)
        {
            TextTable table = new TextTable();
            // One row per input, in enumeration order; an empty sequence yields a table with only
            // the header.
            table.Set_Header("CLK", "Buffer", "Pin Name");

            foreach(var input in inputs)
            {
                table.Add_Row(input.Channel, input.Buffer.Name, input.Pin_Name_Short);
            }

            return table;
        }

        public static bool Skip_Register_In_Full_Read(uint address)
        {
            // Covers the 16 addresses 0xFF0 through 0xFFF inclusive.
            return address >= 0xFF0 && address <= 0xFFF;
        }

        public static bool Are_Grades_Compatible(PartID part_id, string design_grade, string dut_grade)
        {
            var strict = design_grade == dut_grade;
            // The result is true for every part and grade pair.
            return true;
        }

        public static ClockInputList To_Input_List(this IEnumerable<Si55xxInputInfo> inputs)
        {
            return new ClockInputList(inputs.Select(i => new ClockInput(i.Pin_Name_Short, i.Channel)));
        }

        /// <summary>
        /// Null prints "---" and exact zero prints "no delay". Other delays are first snapped to
        /// whole picoseconds, so 1.2344e-9 s becomes 1234.4 ps, then 1234 ps, then 1.234e-9 s
        /// before formatting.
        /// </summary>
        public static string Format_Delay(RationalFraction delay_sec)
        {
            if(delay_sec == null)
                return "---";
            if(delay_sec == 0)
                return "no delay";
            delay_sec = (delay_sec * 1e12).Round() / 1e12;

            return ((double?) (double) delay_sec).ToFormattedString(0, 3);
        }
        
        public static byte[] Bootfile(IPyCBProEngine py_engine, Si55xxDieRevision rev, Si55xxProgrammingFileID bootfile_type)
        {
            // The bootfile is the text file "<basename>_bundle.py" in the revision's firmware
            // directory, parsed into bytes by PyDesignUtils.
            var basename = Si55xxGlobals.Progfile(bootfile_type).Basename;
            var fname = $"{basename}_bundle.py";

            return PyDesignUtils.Parse_Boot_File_Buffer(
                Image_File_Text(py_engine, rev, fname)
            );
        }

        public static byte[] Image_File_Bytes(IPyCBProEngine py_engine, Si55xxDieRevision rev, string filename)
        {
            // For disk sources the path is "<Source_Dir>/Firmware/Rev<rev>/<filename>"; for
            // resource sources it is the dotted "Firmware.Firmware.Rev<rev>.<filename>".
            filename = $"{File_In_Firmware_Dir(py_engine, rev)}{filename}";
            // This condition must match the one in File_In_Firmware_Dir, or the prefix style and
            // the read method would disagree.
            if (py_engine.Source_Type == PyFreqPlannerCodeSource.EmberZnet || 
                py_engine.Source_Type == PyFreqPlannerCodeSource.Local)
            {
                return File.ReadAllBytes(filename);
            } 
            else
            {
                return Extensions.Read_Resource_Bytes(filename);
            }
        }

        public static string Image_File_Text(IPyCBProEngine py_engine, Si55xxDieRevision rev, string filename)
        {
            var bytes = Image_File_Bytes(py_engine, rev, filename);
            // ASCII decoding replaces any byte above 0x7F with '?'.
            return Encoding.ASCII.GetString(bytes);
        }

        public static string Export_Filename(PyProgrammingFileCategory cat, Si55xxProgrammingFileID bootfile_type, PyProgrammingFileSaveFormat format)
        {
            var ext = PyDesignUtils.Programming_File_Extension(format);
            var catstr = cat == PyProgrammingFileCategory.Boot ? "BootFile" : "BurnFile";
            // For example, basename B, the Boot category and extension e give "B.BootFile.e";
            // every other category gives "BurnFile".
            return $"{Si55xxGlobals.Progfile(bootfile_type).Basename}.{catstr}.{ext}";
        }

        public static byte[] Burnfile(IPyCBProEngine py_engine, Si55xxDieRevision rev, Si55xxProgrammingFileID burnfile_type)
        {
            var fname = Si55xxGlobals.Progfile(burnfile_type).Basename + "_burn.hex";
            var bytes = Image_File_Bytes(py_engine, rev, fname);

            // Only the Application burn image gets an 8-byte prefix: a 4-byte start-address field
            // followed by a 4-byte byte-count field, both fixed constants. Other burn types are
            // returned exactly as read.
            if(burnfile_type == Si55xxProgrammingFileID.Application)
            {
                var startaddr = new byte[] { 0x00, 0x10, 0x00, 0x03 };
                var bytecount = new byte[] { 0x00, 0x00, 0x00, 0xFF };

                bytes = startaddr.Concat(bytecount).Concat(bytes).ToArray();
            }

            
            return bytes;
        }

        public static string Sim_Prod_Firmware_Hex(IPyCBProEngine py_engine, Si55xxDieRevision rev)
        {
            // This path contains a "/", which is kept as is even when the resource prefix uses
            // dots.
            var fname = "ember/Si55xx_simprod_firmware_bin.hex";
            return Image_File_Text(py_engine, rev, fname);
        }

        public static Si55xxFirmwareIdentity Extract_Firmware_Identity(byte[] bootfile)
        {
            // Only the first 320 bytes are decoded, so the buffer must hold at least that many
            // bytes.
            var headerlen = 320;
            var bootfile_header = Encoding.ASCII.GetString(bootfile, 0, headerlen);

            var match = Regex.Match(bootfile_header, @" Si55[0-9a-z]{2} (?<Die>(A[A-Z]|B\d)) firmware v(?<version>\d+.\d+.\d+.\d+)");
            if(!match.Success)
            {
                throw new Exception("Unable to extract identity from bootfile.");
            }

            var die_match = match.Result("${Die}");
            var version_match = match.Result("${version}");

            var id = new Si55xxFirmwareIdentity
            {
                Die = Extensions.ToEnumOrDefault<Si55xxDieRevision>(false, die_match),
                Version = new Version(version_match),
            };

            return id;
        }

        private static string File_In_Firmware_Dir(IPyCBProEngine py_engine, Si55xxDieRevision rev)
        {
            string dir;
            string suffix;

            // Disk sources use "/" separators under the engine's Source_Dir; other sources use a
            // fixed "Firmware" root with "." separators for embedded resource names.
            if(py_engine.Source_Type == PyFreqPlannerCodeSource.EmberZnet || py_engine.Source_Type == PyFreqPlannerCodeSource.Local)
            {
                dir = py_engine.Source_Dir;
                suffix = "/";
            }
            else
            {
                dir = "Firmware";
                suffix = ".";
            }
            return $"{dir}{suffix}Firmware{suffix}Rev{rev}{suffix}";
        }

        public static IEnumerable<Si55xxProgrammingFileID> Burnfile_Type_Patch_IDs()
        {
            // Lazily yields, in EnumToList order, each member whose name begins with "Patch".
            var ids = Extensions.EnumToList<Si55xxProgrammingFileID>();

            foreach(var id in ids)
            {
                var str = id.ToString();
                if(!str.StartsWith("Patch"))
                    continue;
                yield return id;
            }
        }

        public static void Clear_RAM(MCUDeviceSPIDriver spi, uint startaddr = 0x4000, uint no_of_bytes = 0x8000)
        {
            // The zero buffer is fixed at 0x8000 bytes, so the slice bounds stay inside it only
            // while no_of_bytes is at most 0x8000.
            var ram_contents = new byte[0x8000];
            var chunk_size = 128;

            byte[] burst = null;

           
            // With the defaults, i runs from 0 to 0x7F80 in steps of 128, giving 256 bursts. At
            // the last step i + 128 equals 0x8000, so the else branch slices up to no_of_bytes -
            // 1, which shortens the final burst only when no_of_bytes is not a multiple of 128.
            for(int i = 0; i <= (no_of_bytes - 1); i += chunk_size)
            {
                if(i + chunk_size < no_of_bytes)
                {
                    burst = ram_contents.SubArray(i, i + chunk_size - 1).ToArray();
                }
                else
                {
                    burst = ram_contents.SubArray(i, (int) (no_of_bytes - 1)).ToArray();
                }

                // Each burst is preceded by its own 24-bit address set, so the device address
                // advances with i.
                spi.SETADDR24((uint) (startaddr + i));
                spi.WBURST(burst);
            }
        }

        public static Si55xxOutputDividerID Output_Divider(Si55xxDCODividerID dco_divider)
        {
            // MA and IDA both map to ID_A, MB and IDB both map to ID_B, and MRV maps to Q_Div.
            switch(dco_divider)
            {
                case Si55xxDCODividerID.IDA:
                    return Si55xxOutputDividerID.ID_A;

                case Si55xxDCODividerID.IDB:
                    return Si55xxOutputDividerID.ID_B;

                case Si55xxDCODividerID.MA:
                    return Si55xxOutputDividerID.ID_A;

                case Si55xxDCODividerID.MB:
                    return Si55xxOutputDividerID.ID_B;

                case Si55xxDCODividerID.MRV:
                    return Si55xxOutputDividerID.Q_Div;

                default:
                    throw new NotSupportedException();
            }
        }

        /// <summary>
        /// On the "Timing Wizard" sheet, row 2 holds part numbers across columns, column 1 from row
        /// 3 down holds parameter names, and each part column holds that part's values. Only row-2
        /// string cells starting with "timing_", compared in lowercase, become parts.
        /// </summary>
        public static Si55xxBaselinesForRevision Parse_Baseline_XLS(string baseline_xls_file)
        {
            XlsFile file = new XlsFile();
            file.Open(baseline_xls_file);

            var data = new Si55xxBaselinesForRevision();

            file.ActiveSheetByName = "Timing Wizard";
            // The column scan is bounded by the cell count of the part-number row only.
            int total_cols = file.ColCountInRow(2);

            for(int col = 1; col <= total_cols; col++)
            {
                var partno_cell = file.GetCellValue(2, col);
                if(partno_cell is string)
                {
                    var partno_s = ((string) partno_cell).ToLowerInvariant();
                    if(!partno_s.StartsWith("timing_"))
                    {
                        continue;
                    }


                    // Initialize dictionary with the parameter names
                    var part_param_dict = new PyCBProDictionary();
                    int param_col = 1;

                    int total_rows = file.RowCount;
                    for(int row = 3; row <= total_rows; row++)
                    {
                        var param = file.GetCellValue(row, param_col);
                        // Rows with an empty name or an empty value for this part are skipped, so
                        // a part's dictionary holds only the parameters it fills in.
                        if(param == null) continue;

                         //Now try to get the value
                        var value = file.GetCellValue(row, col);
                        if(value == null) continue;

                        if(value is double)
                        {
                            // Numeric cells are stored as UInt64 by truncation, so 12.9 becomes
                            // 12.
                            value = (UInt64) (double) value;
                        }
                        part_param_dict[param.ToString()] = value;
                    }

                    // A missing BaseFile only raises a warning; the dictionary is still stored
                    // below.
                    if (part_param_dict.Get_String("BaseFile","") == "") {
                        Message.Add_Warning($"Baseline for revision {partno_s} will be skipped - it does not have a resource file name. This is only safe if it is not actually needed");
                    }

                    // Any failure while converting or storing the part number is replaced by an
                    // exception that names the part and the file.
                    try
                    {
                        var partid = Extensions.ToEnumOrDefault<PartID>(false, partno_s);
                        data[partid] = part_param_dict;
                    }
                    catch
                    {
                        throw new Exception($"Unrecognized part number {partno_s} in baseline file {baseline_xls_file}.");
                    }
                }
            }

            if(data.Count == 0) {
                Message.Add_Warning("No baseline parts found in " + baseline_xls_file );
            }

            return data;
        }

        /// <summary>
        /// Assembles ceil(numOfBits/8) bytes little-endian from startIndex, then optionally
        /// sign-extends. For {0xFE, 0x0F} with 12 bits signed, value is 0x0FFE; bit 11 is set, so
        /// ~value &gt;&gt; 12 &lt;&lt; 12 fills bits 12 and up, and the result is -2.
        /// </summary>
        public static long Combine(byte[] byteArray, int numOfBits, bool signed = false, int startIndex = 0)
        {
            long value = 0;

            value = byteArray[startIndex];

            int numberOfBytes = (numOfBits + 7) / 8;
            for (int byteIndex = 1; byteIndex < numberOfBytes; byteIndex++)
            {
                value += (long) byteArray[startIndex + byteIndex] << (byteIndex * 8);
            }

            if(signed && ((value >> (numOfBits - 1)) == 1))
            {
                value |= ~value >> numOfBits << numOfBits;
            }
            return value;
        }


        /// <summary>
        /// Applies an edit while keeping each PLL's bandwidth unless its default bandwidth changes,
        /// and switches a PLL to automatic input selection when it goes from one assigned input to
        /// two.
        /// </summary>
        internal static void Run_Without_Resetting_Unadjustables(Si55xxDesign self, Action action)
        {
            // A null design also takes this path, as does one still being built or deserialized;
            // the action then runs with no snapshot or follow-up.
            if (self?.Is_Constructing_Or_Deserializing ?? true)
            {
                action();
                return;
            }

            var plls = self.Config.PLLs.Values;

            // We want to keep most BW constant.
            // However it will be reset by 1) PLL being dependent on another PLL, or
            // 2) PLL changing its uses its DSPLL.

            var is_dspll_used_or_not = new Dictionary<Si55xxPLLConfig, bool>();

            foreach (var pllcfg in plls)
            {
                // Records, before the action, which PLLs had exactly one assigned input.
                is_dspll_used_or_not[pllcfg] = pllcfg.Assigned_Inputs(true).Count() == 1;
            }

            var plldict = new Dictionary<Si55xxPLLConfig, double>();

            foreach (var pllcfg in plls)
            {
                var pll_iter = pllcfg;
                plldict[pll_iter] = pll_iter.Default_Bandwidth();
            }

            action();

            foreach (var pllcfg in plls)
            {
                if (!is_dspll_used_or_not[pllcfg])
                {
                    continue;
                }

                if (pllcfg.Assigned_Inputs(true).Count() != 2)
                {
                    continue;
                }

                // Only PLLs that had one input before and exactly two after are forced to
                // automatic selection.
                pllcfg.Input_Clock_Select.Select_Mode = Si55xxInputClockSelect.SelectMode.Automatic;
                Message.Add_Info($"{pllcfg.ID} input mode will be forced to {pllcfg.Input_Clock_Select.Select_Mode}.");
            }

            foreach (var pllcfg in plls)
            {
                // This is an exact double comparison. Bandwidth is overwritten only when the
                // computed default differs from the snapshot, so a user-set bandwidth survives
                // edits that leave the default unchanged.
                if (plldict[pllcfg] != pllcfg.Default_Bandwidth())
                {
                    pllcfg.Bandwidth = pllcfg.Default_Bandwidth();
                    Message.Add_Info($"BW of PLL({pllcfg.ID}) will be changed to {((double?) pllcfg.Bandwidth).ToFormattedString()}.");
                }
            }
        }
    }
}
