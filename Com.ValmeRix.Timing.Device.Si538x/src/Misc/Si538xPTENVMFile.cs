/*
 * Loads a text NVM file into memory and can push its settings to a device. The constructor reads
 * the whole file and parses the header through HeaderItems. It then sets the device revision,
 * parses each NVM byte line into an NVMByte, checks the byte count and set-bit total against
 * figures the file may state, and reads name/value settings and a report section. Register-map
 * lookups for bytes and setting names depend on Header and Device_Revision, so those are set
 * first. Write_Volatile replays the cached settings through the API, and Update_Psuedo_Checksum
 * reparses a buffer to rewrite its count and bit totals.
 */
using XException = Com.ValmeRix.Timing.Misc.FormattedException;
using StringTable = A.Si538xStringTable;
using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;

using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Common1.API;

using Com.ValmeRix.Timing.Device.Si538x.IO;

using Com.ValmeRix.Timing.Device.Misc;

using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xPTENVMFile
    {
        /// <summary>
        /// Filters for Write_Volatile; registers are unlocked before the write and relocked after
        /// it when either flag is true. By default locked registers are written and trim settings
        /// are not.
        /// </summary>
        public class WriteOptions
        {
            public bool Write_Locked_Registers = true;

            public bool Write_Trim_Settings = false;
        }

        public class HeaderItems
        {
            #region Constructor(s)

            /// <summary>
            /// Parses header fields from the full file text. A failed first match, a missing or
            /// non-integer baseline, or a missing or unparsable timestamp throws. An unparsable
            /// part ID falls back to Si5381_GM instead.
            /// </summary>
            public HeaderItems(string buffer)
            {
                Match m = Regex.Match(buffer, StringTable.Get(158957));
                if (!m.Success)
                    throw new Exception(StringTable.Get(308695));
                // Text is the first match rewritten through a substitution pattern from the string
                // table.
                Text = m.Result(StringTable.Get(115152));

                try
                {
                    Part_ID = XUtils.Parse_Enum<PartID>(Header_Item(buffer, StringTable.Get(114710)));
                }
                catch
                {
                    Part_ID = PartID.Si5381_GM;
                }
                OPN = Header_Item(buffer, StringTable.Get(136949));
                Project_File = Header_Item(buffer, StringTable.Get(308774));
                Design_ID = Header_Item(buffer, StringTable.Get(308799));
                Creator = Header_Item(buffer, StringTable.Get(308836));
                string baseline = Header_Item(buffer, StringTable.Get(308857));
                if (string.IsNullOrWhiteSpace(baseline))
                    throw new Exception(StringTable.Get(308880));
                if (!int.TryParse(baseline, out Baseline_ID))
                    throw new XException(StringTable.Get(308921), new object[]{baseline});
                try
                {
                    // The timestamp comes from a dedicated pattern when it matches, otherwise from
                    // a named header item; any failure, including the case where neither is
                    // present, is wrapped in one XException.
                    Match m2 = Regex.Match(buffer, StringTable.Get(308994));
                    if (m2.Success)
                        Timestamp = DateUtils.Parse_Timestamp(m2.Result("$1"));
                    else if (!string.IsNullOrEmpty(Header_Item(buffer, StringTable.Get(309033))))
                        Timestamp = DateUtils.Parse_Timestamp(Header_Item(buffer, StringTable.Get(309033)));
                    else
                        throw new Exception(StringTable.Get(309052));
                }
                catch(Exception e)
                {
                    throw new XException(StringTable.Get(309089), e);
                }
            }

            #endregion
            #region Private Methods

            /// <summary>
            /// Returns the first capture group of a pattern built around the item name, or an empty
            /// string when it does not match, so callers see a missing item as empty rather than
            /// null.
            /// </summary>
            private string Header_Item(string buffer, string item)
            {
                Match m = Regex.Match(buffer, StringTable.Get(308619) + item + StringTable.Get(308634));
                if (!m.Success)
                    return "";
                return m.Result("$1");
            }

            #endregion

            #region Field(s)

            public PartID Part_ID;

            public string OPN;

            public string Project_File;

            public string Design_ID;

            public int Baseline_ID;

            public string Creator;

            public DateTime Timestamp;

            public string Text;

            #endregion

            #region Public Properties

            /// <summary>
            /// Looked up in the global part table by Part_ID on every access.
            /// </summary>
            public Si538xPart Part{get{return Si538xGlobals.Parts[Part_ID];}}

            public Si538xVariantID Variant_ID{get{return Part.Variant_ID;}}

            #endregion
        }

        /// <summary>
        /// One parsed NVM line: its type, volatile and internal addresses and data byte, plus the
        /// register map used to resolve the settings at the volatile address.
        /// </summary>
        public class NVMByte
        {
            #region Constructor(s)

            public NVMByte(Si538xRegisterMap regmap)
            {
                Reg_Map = regmap;
            }

            #endregion

            #region Field(s)

            public readonly Si538xRegisterMap Reg_Map;

            NVMType _Type;

            ushort _Vol_Addr = 0;

            ushort _Int_Addr = 0;

            byte _Data = 0;

            #endregion

            #region Public Properties

            public NVMType NVM_Type{get{return _Type;}internal set{_Type = value;}}

            public ushort Volatile_Addr{get{return _Vol_Addr;}internal set{_Vol_Addr = value;}}

            public ushort Internal_Addr{get{return _Int_Addr;}internal set{_Int_Addr = value;}}

            public byte Data{get{return _Data;}internal set {_Data = value;}}

            /// <summary>
            /// Recomputed from the register map on every access; it is not cached.
            /// </summary>
            public List<Si538xRegmapSetting> Settings{get{return Reg_Map.Settings_For_Address(Volatile_Addr);}}

            /// <summary>
            /// Reflects only the first setting mapped to the volatile address.
            /// </summary>
            public bool Is_Locked{get{return Settings[0].Is_Locked;}}

            #endregion
        }

        public class NVMByteList : List<NVMByte>
        {
            public NVMByteList():base()
            {
            }
        }

        #region Constructor(s)

        /// <summary>
        /// Any failure inside, including a file read error, is rethrown as one XException that
        /// carries the file name and the inner exception text.
        /// </summary>
        public Si538xPTENVMFile(string infile)
        {
            try
            {
                Match m;
                string buffer = File.ReadAllText(infile);
                Filename = infile;
                Header = new HeaderItems(buffer);
                Settings = new List<DUTSetting>();

                // Prefers a die-revision match, mapped through the part's generation. Without that
                // match, a direct device-revision match is required, and its absence throws.
                m = Regex.Match(buffer, StringTable.Get(148896), RegexOptions.IgnoreCase);
                if (m.Success)
                {
                    try
                    {
                        var dieconfig = XUtils.Parse_Enum<Si538xDieRevision>(m.Result("$1"));
                        Device_Revision = Si538xGlobals.Revisions.Device_Rev(Header.Part.Gen_ID, dieconfig);
                    }
                    catch (Exception e)
                    {
                        throw new Exception(StringTable.Get(148965), e);
                    }
                }
                else
                {
                    m = Regex.Match(buffer, StringTable.Get(149076), RegexOptions.IgnoreCase);
                    if (!m.Success)
                        throw new Exception(StringTable.Get(149151));
                    try
                    {
                        Device_Revision = XUtils.Parse_Enum<Si538xDeviceRevision>(m.Result("$1"));
                    }
                    catch (Exception e)
                    {
                        throw new Exception(StringTable.Get(148965), e);
                    }
                }

                // Reg_Map is derived from Header and Device_Revision, so NVMByte objects can only
                // be built after both are set above.
                NVM = new NVMByteList();
                foreach (String line in Regex.Split(Get_Section(buffer, StringTable.Get(149309)), StringTable.Get(149316)))
                {
                    // Each line is lowercased before matching, so the type token below is compared
                    // in lowercase. Lines that do not match are skipped without error.
                    m = Regex.Match(line.ToLower(), StringTable.Get(149331));
                    if (m.Success)
                    {
                        NVMByte b = new NVMByte(Reg_Map);
                        // Only the one type token maps to Internal; any other token becomes
                        // Volatile.
                        b.NVM_Type = m.Result("$1") == StringTable.Get(149491) ? NVMType.Internal : NVMType.Volatile;
                        b.Volatile_Addr = (ushort)BitUtils.Parse_Hex_UInt(m.Result("$2"));
                        b.Internal_Addr = (ushort)BitUtils.Parse_Hex_UInt(m.Result("$3"));
                        b.Data = BitUtils.Parse_Hex_Byte(m.Result("$4"));
                        // Set bits are summed over all data bytes, e.g. data 0x0F and 0x81 add 4
                        // and 2 for a total of 6.
                        NVM_Bit_Count += BitUtils.Count_Bits((ulong)b.Data);
                        NVM.Add(b);
                    }
                }
                if (NVM.Count == 0)
                    throw new Exception(StringTable.Get(149504));

                // Each of these checks runs only when the file states the figure. A mismatch
                // throws with the parsed value and the stated value.
                m = Regex.Match(buffer, StringTable.Get(149587));
                if (m.Success)
                {
                    int count = int.Parse(m.Result("$1"));
                    if (count != NVM.Count)
                        throw new XException(StringTable.Get(149640), new object[]{NVM.Count, count});
                }

                m = Regex.Match(buffer, StringTable.Get(149765));
                if (m.Success)
                {
                    int count = int.Parse(m.Result("$1"));
                    if (count != NVM_Bit_Count)
                        throw new XException(StringTable.Get(149820), new object[]{NVM_Bit_Count, count});
                }

                // Blank lines are skipped, but any non-blank line that fails the setting pattern
                // aborts the whole load.
                foreach (var setting in Regex.Split(Get_Clean_Section(buffer, StringTable.Get(149945)), StringTable.Get(149316)))
                {
                    if (!string.IsNullOrWhiteSpace(setting))
                    {
                        m = Regex.Match(setting, StringTable.Get(149986));
                        if (!m.Success)
                            throw new XException(StringTable.Get(150029), new object[]{setting});
                        // The value is parsed as a decimal ulong.
                        DUTSetting s = new DUTSetting(){Name = m.Result("$1"),Value = ulong.Parse(m.Result("$2"))};
                        // The customer-facing name is resolved for each setting through the
                        // register map for this part.
                        s.Customer_Name = Reg_Map.Customer_Name(Header.Part_ID, s.Name);
                        Settings.Add(s);
                    }
                }
                Report = Get_Clean_Section(buffer, StringTable.Get(150084));
            }
            catch(Exception e)
            {
                throw new XException(StringTable.Get(150111), new object[]{infile, XUtils.Exception_Text(e)});
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Returns the first capture group between start and end markers built from tag, matched
        /// across lines. A missing section gives an empty string.
        /// </summary>
        string Get_Section(string buffer, string tag)
        {
            Match m = Regex.Match(buffer, StringTable.Get(148817) + tag +
                    StringTable.Get(148834) + tag, RegexOptions.Singleline);
            if (!m.Success)
                return "";
            return m.Result("$1");
        }

        string Get_Clean_Section(string buffer, string tag)
        {
            // The same section, with every match of a cleanup pattern removed in multiline mode.
            return Regex.Replace(Get_Section(buffer, tag), StringTable.Get(148889), "", RegexOptions.Multiline);
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Writes the settings cached by an easy DUT built from this file to the device while
        /// holding the API lock. Batch start, progress and end are logged.
        /// </summary>
        public void Write_Volatile(Si538xAPI api, WriteOptions opts)
        {
            bool extra = opts.Write_Locked_Registers || opts.Write_Trim_Settings;
            // Trim fields for the API's die revision; each cached setting is checked against them
            // by ID.
            var trims = Si538xUtils.PTE_Trims(api.Die_Revision);

            var cache = new Si538xEasyDUT(this).Settings;

            string tag = StringTable.Get(148453);
            TimingLogger.OnStartBatchProcess(LogSource.PROGRAMMING, api.USB, false, tag);
            TimingLogger.OnProgressBarStart(LogSource.PROGRAMMING, api.USB, 0, cache.Count, tag);
            // Skip_Polling is raised for the whole write and lowered in the finally block, so an
            // exception still restores it, relocks the registers and ends the logged batch.
            api.Skip_Polling++;
            try
            {
                if (extra)
                    api.DUT.Unlock_Registers();
                using(api.Lock())
                {
                    int progress = 0;
                    foreach (var item in cache)
                    {
                        ++progress;
                        Si5380Field id = item.Key;
                        OfflineDUT<Si538xRegmapRevision, Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>.SettingsCacheEntry cacheEntry = item.Value;

                        // Locked fields are skipped with a log message unless their WriteOptions
                        // flag allows them, and trim fields likewise below.
                        if (cacheEntry.Info.Is_Locked && !opts.Write_Locked_Registers)
                        {
                            TimingLogger.OnMiscMessage(LogSource.PROGRAMMING, api.USB, StringTable.Get(148564), new object[]{id});
                            continue;
                        }
                        if (trims.Any(t => t.ID == id) && !opts.Write_Trim_Settings)
                        {
                            TimingLogger.OnMiscMessage(LogSource.PROGRAMMING, api.USB, StringTable.Get(148617), new object[]{id});
                            continue;
                        }

                        if (progress++ % 5 == 0)
                            TimingLogger.OnProgressBarUpdate(api.USB, progress, "");
                        api.DUT.Write_Setting(id, cacheEntry.Value);
                    }
                }
                // Reached only when every write succeeds.
                TimingLogger.OnProgressBarEnd(api.USB, StringTable.Get(148674));
            }
            finally
            {
                if (extra)
                    api.DUT.Relock_Registers();
                TimingLogger.OnEndBatchProcess(api.USB);
                api.Skip_Polling--;
            }
        }

        /// <summary>
        /// Both overloads match by the setting's name string and return the default value when no
        /// setting matches.
        /// </summary>
        public DUTSetting Find_Setting(Si5380Field setting_id)
        {
            return Find_Setting(setting_id.ToString());
        }

        public DUTSetting Find_Setting(string setting_id)
        {
            return Settings.Find(s => s.Name == setting_id);
        }

        /// <summary>
        /// Parses a buffer to recompute its totals. A pattern is stripped first, and the stripped
        /// text is written to a temp file and loaded. The matching text is then replaced with the
        /// new NVM byte count and set-bit count. The temp file is deleted in the finally block even
        /// if parsing throws.
        /// </summary>
        public static string Update_Psuedo_Checksum(string nvm_buffer)
        {
            string filename = Path.GetTempFileName();
            try
            {
                nvm_buffer = Regex.Replace(nvm_buffer, StringTable.Get(148691), "");
                File.WriteAllText(filename, nvm_buffer);
                Si538xPTENVMFile file = new Si538xPTENVMFile(filename);
                nvm_buffer = Regex.Replace(nvm_buffer, StringTable.Get(148728), 
                        StringTable.Get(148747) + file.NVM.Count.ToString() + 
                        StringTable.Get(148790) + file.NVM_Bit_Count.ToString());
                return nvm_buffer;
            }
            finally
            {
                CommonUtils.Delete_File(filename, true);
            }
        }

        /// <summary>
        /// Creates an easy DUT for this part and device revision, filled from this file only when
        /// fill_nvm is true.
        /// </summary>
        public Si538xEasyDUT Create_EDUT(bool fill_nvm)
        {
            Si538xEasyDUT edut = new Si538xEasyDUT(Header.Part_ID, Device_Revision);
            if (fill_nvm)
                edut.Fill(this);
            return edut;
        }

        #endregion

        #region Private property implementations(s)

        private HeaderItems _Header;

        private NVMByteList _NVM;

        private int _NVM_Bit_Count = 0;

        List<DUTSetting> _Settings = null;

        private string _Report = null;

        private string _Filename = null;

        Si538xDeviceRevision _Device_Revision;

        #endregion

        #region Public Properties

        public HeaderItems Header{get{return _Header;}private set{_Header = value;}}

        public NVMByteList NVM{get{return _NVM;}private set{_NVM = value;}}

        public int NVM_Bit_Count{get{return _NVM_Bit_Count;}private set{_NVM_Bit_Count = value;}}

        public List<DUTSetting> Settings{get{return _Settings;}private set{_Settings = value;}}

        public string Report{get{return _Report;}private set{_Report = value;}}

        public string Filename{get{return _Filename;}private set{_Filename = value;}}

        /// <summary>
        /// Both are derived from Header and Device_Revision on every access, so they are meaningful
        /// only after the constructor has set those.
        /// </summary>
        public Si538xRegisterMap Reg_Map{get{return Si538xGlobals.Reg_Map(Header.Part_ID, Regmap_Revision);}}

        public Si538xRegmapRevision Regmap_Revision{get{return Si538xGlobals.Revisions.Regmap_Rev(Header.Part.Gen_ID, Device_Revision);}}

        public Si538xDeviceRevision Device_Revision{get{return _Device_Revision;}private set{_Device_Revision = value;}}

        #endregion
    }
}
