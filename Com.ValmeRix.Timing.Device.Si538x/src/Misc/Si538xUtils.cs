/*
 * Static helpers for the Si538x clock-device family: enum-to-text conversions, decoding
 * part-number bytes read from a device, lookups in the global part registries, grade selection and
 * compatibility rules, phase-delay capability rules, and several report generators. The methods
 * hold no state of their own and mostly read the shared part tables in TimingDeviceGlobals and
 * Si538xGlobals. Most report methods build a fresh Si538xDesign per part and revision, then add
 * rows whose cell order must match the header. The phase-delay checks form a chain:
 * Supports_Enhanced_Phase_Delay calls Supports_Phase_Delay, which calls
 * Static_Phase_Delay_Support.
 */
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.CodeGen;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Si538xCalType = Com.ValmeRix.Timing.Device.Si538x.Data.InnerLoopCalibration;
using PartGrade = Com.ValmeRix.Timing.Device.Si538x.Data.Si5388GradeID;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    /// <summary>
    /// This is a utility class that has a number of functions that we found useful
    /// when getting the GUI up and running.
    /// </summary>
    public static partial class Si538xUtils
    {
        #region ToString methods
       /// <summary>
        /// Returns a string that represents the current voltage swing mode.
        /// </summary>
        /// <param name="mode">The current voltage swing mode.</param>
        /// <returns>The voltage swing mode.</returns>
        public static String ToString(Si538xVoltageSwingMode mode)
        {
            // Maps each swing mode to fixed display text. Any enum value outside the four listed
            // cases reaches the default branch and throws a plain Exception instead of returning
            // text.
            switch (mode)
            {
                case Si538xVoltageSwingMode.High:
                    return "High swing, e.g. 3.3V, using 2VPP";
                case Si538xVoltageSwingMode.RailToRail:
                    return "Rail-to-rail, equal to VDDO, which must be 1.8, 2.5 or 3.3V";
                case Si538xVoltageSwingMode.Normal:
                    return "Normal, e.g. 3.3V, without high-swing";
                case Si538xVoltageSwingMode.None:
                    return "None";
                default:
                    throw new Exception("Impossible Si538xVoltageSwingMode in switch statement.");
            }
        }

        /// <summary>Returns a string that represents the current XTAL mode.</summary>
        /// <param name="xtal">The XTAL mode.</param>
        /// <returns>The XTAL mode.</returns>
        public static String ToString(
            Si538xXTALMode xtal)
        {
            // Follows the same pattern as the swing-mode overload: the four named modes and None
            // map to their display names, and any other value throws.
            switch (xtal)
            {
                case Si538xXTALMode.LTE:
                    return "LTE";
                case Si538xXTALMode.LTE204B:
                    return "LTE204B";
                case Si538xXTALMode.WiMax:
                    return "WiMax";
                case Si538xXTALMode.Custom:
                    return "Custom";
                case Si538xXTALMode.None:
                    return "None";
                default:
                    throw new Exception("Impossible Si538xXTALMode in switch statement.");
            }
        }
        #endregion
       /// <summary>Device-specific register dump for customer design report.</summary>
        public static String Customer_Settings_Dump(LineOutputFormat format, Si538xDesign design, IEnumerable<DUTSetting> settings)
        {
            // The export is computed once, up front. It decides which of the caller's settings
            // appear, because only names present in its Settings list are written.
            DUTRegistersAndSettingsExport registers_and_settings = design.Export_Registers_And_Settings_For_Customer_Design_Report();
            LineOutputBuilder sb = new LineOutputBuilder(format: format);
            // There are four columns: register location, customer-facing name, plain value, and
            // the register map's hex form of that value.
            sb.Add_Header("Register Name", "Customer Setting Name", "Value", "Register Value");
            // Rows follow the order of the caller's settings, not the export order. Each
            // membership test scans the whole export list, so the cost grows with the product of
            // both list sizes.
            foreach (DUTSetting setting in settings)
            {
                if (registers_and_settings.Settings.Any(x => x.Name == setting.Name))
                {
                    String name = design.Reg_Map.Location(setting.Name);
                    String name2 = setting.Customer_Display_Name;
                    String value1 = setting.Value.ToString();
                    String value2 = design.Reg_Map.Format_Value_As_Hex(setting.Name, setting.Value);
                    sb.Add(name, name2, value1, value2);
                }
            }
            // Finish comes before ToString here, as in every LineOutputBuilder report in this
            // class.
            sb.Finish();
            return sb.ToString();
        }

        /// <summary>Converts lower and higher byte to part name.</summary>
        /// <param name="lo_byte">Lower byte</param>
        /// <param name="hi_byte">Higher byte</param>
        /// <returns>Part name</returns>
        public static String Decode_DEVICE_PN_BASE_To_Part_Name(byte lo_byte, byte hi_byte)
        {
            // Each nibble is treated as one decimal digit, high byte first. For example, hi 0x53
            // and lo 0x88 give 5*1000 + 3*100 + 8*10 + 8 = 5388, returned as "Si5388". A nibble
            // above 9 is not rejected: it simply adds its value times its place weight.
            int pn_base = (hi_byte >> 4) * 1000 + (hi_byte & 0x0F) * 100 + (lo_byte >> 4) * 10 + (lo_byte & 0x0F);
            return "Si" + pn_base.ToString();
        }

        /// <summary>Converts lower and higher byte to part id.</summary>
        /// <param name="lo_byte">Lower byte</param>
        /// <param name="hi_byte">Higher byte</param>
        /// <returns>Part name</returns>
        public static PartID Decode_DEVICE_PN_BASE_To_PartID(byte lo_byte, byte hi_byte)
        {
            // Any failure, including a decoded name that HASH_Parse_Enum cannot match to a PartID,
            // is swallowed and reported as PartID.None. Callers must therefore test for None
            // rather than catch an exception.
            try
            {
                String part_name = Decode_DEVICE_PN_BASE_To_Part_Name(lo_byte, hi_byte);
                PartID part_id = part_name.HASH_Parse_Enum<PartID>();
                return part_id;
            }
            catch
            {
                return PartID.None;
            }
        }
        /// <summary>Returns the architecture ID given a part.</summary>
        /// <param name="part_id">Part ID.</param>
        /// <returns>Architecture ID</returns>
        public static Si538xArchID Architecture(PartID part_id)
        {
            // Part returns null both for unregistered IDs and for registered parts that are not
            // Si538xPart. Either case maps to Unknown here.
            Si538xPart part = Part(part_id);
            if (part == null)
            {
                return Si538xArchID.Unknown;
            }
            return part.Arch_ID;
        }

        /// <summary>Returns True if the associated MCU pin is HI, otherwise False.</summary>
        public static bool MCU_Pin_Is_High(Si538xAPI api, Si538xPinID pin_id)
        {
            // Finds the pad for this API's part and pin, then reads that pad's data-in readback
            // setting from the device. It tests only the bit at pad.Bit; the other bits of the
            // value read are ignored.
            Si538xPad.DesignPin pad = Si538xPad.Find_Pad(api.Part_ID, pin_id);
            uint pin_mcu_pinetc = (uint)api.DUT.Read_Setting(pad.PADx_DIN_RD_Setting);
            bool is_high = pin_mcu_pinetc.ValueAtBitIsSet(pad.Bit);
            return is_high;
        }

        /// <summary>Returns the <see cref="Part"/>for the <see cref="PartID"/>.</summary>
        /// <param name="part_id">A registered <see cref="PartID"/>.</param>
        /// <returns>The matching <see cref="Part"/>, otherwise null.</returns>
        public static Si538xPart Part(PartID part_id)
        {
            Part part;
            // TryGetValue leaves part null when the ID is missing. The as cast also yields null
            // when the registered part is some other class, so both cases return null without
            // throwing.
            TimingDeviceGlobals.Parts.TryGetValue(part_id, out part);
            return part as Si538xPart;
        }

        /// <summary>Returns the grade from the design and plan grade.</summary>
        public static Si538xDeviceGradeInfo Grade(Si538xDesign design, PlanGrade plan_grade)
        {
            // A part with a single grade returns it without any check on reference, location, pad
            // power or plan grade.
            if (design.Part.Grades.Count() == 1)
            {
                // Industrial-only parts.
                return design.Part.Grades.First();
            }

            // Specific on Ref_Loc
            var grades = design.Part.Grades.Where(x => x.Ref_ID == design.Config.XA_XB.Reference_ID &&
                                                       x.Ref_Loc == design.Config.XA_XB.Location_ID && 
                                                       x.Is_Pad_Power_IO_Match(design));
            // The query is lazy, so Count and First each re-run the filter over the part's grades.
            // When exactly one grade matches the XA/XB reference ID, the reference location and
            // the pad power/IO, that grade wins without plan_grade being considered.
            if (grades.Count() == 1)
            {
                return grades.First();            
            }    

            // Then for plan_grade.
            grades = grades.Where(x => x.Plan_Grade == plan_grade);
            // The plan-grade filter narrows the set that is already filtered. If the first filter
            // matched nothing, this step also ends in the exception, and so do two or more grades
            // that share the same plan grade.
            if (grades.Count() != 1)
            {
                throw new ApplicationException($"Could not determine Grade for '{design.Part_Name}' and '{plan_grade}' grade.");
            }
            return grades.First();            
        }

        /// <summary>Returns a list of Grade strings for ToString.</summary>
        public static string[] All_Grade_Letters_For_Part(PartID part_id)
        {
            // Indexes the registry directly, so an unregistered part_id fails with the indexer's
            // exception rather than returning an empty array. The letters keep the order of the
            // part's Grades collection.
            var grades = Si538xGlobals.Parts[part_id].Grades;
            return grades.Select(x => x.Grade).ToArray();
        }

        /// <summary>Returns 1 of the General Purpose Grade Letters.</summary>
        /// <param name="design">Must be a General Purpose design.</param>
        /// <param name="plan_grade">Proposed plan grade.</param>
        /// <returns>Return Grade value.</returns>
        public static String General_Purpose_Grade_Letter(Si538xDesign design, PlanGrade plan_grade)
        {
            // Passes the design's current XA/XB location explicitly. Any call that omits the third
            // argument binds here, so a null location reaches the overload below only when null is
            // passed explicitly.
            return General_Purpose_Grade_Letter(design, plan_grade, new Si538xXAXBConfig.LocationID?(design.Config.XA_XB.Location_ID));
        }

        /// <summary>Returns 1 of the General Purpose Grade Letters.</summary>
        /// <param name="design">Must be a General Purpose design.</param>
        /// <param name="plan_grade">Proposed plan grade.</param>
        /// <param name="ref_loc">Ref location or null if a don't care.</param>
        /// <returns>Return Grade value.</returns>
        public static String General_Purpose_Grade_Letter(Si538xDesign design, PlanGrade plan_grade, Si538xXAXBConfig.LocationID? ref_loc = null)
        {
            // Only grades with non-volatile calibration that match the location, the plan grade
            // and the pad power/IO are considered. Exactly one must remain; otherwise an exception
            // names the design, the location and the plan grade.
            var grades = design.Part.Grades.Where(x => x.Ref_Loc == ref_loc && x.Plan_Grade == plan_grade && x.Cal == Si538xCalType.NonVolatile && x.Is_Pad_Power_IO_Match(design));
            if (grades.Count() != 1)
            {
                throw new Exception($"Could not determine Grade for '{design.Config.Design_Name}' and '{ref_loc}/{plan_grade}' grade, pad power and IO supply.");
            }
            return grades.First().Grade;
        }

        /// <summary>Returns all allowed Grade Letters for General design.</summary>
        /// <param name="design">Must be a General Purpose design.</param>
        /// <returns>Return Grade value.</returns>
        public static IEnumerable<String> General_Purpose_Grade_Letters(Si538xDesign design)
        {
            // Uses the same base filter as the single-letter overload but without the plan grade,
            // so several letters can come back. The result is a lazy sequence that is re-evaluated
            // each time the caller enumerates it.
            var grades = design.Part.Grades.Where(x => x.Cal == Si538xCalType.NonVolatile && x.Ref_Loc == design.Config.XA_XB.Location_ID && x.Is_Pad_Power_IO_Match(design));
            // Narrows by Si5388 grade only when the design has an Si5388 section and its
            // configured grade is not None. Otherwise the Si5388 grade plays no part.
            if (design.Si5388 != null && design.Config.Si5388.Grade != PartGrade.None)
            {
                grades = grades.Where(x => x.Si5388_Grade == design.Config.Si5388.Grade);
            }
            return grades.Select(x => x.Grade);
        }

        /// <summary>Returns allowed Grade Letters for General design.</summary>
        /// <param name="design">Must be a General Purpose design.</param>
        /// <param name="plan_grades">Allowed Plan Grades</param>
        /// <returns>Return Grade value.</returns>
        public static IEnumerable<String> General_Purpose_Grade_Letters(Si538xDesign design, PlanGrade[] plan_grades)
        {
            // Works like the overload above but is limited to plan grades in the given array and
            // skips the Si5388 narrowing, so an empty array yields no letters. Because && stops at
            // the first false term, Plan_Grade.Value is read only for grades that already passed
            // the calibration and location tests.
            return design.Part.Grades.Where(x => x.Cal == Si538xCalType.NonVolatile && x.Ref_Loc == design.Config.XA_XB.Location_ID && plan_grades.Contains(x.Plan_Grade.Value) && x.Is_Pad_Power_IO_Match(design)).Select(x => x.Grade);
        }

        /// <summary>Splits multiple PLL tokens of form "A,B,C" into an array of <see cref="Si538xPLLID"/>.</summary>
        /// <param name="dspll_list">String containing list.</param>
        /// <returns>Array</returns>
        public static Si538xPLLID[] Parse_DSPLL_List(String dspll_list)
        {
            // Delegates to the shared generic parser, typed to Si538xPLLID.
            return TimingUtils.Parse_DSPLL_List<Si538xPLLID>(dspll_list);
        }

        /// <summary>Returns index of setting name.</summary>
        /// <param name="setting_id">Setting name.</param>
        /// <returns>Index or null</returns>
        public static int? PLL_Index_For_Setting_Name(String setting_id)
        {
            // Upper-casing makes the match case-insensitive. The pattern is not anchored, so
            // "CALMR" and its index character may appear anywhere in the name. For example,
            // "x_calmrB_gain" becomes "X_CALMRB_GAIN" and yields 2.
            Match m = System.Text.RegularExpressions.Regex.Match(setting_id.ToUpperInvariant(), "CALMR([0A-D])(_\\S*)?");
            if (m.Success == false)
            {
                return null;
            }
            // Group 1 holds the single index character: "0" maps to 0, and A to C map to 1 to 3.
            // "D" is accepted by the pattern but reaches the default branch and throws
            // NotImplementedException.
            switch (m.Result("$1"))
            {
                case "0":
                    return 0;
                case "A":
                    return 1;
                case "B":
                    return 2;
                case "C":
                    return 3;
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>Converts a list of <see cref="Si538xPLLID"/> to a list of numbers.</summary>
        public static Int32[] To_DSPLL_Indexes(IEnumerable<Si538xPLLID> pll_ids)
        {
            // A thin wrapper that fixes the PLL enum type for the shared helper.
            return TimingUtils.To_DSPLL_Indexes(pll_ids);
        }

        /// <summary>Converts a list of index numbers to a list of <see cref="Si538xPLLID"/>.</summary>
        public static Si538xPLLID[] To_DSPLL_Values(IEnumerable<int> pll_indexes)
        {
            // The inverse of To_DSPLL_Indexes, also delegated to the shared helper.
            return TimingUtils.To_DSPLL_Values<Si538xPLLID>(pll_indexes);
        }

        /// <summary>Removes extra inputs if they exist, e.g. where Si5392 only has 2 inputs, but has 3 by default.</summary>
        public static void Purge_Extra_Inputs(Part part, IList input_sized_list)
        {
            // Only Si5392 is trimmed. For any other part the list stays untouched, even if it is
            // longer than Num_Inputs.
            if (part.ID == PartID.Si5392)
            {
                // Removes entries from the end, so the first Num_Inputs entries keep their
                // positions. With five entries and Num_Inputs of 2, RemoveAt runs three times; a
                // list already at or below the count is left unchanged.
                while (input_sized_list.Count > part.Num_Inputs)
                {
                    input_sized_list.RemoveAt(input_sized_list.Count - 1);
                }            
            }
        }

        /// <summary>Returns True if the part family assumes a 1PPS reference.</summary>
        public static bool Is_1pps_Part(PartID part_id)
        {
            // Exactly four part IDs count as 1PPS parts. Every other ID, including None, returns
            // false.
            return part_id == PartID.Si5386 || part_id == PartID.Si5387 || part_id == PartID.Si5389 || part_id == PartID.Si5392;
        }

        /// <summary>Returns NVM Reload Detect address based on part's architecture ID.</summary>
        public static Si5380Field NVM_RELOAD_DETECT(Si538xArchID variant_id)
        {
            // Four architectures share one reload-detect field, while Si5380 and Si5381 each have
            // their own. Any other architecture, including Unknown, throws ApplicationException
            // with the value in its message.
            switch (variant_id)
            {
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5348:                
                case Si538xArchID.Si5341:
                    return Si5380Field.DRV0_FMT;
                case Si538xArchID.Si5380:
                    return Si5380Field.OLD_HO_EN;
                case Si538xArchID.Si5381:
                    return Si5380Field.ECC_VALUE_VALMERIX0;
                default:
                    throw new ApplicationException($"Unknown Si538x device variant '{variant_id}' for NVM reload detect.");
            }
        }

        /// <summary>Returns True if the USB device is a Si538x EVB.</summary>
        public static bool Is_538x_EVB(USBXpressDevice usb_device)
        {
            // When the mock setup has both EVB hijacking and masquerading enabled, a serial number
            // that matches the configured mock pattern is reported as not an Si538x EVB, before
            // any other test runs.
            if (SiMockSetup.EVB_Hijack_Enabled)
            {
                if (SiMockSetup.Enable_EVB_Masquerade)
                {
                    if (Regex.IsMatch(usb_device.Strings.SerialNumber, SiMockSetup.EVB_Serial_Number_Regex))
                    {
                        return false;
                    }
                }
            }

            // Field-programmer boards are excluded next, even when their serial numbers would
            // match the pattern below.
            if (FieldProgrammerUtils.Is_FP_Board(usb_device))
            {
                return false;
            }

            // The leading "^.*" lets the part number appear anywhere in the serial, and IgnoreCase
            // has no effect on digits. Any serial containing 5380, 5381 or 5388 matches.
            return Regex.IsMatch(usb_device.Strings.SerialNumber, @"^.*(5380|5381|5388)", RegexOptions.IgnoreCase);
        }

        /// <summary>Create a table that shows the Customer name for configuration touched by CEVB default plans.</summary>
        public static String Customer_Name_Report_Based_On_CEVB_Plan_Writes(Si538xRegisterMap regmap, LineOutputFormat format)
        {
            // These seven parts set both the column order of the table and the order in which
            // their customer names are compared within each row.
            PartID[] parts = {   PartID.Si5345,
                                 PartID.Si5347,
                                 PartID.Si5348,
                                 PartID.Si5381,
                                 PartID.Si5383,
                                 PartID.Si5386,
                                 PartID.Si5387,
            };

            LineOutputBuilder sb = new LineOutputBuilder(format: format);
            var header = new LineOutputBuilder.ItemList();
            // The third header column is left blank. Each row later fills it with "" or
            // "Different!".
            header.Add("Register Name", "Customer Setting Name", "");
            header.Add(parts);
            sb.Add_Header(header);

            // Used as a set: the bool values are never read here. Its keys collect the union of
            // setting names across all seven default plans.
            Dictionary<string, bool> setting_names = new Dictionary<string, bool>();
            Dictionary<PartID, DUTRegistersAndSettingsExport> part_settings = new Dictionary<PartID, DUTRegistersAndSettingsExport>();
            Dictionary<String, LineOutputBuilder.ItemList> dict = new Dictionary<string, LineOutputBuilder.ItemList>();

            // Collect base list of settings.
            foreach (PartID part_id in parts)
            {
                // Each part's CEVB default plan is exported in register order, with internal
                // settings included and config-load writes excluded. The export is kept per part
                // for the lookups below.
                Si538xDesign design = Si538xDesign.CEVB_Default_Plan(part_id);
                Log.WriteLine("PartID: {0}", design.Part_ID);
                DUTRegisterExportOptions options = new DUTRegisterExportOptions { Target = DeviceTarget.MCU,
                                                                                 Settings_Order = DUTSettingOrder.Register,
                                                                                 Mode = ExportRegistersModeID.CEVB_Ctrl,
                                                                                 Include_Internal = true,
                                                                                 Include_Config_Load_Writes = false };
                var settings = design.Export_Registers_And_Settings(options);
                part_settings[part_id] = settings;
                foreach (DUTSetting setting in settings.Settings)
                {
                    setting_names[setting.Name] = true;
                }        
            }

            // Then add the name for each part.
            foreach (String setting_name in setting_names.Keys)
            {
                var item_list = new LineOutputBuilder.ItemList();
                String his_key = "";
                bool is_same = false;
                // Each row is keyed by the register location string. If two setting names map to
                // the same location, the later row replaces the earlier one in dict.
                String name = regmap.Location(setting_name);
                item_list.Add(name, setting_name, "");

                foreach (PartID part_id in parts)
                {
                    // A part whose export lacks this setting gets "-" in its column and is left
                    // out of the name comparison.
                    var setting = part_settings[part_id].Settings.Find(x => x.Name == setting_name);
                    if (setting == null)
                    {
                        item_list.Add("-");
                    }
                    else
                    {
                        // his_key holds the customer name from the previous part that had the
                        // setting, and is_same becomes true as soon as a later part's customer
                        // name differs from it. The comparison is skipped while his_key is still
                        // empty; for three parts named "A", "A", "B", the flag is set at the third
                        // part.
                        if (his_key != "")
                        {
                            if (his_key != setting.Customer_Name)
                            {
                                is_same = true;
                            }
                        }
                        his_key = setting.Customer_Name;
                        item_list.Add(setting.Customer_Name);
                    }
                }
                if (is_same)
                {
                    // Index 2 is the blank column added with the location and setting name, so
                    // only that cell changes.
                    item_list[2] = "Different!";
                }

                dict[name] = item_list;
            }

            // Then in register order, write out the final table.
            foreach (var name in dict.Keys.OrderBy(x => x))
            {
                sb.Add(dict[name]);
            }

            sb.Finish();
            return sb.String_Builder.ToString();
        }

        /// <summary>Returns True if the part has a corresponding baseline.</summary>
        public static bool Has_Baseline(PartID part_id)
        {
            // Any exception while constructing the design or fetching its baseline counts as
            // having no baseline. A part whose design cannot be constructed therefore also returns
            // false.
            try
            {
                Si538xDesign design = new Si538xDesign(part_id);
                return design.Baseline() != null;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>Returns True if a setting should be included in the NVM write.</summary>
        /// <param name="regmap">Register map</param>
        /// <param name="volatile_address">Volatile address in question.</param>
        /// <returns>True if it is not associated with internal setting, otherwise False.</returns>
        public static bool Include_Register_In_NVM_Burn(Si538xRegisterMap regmap, uint volatile_address)
        {
            // An address is kept unless one of its settings has a name beginning with "INT_ONLY_".
            // An address with no settings at all is kept.
            var settings = regmap.Settings_For_Address(volatile_address);
            if (settings.Any(x => x.Name.StartsWith("INT_ONLY_")))
            {
                return false;
            }

            return true;
        }

        /// <summary>Creates a Freq Range Grid.</summary>
        public static String Freq_Range_Report(Si538xDeviceRevision rev)
        {
            // Always produces HTML, with one row per wizard-visible Si538x_4x part that supports
            // rev, sorted by part name.
            LineOutputBuilder sb = new LineOutputBuilder(format: LineOutputFormat.HTML);
            sb.Add_Header("Part Name",
                          "Revision",
                          "Freq Ranges"
                          );

            var parts = TimingDeviceGlobals.Parts.Values.Where(x => x.Family_ID == PartFamilyID.Si538x_4x && x.Show_In_Wizard == true).OrderBy(x => x.Name);
            foreach (Part part in parts)
            {
                // A fresh design per part keeps the forced input and output changes below confined
                // to that part.
                Si538xDesign design = new Si538xDesign(part.ID);
                if (design.Supported_Device_Revisions.Contains(rev))
                {
                    var sb_ranges = new LineOutputBuilder.ItemList();

                    // The revision is applied before the forced input and output changes and
                    // before the range reads below.
                    design.Device_Revision = rev;
                    // For these three architectures, input 0 is switched to differential and
                    // output 0 is enabled before any range is read. Other architectures keep their
                    // default configuration.
                    if (design.Arch_ID == Si538xArchID.Si5347 || design.Arch_ID == Si538xArchID.Si5348 || design.Arch_ID == Si538xArchID.Si5381)
                    {
                        // Force differential to show full range.
                        design.Meta.Enable_Input(0, Si538xInputBufferMode.Differential, "Force differential to show full range.", 0);
                        design.Meta.Enable_Output(0, "Force differential to show full range.");
                    }

                    var outputs = design.Config.Outputs;
                    // out0 is read after the forced changes above but before output 1 is enabled
                    // for Si5381.
                    String out0 = outputs[0].Frequency_Ranges().ToString();
                    if (design.Arch_ID == Si538xArchID.Si5381)
                    {
                        // Special case for Si5381.
                        design.Meta.Enable_Output(1, "Force differential to show full range.", 1);
                        // Si5381 gets two entries: output 0's ranges labelled with the independent
                        // PLL names, then output 1's ranges read after output 1 was enabled.
                        sb_ranges.Add_Format("Outputs {0}:     {1}", design.Meta.Independent_PLL_Names, out0);
                        sb_ranges.Add_Format("Indepedent DSPLL B in multi-output mode:  {0}  ", outputs[1].Frequency_Ranges());
                    }
                    else if (design.Arch_ID == Si538xArchID.Si5348)
                    {
                        // Special case for Si5348
                        sb_ranges.Add_Format("Independent DSPLL outputs:         {0}", out0);
                        // First throws if the design lists no 1 Hz capable outputs, so this branch
                        // needs at least one such output on Si5348.
                        sb_ranges.Add_Format("Outputs {0}:     {1}", design.Meta.One_Hertz_Capable_Output_Names, design.Meta.One_Hertz_Capable_Outputs.First().Frequency_Ranges());
                    }
                    else
                    {
                        sb_ranges.Add(out0);
                    }

                    // All entries collected for the part are joined with commas into the single
                    // "Freq Ranges" cell.
                    sb.Add(design.Part_Name,
                           design.Device_Revision_For_Write,
                           sb_ranges.ToLine(","));
                }
            }

            sb.Finish();
            return sb.ToString();
        }

        /// <summary>Returns True if the part is firmware based.</summary>
        public static bool Is_Firmware_Based(PartID part_id)
        {
            // Membership is checked first, so an unregistered ID returns false instead of
            // throwing.
            if (TimingDeviceGlobals.Parts.ContainsKey(part_id))
            {
                return TimingDeviceGlobals.Parts[part_id].Is_Firmware_Based;
            }
            return false;
        }

        /// <summary>Converts NVMC address to <see cref="NVMType"/>.</summary>
        /// <param name="nvmc_addr">Controller address</param>
        /// <returns>NVM type.</returns>
        public static NVMType NVM_Controller_Address_To_NVM_Type(Int64 nvmc_addr)
        {
            // The two negative sentinels select the whole-NVM types before any range test runs.
            const long ULOCKWR_ADDRESS = -2;
            const long ALL_ADDRESS = -1;
            const int HIGHBYTE = 0x8000;
            const int USERBYTE = 3000;

            if (nvmc_addr == ULOCKWR_ADDRESS)
            {
                return NVMType.ULOCKWR;
            }
            if (nvmc_addr == ALL_ADDRESS)
            {
                return NVMType.ALL;
            }
            // Every address below 0x8000 + 3000 (32768 + 3000 = 35768) counts as User: 0x8500
            // (34048) gives 1280, which is under 3000, so User, while 0x9000 (36864) gives 4096,
            // so FACTORY. Negative addresses other than the two sentinels also fall below the
            // bound and return User. USERBYTE is decimal 3000, not hex.
            if (nvmc_addr - HIGHBYTE < USERBYTE)
            {
                return NVMType.User;
            }
            return NVMType.FACTORY;
        }

        /// <summary>Convenience string for Si5388 option.</summary>
        public static String Si5388_Mode_String(Si5388ModeID mode, bool verbose)
        {
            // verbose selects the part-style label ("Si5388-BC" or "Si5388-GM") instead of the
            // short DSPLL description. Generic and None ignore verbose, and any other value
            // throws.
            switch (mode)
            {
                case Si5388ModeID.BC:
                    if (!verbose)
                    {
                        return "4xDSPLL";
                    }
                    else
                    {
                        return "Si5388-BC";
                    }
                case Si5388ModeID.GM:
                    if (!verbose)
                    {
                        return "Single DSPLL";
                    }
                    else
                    {
                        return "Si5388-GM";
                    }
                case Si5388ModeID.Generic:
                    return "Not Si5388";
                case Si5388ModeID.None:
                    return "";
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>Returns the reference frequency or Double.NaN if unknown, e.g when External Clock.</summary>
        /// <param name="id">Reference ID.</param>
        /// <returns>Reference frequency.</returns>
        public static double Ref_ID_To_Frequency(Si538xXAXBConfig.ReferenceID id)
        {
            // Frequencies are in hertz. Any other reference ID returns NaN, which compares unequal
            // to everything including itself, so callers must test the result with Double.IsNaN.
            switch (id)
            {
                case Si538xXAXBConfig.ReferenceID.Fixed_48MHz:
                    return 48e6;
                case Si538xXAXBConfig.ReferenceID.Fixed_48P0231MHz:
                    return 48.0231E6;
                case Si538xXAXBConfig.ReferenceID.Fixed_54MHz:
                    return 54e6;
                default:
                    return Double.NaN;
            }
        }

        /// <summary>Groups for related grades.</summary>
        public static IList<Si538xDeviceGradeInfo.Group> Group_Grades(this IEnumerable<Si538xDeviceGradeInfo> grades)
        {
            // The source is enumerated once to collect keys and once more per key inside the loop,
            // so a lazy source is re-evaluated that many times.
            var keys = grades.Select(x => x.Group_Key()).Distinct();
            var list = new List<Si538xDeviceGradeInfo.Group>();
            foreach (var key in keys)
            {
                Si538xDeviceGradeInfo.Group group = new Si538xDeviceGradeInfo.Group();
                group.Key = key;
                // ToArray fixes each group's members at this point, so later changes to the source
                // do not alter the group.
                group.Grades = grades.Where(x => x.Group_Key() == key).ToArray();
                list.Add(group);
            }
            return list;
        }

        /// <summary>Returns True if grades are considered compatible, where DUT grade can equal design grade or a more robust variant.</summary>
        public static bool Are_Grades_Compatible(PartID part_id, String design_grade, String dut_grade)
        {
            // Identical letters are compatible without any registry lookup, even when the letter
            // is unknown.
            if (design_grade == dut_grade)
            {
                return true;
            }

            // For Si5382, a DUT of grade "D" is accepted for any design grade, ahead of the group
            // and plan-grade rules.
            if (part_id == PartID.Si5382 && dut_grade == "D")
            {
                return true;
            }

            var grades = Si538xGlobals.Parts[part_id].Grades;
            var groups = grades.Grouped();

            // Each grade's group is the first group that contains its letter, and a letter found
            // in no group gives the default value. If the two results differ, the grades are
            // incompatible.
            var g1 = groups.FirstOrDefault(x => x.Grades.Any(y => y.Grade == design_grade));
            var g2 = groups.FirstOrDefault(x => x.Grades.Any(y => y.Grade == dut_grade));
            if (g1 != g2)
            {
                return false;
            }

            // Plan grades are looked up only after both letters pass the group test. A letter
            // missing from the part's grades throws ApplicationException naming that letter.
            var p1 = grades.FirstOrDefault(x => x.Grade == dut_grade)?.Plan_Grade;
            if(!p1.HasValue)
            {
                throw new ApplicationException($"Could not find plan grade for '{dut_grade}'");
            }
            var p2 = grades.FirstOrDefault(x => x.Grade == design_grade)?.Plan_Grade;
            if (!p2.HasValue)
            {
                throw new ApplicationException($"Could not find plan grade for '{design_grade}'");
            }
            // The design's plan grade is passed first and the DUT's plan grade second.
            return TimingUtils.Are_Plan_Grades_Compatible(p2.Value, p1.Value);
        }

        /// <summary>Returns static Phase Delay (PD) factory support for a part and die revision.</summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="die_rev">Die revision</param>
        /// <returns>Support type.</returns>
        public static Si538xStaticPhaseDelaySupport Static_Phase_Delay_Support(PartID part_id, Si538xDieRevision die_rev)
        {
            var part = Si538xGlobals.Parts[part_id];
            // When the lookup finds no single die variant with this revision, it yields null and
            // the part is treated as having no static phase delay.
            var die = part.Die_Variants_Info.SingleByPredicateElseNullCondition(x => x.Revision == die_rev);        
            if (die == null)
            {
                return Si538xStaticPhaseDelaySupport.Never;
            }

            // Dies at revision F or later on the ffTT process are decided first: Si5319 and Si5352
            // get factory support with a warning, and every other part gets Always. Because this
            // check comes before the Si5380 test below, that test applies only to dies outside
            // this branch.
            if (die_rev >= Si538xDieRevision.F && die.Process == Si538xDieProcessTarget.ffTT)
            {
                switch (part_id)
                {
                    case PartID.Si5319:
                    case PartID.Si5352:
                        return Si538xStaticPhaseDelaySupport.FactoryWithWarning; // Factory-only support.
                    default:
                        return Si538xStaticPhaseDelaySupport.Always; // User Always
                }
            }

            if (part_id == PartID.Si5380)          // No support.
            {
                return Si538xStaticPhaseDelaySupport.Never;
            }

            // For the remaining dies, support depends on the architecture: the four listed get
            // factory-only support with a warning, and all others get Never.
            switch (part.Arch_ID)
            {
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5348:
                case Si538xArchID.Si5341:
                    return Si538xStaticPhaseDelaySupport.FactoryWithWarning; // Factory-only support.
                default:
                    return Si538xStaticPhaseDelaySupport.Never;
            }            
        }

        /// <summary>Returns True if the part supports dynamic Phase Delay (PD).</summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="die_rev">Die revision</param>
        /// <returns>Support</returns>
        public static bool Supports_Dynamic_Phase_Delay(PartID part_id, Si538xDieRevision die_rev)
        {
            // Si5380 is rejected by part ID, whatever the die revision.
            if (part_id == PartID.Si5380)          // No support.
            {
                return false;
            }

            // For the four listed architectures, dynamic phase delay needs die revision F or
            // later, using the enum's declared ordering. Other architectures never support it.
            switch (Si538xGlobals.Parts[part_id].Arch_ID)
            {
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5348:
                case Si538xArchID.Si5341:
                    return (die_rev >= Si538xDieRevision.F);
                default:
                    return false;
            }            
        }

        /// <summary>Returns True if the part supports Enhanced Phase Delay (PD).</summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="die_rev">Die revision</param>
        /// <returns>Support</returns>
        public static bool Supports_Enhanced_Phase_Delay(PartID part_id, Si538xDieRevision die_rev)
        {
            // Requires both some static phase-delay support and die revision F or later. For
            // example, a part with FactoryWithWarning support on a revision before F returns
            // false.
            return Supports_Phase_Delay(part_id, die_rev) && (die_rev >= Si538xDieRevision.F);           
        }

        /// <summary>Returns True if the part supports any form of Phase Delay (PD).</summary>
        /// <param name="part_id">Part ID</param>
        /// <param name="die_rev">Die revision</param>
        /// <returns>Support</returns>
        public static bool Supports_Phase_Delay(PartID part_id, Si538xDieRevision die_rev)
        {
            // FactoryWithWarning, FactoryWithoutWarning and Always all count as support; only
            // Never returns false.
            return Static_Phase_Delay_Support(part_id, die_rev) != Si538xStaticPhaseDelaySupport.Never;
        }

        /// <summary>Creates a report that shows if pin descriptions.</summary>
        /// <returns>String report</returns>
        public static String Create_PLL_Use_PTE_Report()
        {
            StringBuilder sb = new StringBuilder();
            // Produces plain text with one block per wizard-visible part, supported revision and
            // grade letter, with parts sorted by Name_For_Sort.
            foreach (var part in Si538xGlobals.Parts.Values.OrderBy(x => x.Name_For_Sort))
            {
                if (part.Show_In_Wizard)
                {
                    // One design per part is reused for every revision and grade below. The
                    // revision loop variable only labels the header line of each block.
                    Si538xDesign design = new Si538xDesign(part.ID);
                    foreach (Si538xDeviceRevision rev in design.Supported_Device_Revisions)
                    {
                        foreach (String grade_name in design.Part_Grades_All)
                        {
                            String grade = grade_name;
                            sb.AppendLine("// Si538x: " + part.Name_Base + grade + ", Revision: " + rev.ToString());
                            // Each block lists PLL indexes 0 to 3 as lines of the form
                            // PLL<name>_PTEPASS=1 when the design reports that PLL's hardware as
                            // available, and =0 otherwise. A blank line follows each block.
                            for (int iPLL = 0; iPLL <= 3; iPLL++)
                            {
                                String pllName = "PLL" + TimingUtils.PLL_Name(iPLL);
                                String Has_PLL = design.Meta.Is_PLL_Hardware_Available(iPLL) ? "1" : "0";
                                sb.AppendLine(pllName + "_PTEPASS=" + Has_PLL);
                            }
                            sb.AppendLine();
                        }
                    }
                }
            }
            return sb.ToString();
        }

        /// <summary>Returns HTML comparison table for all parts.</summary>
        /// <returns>Table in HTML</returns>
        public static HTMLTableBuilder Create_Part_Report()
        {
            HTMLTableBuilder html = new HTMLTableBuilder();
            // There are twenty-six header columns, and the cells each row adds below must keep
            // this order and count. "Variant" appears twice: the fourth column receives the
            // public-support marker and the eighth the variant ID. "Fvco" receives output 0's
            // ranges, and "Hardware Assigned" receives the names of the hardware PLLs.
            html.Add_Header("Part Name",
                            "Grade",
                            "Revision",
                            "Variant",
                            "Variant ID",                             
                            "Revision",
                            "Process",
                            "Variant",
                            "Architecture",                             
                            "IN/OUT",
                            "Input Freq",
                            "Output Freq",
                            "Port Freq",
                            "Fvco",
                            "Hardware Assigned",
                            "Package",
                            "Fvco Min (Supported)",
                            "Fvco Max (Supported)",
                            "PTE Fvco Min",
                            "PTE Fvco Max",
                            "Fvco In Range",
                            "N_Min (Supported)",
                            "N_Min_R_1 (Supported)",
                            "Fvco_N5_Min (Supported)",
                            "Fvco_N5_Max (Supported)",
                            "Static Phase Delay"
                            );

            foreach (var part in Si538xGlobals.Parts.Values.OrderBy(x => x.Name_For_Sort))
            {
                if (part.Show_In_Wizard)
                {
                    Si538xDesign design = new Si538xDesign(part.ID);
                    foreach (Si538xDeviceRevision rev in design.Supported_Device_Revisions)
                    {
                        // The revision is applied before Die_Variant_Info and the other
                        // per-revision values are read, so each row reflects that revision.
                        design.Device_Revision = rev;
                        var di = design.Die_Variant_Info;

                        var name = part.Name_Base;
                        // All grade letters are joined with no separator; for example, A, B and C
                        // give "ABC".
                        var grade = design.Part_Grades_All.ToLine("");
                        var revision = rev.ToString();
                        var variant = design.Variant_ID.ToString();
                        var arch = design.Arch_ID.ToString();
                        var io = String.Format("{0}/{1}", part.Num_Inputs, part.Num_Outputs);                            
                        var input_freqs = design.Meta.Hardware_PLLs_Available_Names().ToLine(separator: ",");
                        // This is empty for publicly supported revisions and "Internal-only"
                        // otherwise.
                        var public_supported = design.Is_Device_Revision_Publicly_Supported ? "" : "Internal-only";
                        var default_rev = rev == design.Default_Device_Revision;
                        // Part-level input and output ranges appear only on the default revision's
                        // row. Other revisions show Log.NULL_STRING in those cells.
                        var in_frequencies = (default_rev) ? part.Freq_In_Ranges.ToLine() : Log.NULL_STRING;
                        var out_frequencies = (default_rev) ? part.Freq_Out_Ranges.ToLine() : Log.NULL_STRING;
                        var port_frequencies = design.Config.Inputs[0].Frequency_Ranges().ToLine();
                        var output0 = design.Config.Outputs[0];
                        // For Si5349 variants, output 0 is assigned PLL B before its ranges are
                        // read for the Fvco column.
                        if (design.Variant_ID == Si538xVariantID.Si5349)
                        {
                            output0.PLL = Si538xPLLID.B;
                        }
                        var cgc_frequencies = ((ClockFrequency)output0).Frequency_Ranges().ToLine();
                        double fvco_supported_min = di.PTE_Fvco_Min;
                        double fvco_supported_max = di.PTE_Fvco_Max;
                        RangeDouble fvco_master = design.Meta.Fvco_Range();
                        double fvco_master_supported_min = fvco_master.Min;
                        double fvco_master_supported_max = fvco_master.Max;
                        // Passes when the design's Fvco range lies inside the die's PTE range. A
                        // master range of 10 to 20 inside a PTE range of 9 to 21 passes, while a
                        // master maximum of 22 fails. Failing cells are drawn red and bold.
                        bool fvco_pass = fvco_master_supported_min >= fvco_supported_min && fvco_master_supported_max <= fvco_supported_max;
                        var n_min = design.Meta.N_Min();
                        var n_min_r_list = design.Meta.N_Min_R_Equals_1();
                        // A NaN result is shown as Log.NULL_STRING rather than as the text NaN.
                        var n_min_r_equals_1 = (Double.IsNaN(n_min_r_list)) ? Log.NULL_STRING: n_min_r_list.ToString();
                        var fvco_n5_min = Log.NULL_STRING;
                        var fvco_n5_max = Log.NULL_STRING;
                        var fvco_n5 = design.Meta.Fvco_N_Equals_5_Range();
                        // A null range leaves both N=5 cells as Log.NULL_STRING.
                        if (fvco_n5 != null)
                        {
                            fvco_n5_min = ((double?)fvco_n5.Min).NullableDoubleToString();
                            fvco_n5_max = ((double?)fvco_n5.Max).NullableDoubleToString();
                        }             
                        var package = part.Package_Label;
                        string s_pd;
                        // Each of the four support values maps to a label, and any other value
                        // throws NotImplementedException.
                        switch (design.Meta.Static_Phase_Delay_Support)
                        {
                            case Si538xStaticPhaseDelaySupport.Always:
                                s_pd = "Yes";
                                break;
                            case Si538xStaticPhaseDelaySupport.Never:
                                s_pd = "No";
                                break;
                            case Si538xStaticPhaseDelaySupport.FactoryWithoutWarning:
                                s_pd = "Factory Only (No Warning)";
                                break;
                            case Si538xStaticPhaseDelaySupport.FactoryWithWarning:
                                s_pd = "Factory Only (With Warning)";
                                break;
                            default:
                                throw new NotImplementedException();
                        }
                        var row = new HTMLTableBuilder.Row();
                        row.Add_Cells(name, grade, revision, public_supported, di.ID.ToString(), di.Revision.ToString(), di.Process.ToString(), variant, arch, io,
                                      in_frequencies, out_frequencies, port_frequencies, cgc_frequencies, input_freqs, package,
                                      fvco_master.Min_Formatted, fvco_master.Max_Formatted,
                                      ((double?)fvco_supported_min).NullableDoubleToString(), ((double?)fvco_supported_max).NullableDoubleToString());
                        row.Add(new HTMLTableBuilder.Cell { Color = fvco_pass ? Color.Black : Color.Red, Bold = !fvco_pass, Text = fvco_pass.ToYesNo() });
                        row.Add_Cells(n_min.ToString(), n_min_r_equals_1, fvco_n5_min, fvco_n5_max, s_pd);
                        html.Add_Row(row);
                    }
                }
            }
            return html;
        }

        /// <summary>Creates a report of available die variants.</summary>
        /// <returns>String report</returns>
        public static HTMLTableBuilder Create_Die_Report()
        {
            // Adds one row per die variant in the registry's order, with the die comment in the
            // last column. The minimum and maximum go through the nullable formatter.
            HTMLTableBuilder buf = new HTMLTableBuilder();
            buf.Add_Header("ID",
                           "Revision",
                           "Process",
                           "PTE Fvco Min",
                           "PTE Fvco Max",
                           "PTE");
            foreach (var var_info in Si538xGlobals.Revisions.Die_Variants)
            {
                buf.Add(var_info.ID,
                        var_info.Revision,
                        var_info.Process,
                        ((double?)var_info.PTE_Fvco_Min).NullableDoubleToString(),
                        ((double?)var_info.PTE_Fvco_Max).NullableDoubleToString(),
                        var_info.Comment);
            }
            return buf;
        }

        /// <summary>Returns a passing result; no PICAL output gap violation check is performed.</summary>
        /// <param name="design">Si538x design</param>
        /// <param name="grade_info">The associated grade info.</param>
        /// <returns>Empty result.</returns>
        public static DesignCheckResult Check_For_PICAL_Output_Gap_Violation(Si538xDesign design, Si538xDeviceGradeInfo grade_info)
        {
            // Neither argument is read. The result is a newly constructed DesignCheckResult with
            // whatever defaults that class sets.
            DesignCheckResult result = new DesignCheckResult();
            return result;
        }

        /// <summary>Returns a list of trim settings which includes all original trim settings plus new items not defined on every part.</summary>
        public static List<Si538xTrimSetting> PTE_Trims(Si538xDieRevision die_rev)
        {
            // POR_ITRIM_R is bounded 2 to 9, and the SELVP trims are bounded 0 to 1. The other
            // entries set only the field ID, leaving Min and Max at the class defaults.
            List<Si538xTrimSetting> list = new List<Si538xTrimSetting>
                                           {
                                               new Si538xTrimSetting { ID = Si5380Field.POR_ITRIM_R, Min = 2, Max = 9},
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_00 },
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_01 },
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_02 },
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_03 },
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_04 },
                                               new Si538xTrimSetting { ID = Si5380Field.IDGC_GAIN_DATA_FB },
                                               new Si538xTrimSetting { ID = Si5380Field.ID_FBID_CALFS },
                                               new Si538xTrimSetting { ID = Si5380Field.ID_OID_CALFS },
                                               new Si538xTrimSetting { ID = Si5380Field.ID_FBID_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.ID_ID0_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.ID_ID1_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.ID_ID2_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.ID_ID3_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.ID_ID4_SELVP, Min = 0, Max = 1},
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_FABCODE },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_PTF_STATE },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_RETEST_CODE },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH0 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH1 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH2 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH3 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH4 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH5 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH6 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_SCRATCH7 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_TPREL0 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_TPREL1 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WAFER_NO },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WAFER_X },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WAFER_Y },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR0 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR1 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR2 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR3 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR4 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR5 },
                                               new Si538xTrimSetting { ID = Si5380Field.PTE_WL_CHAR6 },                               
                                           };

            // Dies before revision D get two extra calibration-control trims appended at the end,
            // so the list's length and order depend on die_rev.
            if (die_rev < Si538xDieRevision.D)
            {
                list.Add(new Si538xTrimSetting { ID = Si5380Field.IDGC_CAL_DIS_MSTR });
                list.Add(new Si538xTrimSetting { ID = Si5380Field.IDGC_CAL_EN_SEL });
            }

            return list;
        }

        /// <summary>Convertts the DUT XOSC_EXTCLK_SEL to XaXb mode.</summary>
        /// <param name="xosc_extclk_sel">DUT XOSC_EXTCLK_SEL value.</param>
        /// <returns>Design XaXb ID.</returns>
        public static Si538xXAXBConfig.ModeID XOSC_EXTCLK_SEL_From_DUT_Value(Si538xEasyDUT.ExtClockSelect xosc_extclk_sel)
        {
            // Only the two select values are handled. Anything else, including arbitrary values
            // cast from bytes, falls through to ArgumentOutOfRangeException.
            switch (xosc_extclk_sel)
            {
                case Si538xEasyDUT.ExtClockSelect.XTAL:
                    return Si538xXAXBConfig.ModeID.XTAL;
                case Si538xEasyDUT.ExtClockSelect.ExtClock:
                    return Si538xXAXBConfig.ModeID.ExtClock;
            }
            throw new ArgumentOutOfRangeException();
        }

        /// <summary>Convertts the DUT XOSC_EXTCLK_SEL to XaXb mode.</summary>
        /// <param name="xosc_extclk_sel">DUT XOSC_EXTCLK_SEL value.</param>
        /// <returns>Design XaXb ID.</returns>
        public static Si538xXAXBConfig.ModeID XOSC_EXTCLK_SEL_From_DUT_Value(byte xosc_extclk_sel)
        {
            // The byte is cast to the enum without validation, so any byte other than the two
            // select values throws from the overload above.
            return XOSC_EXTCLK_SEL_From_DUT_Value((Si538xEasyDUT.ExtClockSelect)xosc_extclk_sel);
        }

        /// <summary>Overloaded method to convert design XaXb ID to DUT value.</summary>
        /// <param name="xaxb_mode">Design XaXb value.</param>
        /// <returns>XOSC_EXTCLK_SEL setting value.</returns>
        public static Si538xEasyDUT.ExtClockSelect XOSC_EXTCLK_SEL_From_Design_Value(Si538xXAXBConfig.ModeID xaxb_mode)
        {
            // The inverse of the DUT-value conversion; any other design mode throws
            // ArgumentException.
            switch (xaxb_mode)
            {
                case Si538xXAXBConfig.ModeID.XTAL:
                    return Si538xEasyDUT.ExtClockSelect.XTAL;
                case Si538xXAXBConfig.ModeID.ExtClock:
                    return Si538xEasyDUT.ExtClockSelect.ExtClock;
            }
            throw new ArgumentException("Unsupported XaXB mode.");
        }

        #region --- Register Programming ---
        internal static Si538xPartAndGradeInfo Query_Single_Device_Part_And_Grade_Info(IRegisterProgrammerMultiByte rp)
        {
            // Part information starts at register 0x0002. Two bytes are read there, and one more
            // byte at 0x0004.
            const uint PART_INFO_REG_ADDR = 0x0002;
            try
            {
                Byte[] part_info_bytes = rp.Read_DUT_Bytes(PART_INFO_REG_ADDR, 2);
                Byte part_info_byte_two = rp.Read_DUT_Byte(PART_INFO_REG_ADDR + 2);

                // The two bytes go to BYTES_2BE_TO_UINT with the second byte read passed first.
                // The byte from 0x0004 is the second constructor argument.
                return new Si538xPartAndGradeInfo((ulong)BYTES_2BE_TO_UINT(part_info_bytes[1], part_info_bytes[0]), part_info_byte_two);
            }
            catch(Exception ex)
            {
                // Any read or decode failure is logged with its message and replaced by a
                // default-constructed info object. The method does not throw for these failures,
                // so callers see only the default contents.
                Log.WriteLine("Failed on part info query: {0}, going to try and recover.", ex.Message);
                return new Si538xPartAndGradeInfo();
            }

        }
        #endregion

    }

}
