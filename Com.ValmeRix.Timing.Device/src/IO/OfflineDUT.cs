/*
 * Holds an offline image of one timing part's registers and named settings that can later be
 * written to a live device, and compares several such images. Subclasses supply the byte storage,
 * setting lookup, setters, exports and the actual setting-by-setting write. The base class
 * resolves the Part from the part ID when it is constructed, routes the public Write overloads by
 * mode, and packs a design ID string into a run of numbered byte settings. The static Compare
 * builds the union of register addresses and setting names across several images, stores each
 * image's value per entry and flags entries whose values disagree. CompareResult then turns those
 * rows into register or setting reports, optionally showing only the differences.
 */
using ByteArray = Com.ValmeRix.Timing.Device.Misc.ZeroGCDictionary<uint, byte>;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.IO
{
    public abstract class OfflineDUT
    {

        #region public nested types

        public enum DUTRegisterOrder
        {
            ByOrderDefined,
            ByAddress,
            // Members that callers name, with values of their own.
            NotWorseThan,
            Outputs_First,
            Register_Map,
            SORTED,

        }

        public enum WriteMode
        {
            SettingBySetting,
        }


        public enum ExportType
        {
            WriteDebugLog,
            SettingsDump,
            RegistersDump,
            WriteSettingAPIForVB,
            WriteSettingAPIForCSharp,
        }

        public interface ISettingInfo
        {
            string Name { get; }
            string Customer_Name { get; }
            string Customer_Name_Real { get; }
            string Display_Name { get; }

            IRegmapSetting Info { get; }
        }

        public interface ISettingsCacheEntry : ISettingInfo
        {
            ulong Value { get; }
            int Order { get; }
        }



        public class CompareResult
        {
            /// <summary>
            /// Compare sets this array, and every Values list in Registers and Settings has one
            /// slot per image in the same index order; Count enumerates it, so it must be set
            /// before use.
            /// </summary>
            private IOfflineDUT[] eduts;

            public int Count { get { return EDUTs.Count(); } }

            public IOfflineDUT[] EDUTs { get { return eduts; } internal set { eduts = value; } }

            public readonly List<CompareRegisterResult> Registers = new List<CompareRegisterResult>();

            public readonly List<CompareSettingResult> Settings = new List<CompareSettingResult>();

            /// <summary>
            /// Looks only at register rows, so it is false when Registers is empty, whatever the
            /// setting rows hold.
            /// </summary>
            public bool Has_Differences { get { return Registers.Any(x => x.Varies); } }

            #region report generation

            public abstract class ReportOptions
            {
                public bool Differences_Only;
                public IEnumerable<string> Value_Headers;
            }
            public class RegisterReportOptions : ReportOptions
            {

            }

            public class SettingsReportOptions : ReportOptions
            {
                public PartID Part_ID;
                public IDUTRegisterMap Regmap;
            }

            /// <summary>
            /// Yields the caller's headers when any are given, and they must number exactly one per
            /// image; otherwise it yields EDUT1, EDUT2 and so on, for example EDUT1 to EDUT3 for
            /// three images. Because this is an iterator, the count check throws only when the
            /// sequence is enumerated.
            /// </summary>
            private IEnumerable<string> Headers(ReportOptions opts)
            {
                if (opts.Value_Headers != null && opts.Value_Headers.Any())
                {
                    int headers = opts.Value_Headers.Count();
                    if (headers != EDUTs.Length)
                    {
                        throw new ArgumentException($"Passed in {headers} Value_Headers for {EDUTs.Length} offline settings.");
                    }

                    foreach (var i in opts.Value_Headers)
                    {
                        yield return i;
                    }
                }
                else
                {
                    for (int i = 1; i <= EDUTs.Length; i++)
                    {
                        yield return "EDUT" + i;
                    }
                }
            }

            public Report Register_Report(RegisterReportOptions opts)
            {
                var report = new Report();

                var row = new Row();

                row.Add(new string[] { "Reg. Address" });
                row.Add(Headers(opts));

                report.Add_Header(row);

                // A row is kept when it varies or when Differences_Only is false, so the filter
                // applies only when differences are requested.
                foreach (var i in Registers.Where(x => x.Varies || (opts.Differences_Only == false /*no filter*/)))
                {
                    row = new Row();

                    // Address and values are printed in hex with at least two digits, so 5 becomes
                    // 0x05.
                    row.Add("0x{0:X2}", i.Address);
                    foreach (var v in i.Values)
                    {
                        row.Add("0x{0:X2}", v);
                    }

                    report.Add(row);
                }

                return report;
            }

            /// <summary>
            /// The leading columns depend on Regmap and Part_ID, and each data row tests the same
            /// two conditions so it lines up with the header. With a Regmap and a known part there
            /// are five leading columns (NVM Location, NVM Type, Setting Name, Externally Facing
            /// Name, Differs), then one column per image.
            /// </summary>
            public Report Settings_Report(SettingsReportOptions opts)
            {
                var report = new Report();

                var row = new Row();

                if (opts.Regmap != null)
                {
                    row.Add("NVM Location");
                    row.Add("NVM Type");
                    row.Add("Setting Name");

                    if (opts.Part_ID != PartID.Unknown)
                    {
                        row.Add("Externally Facing Name");
                    }
                }
                else
                {
                    row.Add("Setting Name");
                }

                row.Add("Differs");
                row.Add(Headers(opts));
                report.Add_Header(row);

                foreach (var i in Settings.Where(x => x.Varies || (opts.Differences_Only == false /*no filter*/)))
                {
                    row = new Row();

                    if (opts.Regmap != null)
                    {
                        // Each compared setting name is looked up in the Regmap by name to get its
                        // location, NVM type and name.
                        var info = opts.Regmap[i.Name];

                        row.Add(info.Location_Label());
                        row.Add(info.NVM_Type_Label());
                        row.Add(info.Name);
                        if (opts.Part_ID != PartID.Unknown)
                        {
                            row.Add(opts.Regmap.Customer_Name_Real(opts.Part_ID, i.Name));
                        }
                    }
                    else
                    {
                        row.Add(i.Name);
                    }

                    row.Add((i.Varies ? "YES" : "no"));

                    foreach (var v in i.Values)
                    {
                        // An image that gave no value for this setting shows an empty cell.
                        if (v.HasValue == false)
                        {
                            row.Add("");
                        }
                        else
                        {
                            // Setting values are printed in hex with no minimum width, so 255
                            // becomes 0xFF.
                            row.Add("0x{0:X}", v);
                        }
                    }

                    report.Add(row);
                    
                }

                return report;
            }

            #endregion
        }

        public class CompareRegisterResult : ICompareRegisterResult
        {
            public uint Address { get; internal set; }
            /// <summary>
            /// One entry per image in EDUTs order; an entry is null where that image returned no
            /// register for the address.
            /// </summary>
            public IList<byte?> Values { get; internal set; }
            public bool Varies { get; internal set; }
        }

        public class CompareSettingResult : ICompareSettingResult
        {
            public string Name { get; internal set; }
            /// <summary>
            /// One entry per image in EDUTs order; an entry is null where that image's Get returned
            /// no value.
            /// </summary>
            public IList<ulong?> Values { get; internal set; }
            public bool Varies { get; internal set; }
        }

        #endregion

        #region private fields

        private PartID part_id;

        private Part part;

        #endregion

        #region public properties

        public abstract ByteArray Bytes { get; }

        #endregion

        #region public methods

        public abstract void Clear();

        /// <summary>
        /// Every write lands in the register cache at once; a family whose registers follow from
        /// others overrides this to bring them up to date.
        /// </summary>
        public virtual void Apply_Updates() { }

        public abstract bool Has_Setting(string setting_id);

        public abstract void Set(string setting_id, ulong value);

        // The Si538x DUT writes SimpleDivider's parts (BigIntegers) as the fields' unsigned values.
        public void Set(string setting_id, System.Numerics.BigInteger value) { Set(setting_id, (ulong) value); }

        public abstract void Set_Twos_Compliment(string setting_id, long value);
        
        public abstract void Set(string setting_id, bool value);

        public abstract void Set(string setting_id, bool? value);

        public abstract void Set_Bit(string setting_id, int bit_index, bool value);

        public abstract void Set_Bit(string setting_id, int bit_index, bool? value);

        public abstract void Set_Bit(string setting_id, int bit_index, int value);

        public abstract string Export(ExportType type);

        public abstract string Export(ExportType type, DUTSettingOrder order);

        public abstract void Export(string filename, ExportType type);

        public abstract void Export(string filename, ExportType type, DUTSettingOrder order);

        public abstract void Write_By_Registers(IDUT dut, DUTRegisterOrder write_order = DUTRegisterOrder.ByAddress);
        #endregion

        #region public properties

        public PartID Part_ID
        {
            get
            {
                return part_id;
            }

            private set
            {
                part_id = value;
            }
        }

        public Part Part
        {
            get
            {
                return part;
            }

            private set
            {
                part = value;
            }
        }



        #endregion

        #region protected & internal & protected internal properties

        /// <summary>
        /// Part stays null when the global Parts table has no entry for part_id, so code that uses
        /// Part must allow for that.
        /// </summary>
        protected OfflineDUT(PartID part_id)
        {
            Part_ID = part_id;

            if (TimingDeviceGlobals.Parts.ContainsKey(part_id))
            {
                this.Part = TimingDeviceGlobals.Parts[part_id];
            }
        }

        #endregion

        #region public methods


        /// <summary>
        /// Uses the setting-by-setting mode with the defined setting order.
        /// </summary>
        public void Write(IDUT dut)
        {
            Write(dut, WriteMode.SettingBySetting, DUTSettingOrder.ByOrderDefined);
        }

        public void Write(IDUT dut, WriteMode write_mode)
        {
            Write(dut, write_mode, DUTSettingOrder.ByOrderDefined);
        }

        public void Write(IDUT dut, WriteMode write_mode, DUTSettingOrder write_order)
        {
            // The message is logged through dut.USB before any write, so dut must be non-null
            // here.
            TimingLogger.OnMiscMessage(dut.USB, "Writing offline DUT via: {0}, ordering: {1}", write_mode, write_order);

            switch (write_mode)
            {
                // SettingBySetting is the only mode handled; any other value, such as an integer
                // cast to WriteMode, reaches the default branch and throws.
                case WriteMode.SettingBySetting:
                    {
                        Write_Setting_By_Setting(dut, write_order);
                        break;
                    }

                default:
                    {
                        throw new Exception("unknown, or unsupported write mode");
                    }
            }
        }

        public static CompareResult Compare(IEnumerable<IOfflineDUT> eduts)
        {
            CompareResult result = new CompareResult();

            // The input is read into an array once, so every image keeps a fixed index for the
            // loops below.
            result.EDUTs = eduts.ToArray();

            // Each image lists its addresses in address order, and Distinct then keeps the first
            // occurrence of each one, so an address found in any image gets a row.
            var addresses = result.EDUTs.SelectMany(x => x.Addresses(DUTRegisterOrder.ByAddress)).Distinct();
            // Setting names are gathered the same way, using each image's by-name order.
            var settings = result.EDUTs.SelectMany(x => x.Ordered_Settings(DUTSettingOrder.BySettingName).Select(s => s.Name)).Distinct();

            foreach (var address in addresses)
            {
                CompareRegisterResult r = new CompareRegisterResult() { Address = address, Values = new byte?[result.Count] };

                for (int i = 0; i < result.Count; i++)
                {
                    // The null-conditional gives null when an image has no register at this
                    // address.
                    r.Values[i] = result.EDUTs[i].Register(address)?.Value;
                }

                // Distinct counts null as a value of its own. For example, {0x10, null} has two
                // distinct values and so varies, while {0x10, 0x10} does not; with only one image
                // a row never varies.
                r.Varies = r.Values.Distinct().Count() > 1;

                result.Registers.Add(r);
            }

            foreach (var setting_id in settings)
            {
                var r = new CompareSettingResult() { Name = setting_id, Values = new ulong?[result.Count] };

                for (int i = 0; i < result.Count; i++)
                {
                    r.Values[i] = result.EDUTs[i].Get(setting_id);
                }

                r.Varies = r.Values.Distinct().Count() > 1;

                result.Settings.Add(r);
            }

            return result;
        }

        #endregion

        #region private methods

        /// <summary>
        /// Passes along the scratch text, its padding mode and its storage length from the design
        /// ID source.
        /// </summary>
        protected void Set_Design_ID(string setting_name_prefix, IUserScratchBasedDesignID design_id_data)
        {
            Set_Design_ID(setting_name_prefix, design_id_data.User_Scratch, design_id_data.User_Scratch_Padding, design_id_data.User_Scratch_Length);
        }

        protected void Set_Design_ID(string setting_name_prefix, string design_id, Com.ValmeRix.Timing.Misc.StringPadding padding_mode, int length)
        {
            // A null ID is treated as empty, so the whole area is filled with padding.
            design_id = design_id == null ? "" : design_id;

            // An ID exactly as long as the area is accepted; one that is a single character longer
            // throws.
            if (design_id.Length > length)
            {
                throw new ArgumentException("is too long for the USER_SCRATCH storage area");
            }

            // Null padding mode uses NUL characters and any other mode uses spaces, yet both are
            // appended on the right.
            char padding_char = padding_mode == Com.ValmeRix.Timing.Misc.StringPadding.Null ? (char)0x00 : ' ';

            // Example: "AB" with length 4 and a non-Null mode gives "AB  ", written as four
            // settings.
            design_id = design_id.PadRight(length, padding_char);

            // ASCII gives one byte per character, so the array length equals length after padding;
            // characters outside ASCII are turned into '?'.
            byte[] data = Encoding.ASCII.GetBytes(design_id);

            for (int i = 0; i < data.Length; i++)
            {
                // Setting names are the prefix followed by the index, such as P0, P1 for prefix P,
                // and each byte widens to the ulong Set overload.
                this.Set(setting_name_prefix + i, data[i]);
            }
        }

        #endregion

        #region protected & internal & protected internal methods

        /// <summary>
        /// Called by Write for SettingBySetting mode; the subclass decides how write_order is
        /// applied.
        /// </summary>
        protected abstract void Write_Setting_By_Setting(IDUT dut, DUTSettingOrder write_order);

        #endregion
    }
}
