/*
 * Holds a snapshot of a Si538x device's registers: volatile values, up to three NVM bank values
 * per register, and bankless NVM words. It converts that snapshot to and from a line-based text
 * dump, a PTE NVM file, a register script and a settings report. Every constructor fills Registers
 * (keyed by volatile address) and Bankless (keyed by NVMC address). It then calls
 * Construct_From_Bankless, which takes the active banks from bankless words 0 and 1, and
 * Construct, which derives part, grade, die revision, baseline ID and device revision. The read
 * modes decide which values were filled, and Save and the report use the same modes to print the
 * missing ones as N/A.
 */
using RegisterScript = A.RegisterScript;
using RegisterScriptCommand = A.RegisterScriptItem;
using RegisterScriptCommandWrite = A.RegisterScriptWrite;
using RegisterScriptCommandType = A.RegisterScriptItem.RegisterScriptItemType;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    [Serializable]
    public class Si538xDUTDump
    {
        /// <summary>
        /// Maps each NVM type to the label written in a dump row's Type column and to how many
        /// banks that type has. Put overwrites any existing entry for the same type.
        /// </summary>
        public class NVMBankInfoDictionary : Dictionary<NVMType, NVMBankInfo> 
        { 
            internal void Put(NVMType type, string label, int num_banks) 
            { 
                this[type] = new NVMBankInfo() { Type = type, Label = label, Num_Banks = num_banks }; 
            }
        }

        /// <summary>
        /// Options for Report: which settings are listed, the output format, how names are shown,
        /// and whether one NVM column or three are produced.
        /// </summary>
        public class SettingsReportOptions
        {
            public bool Customer_Documented_Only;
            public LineOutputFormat Format = LineOutputFormat.Text;
            /// <summary>
            /// When true, the report shows one NVM column taken from the active bank of each
            /// setting's NVM type. When false, it shows bank 0, 1 and 2 columns.
            /// </summary>
            public bool Current_NVM_Bank_Only = true;
            /// <summary>
            /// When true and at least one setting differs, a list of the differing setting names is
            /// put before the table, except in Tab and CSV output.
            /// </summary>
            public bool Summarize_Different_Setting_Names;
            public SettingNameMode Setting_Name_Mode = SettingNameMode.English;
        }

        /// <summary>
        /// Options for reading a live device. API must be set, because the constructor casts it and
        /// uses its USB link throughout.
        /// </summary>
        public class OnlineCreateOptions
        {
            public IDUTEVBDeviceAPI API;
            public VolatileReadMode Volatile_Mode = VolatileReadMode.Include;
            /// <summary>
            /// CurrentBankOnly reads one user pass and one ValmeRix pass, each at the active bank
            /// found in bankless words 0 and 1.
            /// </summary>
            public NonVolatileReadMode Non_Volatile_Mode = NonVolatileReadMode.CurrentBankOnly;
            /// <summary>
            /// When false, ValmeRix NVM registers are left out of Registers altogether and the
            /// ValmeRix bank passes are skipped.
            /// </summary>
            public bool Include_ZalvoLix_Registers = true;

            public OnlineCreateOptions() { }
            public OnlineCreateOptions(IDUTEVBDeviceAPI api) { API = api; }
        }

        /// <summary>
        /// Dictionary used for both Registers (volatile address keys) and Bankless (NVMC address
        /// keys).
        /// </summary>
        public class RegisterDictionary : Dictionary<UInt16, Register> {  }

        public class NVMBankInfo
        {
            public NVMType Type;
            public string Label;
            public int Num_Banks;

        }

        /// <summary>
        /// One row of a dump. A null field means the value was not read or does not exist, and it
        /// is written as N/A. NVM is indexed by bank number: user registers use slots 0 to 2 and
        /// ValmeRix registers use 0 and 1.
        /// </summary>
        [Serializable]
        public class Register
        {
            public NVMType NVM_Type;
            public UInt16? Volatile_Addr;
            public UInt16? NVMC_Addr;
            public byte? Volatile;
            public byte?[] NVM = new byte?[3];
            public byte? NVM_No_Bank;

            /// <summary>
            /// Picks one value for callers that do not care where it came from: volatile first,
            /// then the bankless word, then the highest-numbered filled bank. Example: Volatile
            /// null, NVM_No_Bank null, NVM {0x10, 0x20, null} gives 0x20. Construct uses this to
            /// read part, grade and revision registers.
            /// </summary>
            public byte? Any 
            { 
                get
                {
                    if (Volatile!= null)
                        return Volatile;
                    if (NVM_No_Bank != null)
                        return NVM_No_Bank;
                    for (int i=NVM.Length-1; i >= 0; i--)
                    {
                        if (NVM[i] != null)
                            return NVM[i];
                    }
                    return null;
                }
            }
        }

        /// <summary>
        /// Written by name on the "Volatile State" header line and parsed back by name, so renaming
        /// a member stops dumps that contain the old name from loading.
        /// </summary>
        [Serializable]
        public enum VolatileReadMode
        {
            Skip,
            Include,
        }

        /// <summary>
        /// The first four members decide which banks are read and printed, through Skip_User_Bank
        /// and Skip_ValmeRix_Bank. Like VolatileReadMode, they are written to and parsed from the
        /// "NVM State" header line by name.
        /// </summary>
        [Serializable]
        public enum NonVolatileReadMode
        {
            Skip,
            AllBanks,
            UpToCurrentBank,
            CurrentBankOnly,
            // The dump window's three NVM read choices (bank, fixed, test area): values of their own.
            BANK,
            FIXED,
            TEST_AREA,
        }

        /// <summary>
        /// Selects one stored value of a register. NVMNoBank looks in Bankless and every other
        /// member looks in Registers.
        /// </summary>
        [Serializable]
        public enum ValueField
        {
            Volatile,
            NVMBank0,
            NVMBank1,
            NVMBank2,
            NVMNoBank,
        }

        /// <summary>
        /// Chooses which side of each register the register-script constructor fills: the volatile
        /// value, bank 0 of NVM, or both.
        /// </summary>
        public enum RegisterScriptTarget
        {
            VolatileOnly,
            NonVolatileOnly,
            Both,
        }

        /// <summary>
        /// Shared by all instances. It is filled once by the static constructor and read by Save to
        /// label rows.
        /// </summary>
        static NVMBankInfoDictionary zBank_Info;
        public static NVMBankInfoDictionary Bank_Info
        {
            get { return zBank_Info; }
            private set { zBank_Info = value; }
        }

        public RegisterDictionary Registers { get; private set; }
        public RegisterDictionary Bankless { get; private set; }
        /// <summary>
        /// Yields the bankless rows first, so Save writes the "none" rows before the
        /// volatile-addressed ones.
        /// </summary>
        public IEnumerable<Register> All { get { return Bankless.Values.Concat(Registers.Values); } }
        public NVMBankID Active_User_Bank { get; private set; }
        public NVMBankID Active_ValmeRix_Bank { get; private set; }
        public Si538xPartAndGradeInfo Part_And_Grade { get; private set; }
        /// <summary>
        /// Works only after Construct has set Part_And_Grade. Before that it throws.
        /// </summary>
        public PartID Part_ID { get { return Part_And_Grade.Part_ID; } }
        public string Device_Grade { get; private set; }
        public byte? Die_Rev_Reg { get; private set; }
        /// <summary>
        /// The cast accepts any nibble value. Only a null Die_Rev_Reg makes .Value throw, and the
        /// catch then turns that into Unknown.
        /// </summary>
        public Si538xDieRevision Die_Rev
        {
            get
            {
                try
                {
                    return (Si538xDieRevision)Die_Rev_Reg.Value;
                }
                catch
                {
                    return Si538xDieRevision.Unknown;
                }
            }
        }
        public byte? Baseline_ID { get; private set; }
        public VolatileReadMode Volatile_Mode { get; private set; }
        public NonVolatileReadMode Non_Volatile_Mode { get; private set; }
        public bool Has_ZalvoLix_Registers { get; private set; }
        /// <summary>
        /// The default constructor sets 2. The file constructor sets 1 and relies on a
        /// file_format_version line to change it.
        /// </summary>
        public int File_Format_Version { get; private set; }
        public string Filename { get; private set; }
        public Si538xDeviceRevision Device_Revision { get; private set; }

        /// <summary>
        /// Looked up again on every access from Part_ID and Device_Revision, so it depends on
        /// Construct having run.
        /// </summary>
        [XmlIgnore]
        public Si538xRegisterMap Reg_Map { get { return Si538xGlobals.Reg_Map(Part_ID, Device_Revision); } }

        [XmlIgnore]
        public Si538xRegmapRevision Regmap_Revision
        {
            get
            {
                return Si538xGlobals.Revisions.Regmap_Rev(Die_Rev);
            }
        }

        /// <summary>
        /// Set only when the file constructor decrypted the file successfully. It stays false for
        /// plain-text dumps.
        /// </summary>
        public bool Via_Encrypted_File { get; private set; }

        public static int Latest_File_Format_Version; 

        /// <summary>
        /// These labels must match the case strings in the file constructor's type switch, or rows
        /// will not read back. The counts are 2 ValmeRix banks and 3 user banks.
        /// </summary>
        static Si538xDUTDump()
        {
            Bank_Info = new NVMBankInfoDictionary();
            Bank_Info.Put(NVMType.Volatile_Only, "volatile", 0);
            Bank_Info.Put(NVMType.No_Bank_NVM, "none", 0);
            Bank_Info.Put(NVMType.ValmeRix_NVM, "slabs", 2);
            Bank_Info.Put(NVMType.User_NVM, "user", 3);
        }

        /// <summary>
        /// Leaves Part_And_Grade and the revision fields unset, because Construct is not called
        /// here. The other constructors chain to this one and run Construct themselves.
        /// </summary>
        public Si538xDUTDump()
        {
            Registers = new RegisterDictionary();
            Bankless = new RegisterDictionary();
            File_Format_Version = 2;
        }

        /// <summary>
        /// Reads a live device while holding the API lock with polling suspended. The finally block
        /// resumes polling and closes the logging batch even if the read fails or is cancelled.
        /// Construct runs after the lock is released, on values already read, so its errors are not
        /// reported as cancellations.
        /// </summary>
        public Si538xDUTDump(OnlineCreateOptions opts, System.Threading.CancellationToken ct = new System.Threading.CancellationToken()) : this()
        {
            try
            {
                ++((IDeviceAPI)opts.API).Skip_Polling;
                using (((IDeviceAPI)opts.API).Lock())
                {
                    // Opens a logging batch that the finally block closes with OnEndBatchProcess.
                    TimingLogger.OnStartBatchProcess(LogSource.Dump, opts.API.USB, true, "Si538x dump");
                    Init_From_Device(opts, ct);
                }
            }
            catch (OperationCanceledException)
            {
                TimingLogger.OnMiscMessage(opts.API.USB, "Device Dump canceled by user or actively cancelled by code.");
                throw;
            }
            finally
            {
                --((IDeviceAPI)opts.API).Skip_Polling;
                TimingLogger.OnEndBatchProcess(opts.API.USB);
            }
            Construct();
        }

        /// <summary>
        /// Uses default options: volatile values included, current NVM bank only, ZalvoLix
        /// registers included.
        /// </summary>
        public Si538xDUTDump(Si538xAPI api, System.Threading.CancellationToken ct = new System.Threading.CancellationToken()) : this(new OnlineCreateOptions((IDUTEVBDeviceAPI)api), ct)
        {
        }

        /// <summary>
        /// Parses a dump written by Save, encrypted or plain. Header lines set the read modes and
        /// the file format version. Every line whose first token is an NVM type label becomes a
        /// Register. Version 1 (no version line) is rejected only after the whole file has been
        /// read.
        /// </summary>
        public Si538xDUTDump(string infile) : this()
        {
            Filename = infile;
            File_Format_Version = 1;

            // Matches a first token followed by exactly seven values. Each value is 0x-prefixed
            // hex, decimal, na, n/a or none. Group 1 is the type and groups 2 to 8 are Address,
            // Volatile, NVMC, NVM0, NVM1, NVM2 and NoBank. Example: "user 0x0016 0x00 0x8000 0x00
            // 0x00 0x00 N/A" matches.
            string read_from_regex = @"^\s*(\S+)" + string.Concat(Enumerable.Repeat(@"\s+(0[xX][0-9a-fA-F]+|[0-9]+|[nN]/?[aA]|[nN]one)", 7));
            // A line that matches the row pattern but whose first token is "type" (in any case) is
            // skipped rather than rejected.
            string header_key = "type";
            string text;
            // A SecurityException from Decrypt makes the file be read again as plain text. Any
            // other exception propagates to the caller.
            try
            {
                text = Decrypt(infile);
                Via_Encrypted_File = true;
            }
            catch (System.Security.SecurityException)
            {
                text = System.IO.File.ReadAllText(infile);
            }
            int line_num = 0;
            // Splitting on runs of CR/LF drops blank lines, so line_num counts only non-empty
            // lines. It can be lower than an editor's line number when the file has blank lines.
            foreach (string raw_line in System.Text.RegularExpressions.Regex.Split(text, @"[\r\n]+"))
            {
                line_num++;

                // Handle one optional additional header line showing what kind of ValmeRix Registers are included

                var m = System.Text.RegularExpressions.Regex.Match(raw_line, @"^Include\s+ZalvoLix\s+Registers\s+(\S+)\s*");
                // Any value other than exactly "Yes" gives false. If the header line appears more
                // than once, the last one wins.
                if (m.Success)
                    Has_ZalvoLix_Registers = (m.Result("$1") == @"Yes");

                // Handle one optional additional header line showing volatile and NVM options at the time of dump

                m = System.Text.RegularExpressions.Regex.Match(raw_line, @"^Volatile\s+State\s+(\S+)\s*");
                if (m.Success)
                    Volatile_Mode = m.Result("$1").GetEnum<VolatileReadMode>();

                m = System.Text.RegularExpressions.Regex.Match(raw_line, @"^NVM\s+State\s+(\S+)\s*");
                if (m.Success)
                    Non_Volatile_Mode = m.Result("$1").GetEnum<NonVolatileReadMode>();

                // Handle the optional additional line giving the file format

                m = System.Text.RegularExpressions.Regex.Match(raw_line, @"^file_format_version\s+(\S+)");
                // A non-integer value makes int.Parse throw. This happens outside the per-row
                // catch, so the message carries no line number.
                if (m.Success)
                    File_Format_Version = int.Parse(m.Result("$1"));

                // Handle the register lines

                m = System.Text.RegularExpressions.Regex.Match(raw_line, read_from_regex);
                if (m.Success)
                {
                    // Lower-casing lets "User" or "USER" match the label switch below.
                    string single_nvm_bank_key = m.Result("$1").ToLower();
                    if (single_nvm_bank_key != header_key)
                    { 
                        Register reg = new Register();
                        try
                        {
                            switch (single_nvm_bank_key)
                            {
                                case "none": reg.NVM_Type = NVMType.No_Bank_NVM; break;
                                case "slabs": reg.NVM_Type = NVMType.ValmeRix_NVM; break;
                                case "user": reg.NVM_Type = NVMType.User_NVM; break;
                                case "volatile": reg.NVM_Type = NVMType.Volatile_Only; break;
                                default: throw new ArgumentException("Line {0} incorrectly specifies register NVM type '{1}'".Build(line_num, single_nvm_bank_key));
                            }
                            reg.Volatile_Addr = Decode_Mask_Value("Address: ", m.Groups[2].Value);
                            reg.Volatile = Decode_Byte("Volatile", m.Groups[3].Value);
                            reg.NVMC_Addr = Decode_Mask_Value("NVMC: ", m.Groups[4].Value);
                            reg.NVM[0] = Decode_Byte("NVM0", m.Groups[5].Value);
                            reg.NVM[1] = Decode_Byte("NVM1", m.Groups[6].Value);
                            reg.NVM[2] = Decode_Byte("NVM2", m.Groups[7].Value);
                            reg.NVM_No_Bank = Decode_Byte("NVM NOBANK", m.Groups[8].Value);
                            // Bankless rows are keyed by NVMC address and all others by volatile
                            // address. If the key column is N/A, .Value throws and the catch
                            // reports it as a parse error. A later row with the same key replaces
                            // the earlier one.
                            if (reg.NVM_Type == NVMType.No_Bank_NVM)
                                Bankless[reg.NVMC_Addr.Value] = reg;
                            else
                                Registers[reg.Volatile_Addr.Value] = reg;
                        }
                        catch (Exception ex)
                        {
                            // Every failure on a row is rethrown as a plain Exception that carries
                            // the line number and the original message. The original exception
                            // type is lost.
                            throw new Exception("Parse line {0}: {1}".Build(line_num, ex.Message));
                        }
                    }
                }
            }
            if (File_Format_Version == 1)
                throw new Exception("File appears to be an old format -- no File Format version was specified.\nArchive this file.");
            // Active banks come from the parsed bankless rows. Construct then needs the
            // volatile-addressed rows 0, 2, 3, 4, 5 and 638 for its derived fields.
            Construct_From_Bankless();
            Construct();
        }

        /// <summary>
        /// Each NVM allocation goes into bank 0 only. The banks are then forced to Bank0 so NVM()
        /// and the report read that slot. This overrides the None that Construct_From_Bankless
        /// gives when there are no bankless rows. Volatile_Mode Skip makes Save print volatile
        /// values as N/A.
        /// </summary>
        public Si538xDUTDump(Si538xPTENVMFile nvm) : this()
        {
            foreach (var alloc in nvm.NVM)
            {
                Register reg = new Register();
                reg.Volatile_Addr = alloc.Volatile_Addr;
                reg.NVM[0] = alloc.Data;
                reg.NVM_Type = alloc.NVM_Type;
                Registers[reg.Volatile_Addr.Value] = reg;
            }
            Construct_From_Bankless(); 
            Construct();
            Active_ValmeRix_Bank = NVMBankID.Bank0;
            Active_User_Bank = NVMBankID.Bank0;
            Has_ZalvoLix_Registers = true;
            Non_Volatile_Mode = NonVolatileReadMode.CurrentBankOnly;
            Volatile_Mode = VolatileReadMode.Skip;
        }

        /// <summary>
        /// Builds a dump from the WRITE_REG commands of a script. Each command's NVM type comes
        /// from the first register map entry at its address. That lookup throws for an address the
        /// map does not know.
        /// </summary>
        public Si538xDUTDump(PartID part_id, Si538xRegmapRevision regmap_rev, RegisterScript script, RegisterScriptTarget target) : this()
        {
            Si538xRegisterMap regmap = Si538xGlobals.Reg_Map(part_id, regmap_rev);

            foreach (RegisterScriptCommand cmd in script)
            {
                if (cmd.Type == RegisterScriptCommandType.WRITE_REG)
                {
                    Si538xRegmapRegister reg = regmap.Registers_For_Address(((RegisterScriptCommandWrite)cmd).Address)[0];
                    Register d = new Register();
                    d.Volatile_Addr = (UInt16)(((RegisterScriptCommandWrite)cmd).Address);
                    d.NVM_Type = reg.NVM_Type;
                    // Only banked NVM registers get an NVMC address. Volatile-only and bankless
                    // types leave it null.
                    if (reg.NVM_Type == NVMType.ValmeRix_NVM || reg.NVM_Type == NVMType.User_NVM)
                        d.NVMC_Addr = (UInt16)(reg.Addr_Int);
                    if (target != RegisterScriptTarget.NonVolatileOnly)
                        d.Volatile = ((RegisterScriptCommandWrite)cmd).Value;
                    if (target != RegisterScriptTarget.VolatileOnly)
                    {
                        if (reg.NVM_Type != NVMType.Volatile_Only)
                            d.NVM = new byte?[] { ((RegisterScriptCommandWrite)cmd).Value, null, null };
                    }
                    // A later write to the same address replaces the whole earlier entry, so the
                    // last write in the script wins.
                    Registers[d.Volatile_Addr.Value] = d;
                }
            }
            Construct_From_Bankless();
            // Construct failures are ignored here. The revision fields it could not set are then
            // filled from the part ID and regmap revision, which the caller passes in.
            try
            {
                Construct();
            }
            catch { }
            if (Die_Rev == Si538xDieRevision.Unknown)
                Die_Rev_Reg = (byte)Si538xGlobals.Revisions.Die_Rev(part_id, regmap_rev);
            if (Device_Revision == Si538xDeviceRevision.Unknown)
                Device_Revision = Si538xGlobals.Revisions.Device_Rev(part_id, regmap_rev);

            Has_ZalvoLix_Registers = true;
            if (target != RegisterScriptTarget.NonVolatileOnly)
                Volatile_Mode = VolatileReadMode.Include;
            else
                Volatile_Mode = VolatileReadMode.Skip;
            if (target != RegisterScriptTarget.VolatileOnly)
            {
                // Bank 0 is the only slot this constructor fills, so it is marked active for both
                // NVM types.
                Non_Volatile_Mode = NonVolatileReadMode.CurrentBankOnly;
                Active_User_Bank = NVMBankID.Bank0;
                Active_ValmeRix_Bank = NVMBankID.Bank0;
            }
            else
                Non_Volatile_Mode = NonVolatileReadMode.Skip;
        }

        // File I/O

        public static string Decrypt(string dump_pathname)
        {
            // Reads the whole file and decrypts it with the same fixed key that Save(outfile,
            // true) uses for encryption.
            return System.IO.File.ReadAllText(dump_pathname).Decrypt("ENCRYPTION_KEY_PLACEHOLDER");
        }

        /// <summary>
        /// Builds a dump with one row of each NVM type and every value set to zero. Construct is
        /// not called, so the derived fields stay unset.
        /// </summary>
        public static Si538xDUTDump Create_Example()
        {
            Si538xDUTDump ret = new Si538xDUTDump();
            Register reg;
            ret.Bankless[0] = new Register() { NVM_Type = NVMType.No_Bank_NVM, NVMC_Addr = 0, NVM_No_Bank = 0 };
            // The ValmeRix row fills only NVM0 and NVM1, matching its two banks. The user row
            // below fills all three.
            reg = new Register() { NVM_Type = NVMType.ValmeRix_NVM, NVMC_Addr=35805, Volatile_Addr = 2, Volatile = 0 };
            reg.NVM[0] = 0;
            reg.NVM[1] = 0;
            ret.Registers[reg.Volatile_Addr.Value] = reg;
            reg = new Register() { NVM_Type = NVMType.User_NVM, NVMC_Addr = 0x8000, Volatile_Addr = 22, Volatile = 0 };
            reg.NVM[0] = 0;
            reg.NVM[1] = 0;
            reg.NVM[2] = 0;
            ret.Registers[reg.Volatile_Addr.Value] = reg;
            reg = new Register() { NVM_Type = NVMType.Volatile_Only, Volatile_Addr = 12, Volatile = 0 };
            ret.Registers[reg.Volatile_Addr.Value] = reg;
            return ret;
        }

        /// <summary>
        /// Writes the header and one row per register. On reading back, the file constructor uses
        /// only the rows plus the file_format_version, Include ZalvoLix, Volatile State and NVM
        /// State lines. Part number, die revision, baseline ID and active banks are derived again
        /// from the registers.
        /// </summary>
        public string Save()
        {
            MultiLineOutput mlo = new MultiLineOutput();

            mlo.Add("Si538x Device Dump, {0}", Globals.Application_Name);
            mlo.Add("Date {0}", Globals.TimingDateTime.Now);
            mlo.Add("file_format_version {0}", File_Format_Version);
            mlo.Add("");
            mlo.Add("Only lines beginning with an NVM type are read back in; do not modify any other line.");
            mlo.Add("");
            mlo.Add("Type:      'volatile', 'slabs', 'user' or 'none' (bankless NVM register).");
            mlo.Add("Address:   volatile register address in HEX (or DEC if not prefaced with 0x).");
            mlo.Add("Volatile:  volatile register value in HEX (or DEC if not prefaced with 0x).");
            mlo.Add("NVMC:      nvm address number in HEX (or DEC if not prefaced with 0x).");
            mlo.Add("NVM0:      nvm bank0 register value in HEX (or 'N/A' if nonexistent).");
            mlo.Add("NVM1/NVM2: nvm bank1 and bank2 register values in HEX (or 'N/A' if nonexistent).");
            mlo.Add("NoBank:    bankless nvm register value in HEX (or 'N/A' if nonexistent).");
            mlo.Add("");
            mlo.Add("Part Number   Si{0}", Part_ID);
            mlo.Add("Die Revision  {0} ({1})", Die_Rev, Die_Rev_Reg);
            mlo.Add("Baseline ID   {0}", Baseline_ID);
            mlo.Add("");
            mlo.Add("Active ValmeRix NVM Bank    {0}", Active_ValmeRix_Bank);
            mlo.Add("Active User NVM Bank      {0}", Active_User_Bank);
            mlo.Add("");
            mlo.Add("Include ZalvoLix Registers   {0}", Has_ZalvoLix_Registers ? @"Yes" : @"No");
            mlo.Add("Volatile State            {0}", Volatile_Mode);
            mlo.Add("NVM State                 {0}", Non_Volatile_Mode);
            mlo.Add();
            mlo.Add("Type Address Volatile NVMC NVM0 NVM1 NVM2 NoBank");

            foreach (Register reg in All)
            {
                // Rows whose NVM type has no Bank_Info entry are left out of the output without
                // notice.
                if (Bank_Info.ContainsKey(reg.NVM_Type))
                {
                    NVMBankInfo info = Bank_Info[reg.NVM_Type];
                    // Writes eight tokens, matching read_from_regex. A value hidden by the read
                    // modes or absent is printed as N/A and reads back as null. Example: user
                    // register 22 with every value zero in CurrentBankOnly mode with active user
                    // bank 0 gives "user 0x0016 0x00 0x8000 0x00 N/A N/A N/A".
                    mlo.Add("{0} {1} {2} {3} {4} {5} {6} {7}",
                            info.Label,
                            Addr(reg.Volatile_Addr), VM_Byte(reg),
                            Addr(reg.NVMC_Addr), NVM_Byte(reg, 0), NVM_Byte(reg, 1), NVM_Byte(reg, 2), Byte(reg.NVM_No_Bank)                            
                            );
                }
            }
            return mlo.ToString();
        }

        public void Save(string outfile, bool encrypt=false)
        {
            string data = Save();
            // The encrypted text can be loaded again through the file constructor, whose Decrypt
            // call uses the same key.
            if (encrypt)
                data = data.Encrypt("ENCRYPTION_KEY_PLACEHOLDER");
            System.IO.File.WriteAllText(outfile, data);
        }

        // Settings Report

        public string Report(SettingsReportOptions opts)
        {
            // Builds a table with one row per setting of the register map, in address order. It
            // keeps settings whose first register is in the dump and that Include_Setting accepts.
            // A row is marked and coloured when its volatile value differs from the active NVM
            // bank value. The name mode returned by the register map, not the requested one,
            // chooses the name columns.
            SettingNameMode setting_name_mode = Reg_Map.Real_Settings_Name_Mode(Part_ID, opts.Setting_Name_Mode); 
             
            MultiLineOutput mlo_differences = new MultiLineOutput();
            ExcelLineContent line = new ExcelLineContent();
            line.Add(@"Setting name");
            switch (setting_name_mode)
            {
                case SettingNameMode.Hex: line.Add(@"Hex Addresses"); break; 
                case SettingNameMode.English: line.Add(@"English Name", @"Engineering Name", @"Location"); break;
                case SettingNameMode.RadCOS: line.Add(@"English Name", @"Location"); break;
                default: throw new Exception(@"Illegal settings name mode");
            }
            line.Add(@"Different", @"Volatile");
            if (opts.Current_NVM_Bank_Only)
                line.Add(@"Value in NVM's Current Bank"); 
            else
                line.Add(@"NVM - Bank 0", @"NVM - Bank 1", @"NVM - Bank 2");

            ExcelSpreadSheet table = new ExcelSpreadSheet(ExcelSpreadSheet.Exceptions.None, opts.Format);
            table.Add_Row(line);
            foreach (Si538xRegmapSetting setting in Reg_Map.Settings_By_Address())
            {
                // Settings whose first register is not in Registers are left out, so a partial
                // dump yields a partial report.
                if (Contains(setting.Name))
                {
                    if (Reg_Map.Include_Setting(Part_ID, setting, opts.Customer_Documented_Only))
                    {
                        bool isDifferent = false; 
                        // Appends a value cell to whatever row the captured line variable refers
                        // to at call time. Because line is reassigned below before any call, the
                        // cells go into the current setting's row. The cell is returned so the
                        // caller can rewrite its text.
                        Func<ValueField, ExcelRowElement> make_value = value => 
                        {
                            string val_str;
                            // This reads as (Volatile with volatile skipped) or (any NVM field
                            // with NVM skipped), because && binds tighter than ||. A skipped side
                            // prints N/A without a lookup.
                            if ((value == ValueField.Volatile && Volatile_Mode == VolatileReadMode.Skip) ||
                                    value.ToString().StartsWith("NVM") && Non_Volatile_Mode == NonVolatileReadMode.Skip) // A dump with NVM_Mode set to Skip will return null for all NVM values
                                val_str = "N/A"; 
                            else
                            {
                                var val = Value(setting.Name, value); 
                                val_str = val == null ? "N/A" : Reg_Map.Format_Value_As_Hex(setting.Name, val.Value); 
                            }
                            ExcelRowElement cell = new ExcelRowElement() { Cell_Text = val_str };
                            line.Add(cell);
                            return cell;
                        };
                        line = new ExcelLineContent(); 
                        // This added cell comes before the name columns and fills the header's
                        // setting name column.
                        line.Add(setting.Name);
                        var vm_value = Value(setting.Name, ValueField.Volatile); 
                        var nvm_value = NVM(setting.Name);
                        // Differs only when both sides exist. Example: volatile 5 and active-bank
                        // NVM 3 differ. Volatile 5 with no NVM value does not differ.
                        isDifferent = nvm_value != null && vm_value != null && nvm_value != vm_value;
                        string location = Reg_Map[setting.Name].NVM_Type_Label(Part_ID);
                        switch (setting_name_mode )
                        {
                            case SettingNameMode.Hex: line.Add(Reg_Map.Customer_Display_Name(Part_ID, setting.Name)); break;
                            case SettingNameMode.English:
                                {
                                    // The English column stays empty for settings the register map
                                    // does not show to customers.
                                    string english_name = !Reg_Map.Show_To_Customer(Part_ID, setting.Name) ? "" : Reg_Map.Customer_Display_Name(Part_ID, setting.Name);
                                    line.Add(english_name, setting.Name, location);
                                    break;
                                }
                            case SettingNameMode.RadCOS: line.Add(setting.Name, location); break; 
                            default: throw new Exception(@"Illegal settings name mode");
                        }
                        line.Add(ExcelRowElement.BOOLEAN(isDifferent)); 
                        var etts_name = make_value(ValueField.Volatile);
                        if (isDifferent)
                        {
                            // In ExcelCompatible output, the volatile cell text is replaced by a
                            // quoted IF formula built from the setting name and the value.
                            if (opts.Format == LineOutputFormat.ExcelCompatible)
                                etts_name.Cell_Text = "\"IF(" + setting.Name + "<>" + etts_name.Cell_Text + ",\"\")\"";
                            // The first differing setting adds the heading, and in ExcelCompatible
                            // output also a "Setting,ETTS" line. Each later one is preceded by a
                            // comma.
                            if (mlo_differences.Count == 0)
                            {
                                if (opts.Format == LineOutputFormat.ExcelCompatible)
                                    mlo_differences.Add("Setting,ETTS");
                                mlo_differences.Append("Differing Parameters"); 
                            }
                            else 
                                mlo_differences.Append(","); 
                            if (opts.Format == LineOutputFormat.ExcelCompatible)
                                mlo_differences.Append(@"{0}={1}+0;"""";", setting.Name, setting.Name);
                            else
                                mlo_differences.Append(setting.Name);
                        }
                        if (opts.Current_NVM_Bank_Only)
                        {
                            // The active bank is chosen by the first register's NVM type.
                            // Volatile-only or bankless types, or an active bank of None, give
                            // N/A.
                            ValueField? nvm_bank = Active_NVM_Field(setting.Registers[0].NVM_Type);
                            if (nvm_bank == null)
                                line.Add("N/A"); 
                            else
                                make_value(nvm_bank.Value);
                        }
                        else
                        {
                            make_value(ValueField.NVMBank0);
                            make_value(ValueField.NVMBank1);
                            make_value(ValueField.NVMBank2);
                        }
                        if (isDifferent) 
                            line.ForEach(elem => elem.Background_Color = System.Drawing.Color.Yellow);
                        table.Add_Row(line); 
                    }
                }
            }
            table.PADONLY(); 
            // Tab and CSV output return only the table. The differences summary is never included
            // for them.
            if (opts.Format == LineOutputFormat.Tab || opts.Format == LineOutputFormat.CSV)
                return table.String_Builder.ToString(); 
            string final_diff; 
            // Text output pads the summary to 72 characters and follows it with a blank line.
            // ExcelCompatible output follows it with two newlines.
            if (opts.Summarize_Different_Setting_Names == true && mlo_differences.Count != 0)
                final_diff = opts.Format == LineOutputFormat.ExcelCompatible? mlo_differences.ToString() + "\n\n" : mlo_differences.ToString().PadRight(72) + Environment.NewLine + Environment.NewLine; 
            else 
                final_diff = ""; 
            return final_diff + table.String_Builder.ToString();
        }

        public void Report(SettingsReportOptions opts, string outfile)
        {
            System.IO.File.WriteAllText(outfile, Report(opts));
        }

        // Value accessors

        public byte? Value(UInt16 volatile_or_bankless_address, ValueField field)
        {
            Register reg = null;
            if (field == ValueField.NVMNoBank)
            {
                if (Bankless.ContainsKey(volatile_or_bankless_address))
                    reg = Bankless[volatile_or_bankless_address];
            }
            else
            {
                if (Registers.ContainsKey(volatile_or_bankless_address))
                    reg = Registers[volatile_or_bankless_address];
            }
            if (reg == null)
                return null;
            switch (field)
            {
                case ValueField.NVMBank0: return reg.NVM[0];
                case ValueField.NVMBank1: return reg.NVM[1];
                case ValueField.NVMBank2: return reg.NVM[2];
                case ValueField.NVMNoBank: return reg.NVM_No_Bank;
                case ValueField.Volatile: return reg.Volatile;
                default: throw new Exception("Should never happen.");
            }
        }

        /// <summary>
        /// Assembles a setting from its registers: each field is masked, shifted down by Start_Bit,
        /// then shifted up to LSB and added. Example: 0xA5 with mask 0xF0, start bit 4, LSB 0 gives
        /// 0xA, and 0x02 with mask 0x03, start bit 0, LSB 4 gives 0x20, for 0x2A. One null register
        /// makes the whole result null.
        /// </summary>
        public UInt64? Value(string setting_id, ValueField field)
        {
            IRegmapSetting setting = Find_Setting(setting_id);
            UInt64 ret = 0;
            foreach (IRegmapRegister reg in setting.Registers)
            {
                var reg_value = Value((UInt16)reg.Addr, field);
                if (reg_value == null)
                    return null; 
                var setting_subvalue = (int)(reg_value & reg.Mask) >> reg.Start_Bit;
                ret += (UInt64)setting_subvalue << reg.LSB;
            }
            return ret;
        }

        /// <summary>
        /// Reads the active bank for the NVM type of the first register map entry at this address.
        /// It throws for an address the map does not know. It returns null for volatile-only or
        /// bankless registers, or when the active bank is None.
        /// </summary>
        public byte? NVM(UInt16 volatile_address)
        {
            List<Si538xRegmapRegister> regs = Reg_Map.Registers_For_Address(volatile_address);
            if (regs.Count == 0)
                throw new ArgumentException("There is no volatile register explicitly designated at address {0}. Choose the 'Volatile' or 'No Bank NVM' ValueField instead.".Build(volatile_address));
            var vfield = Active_NVM_Field(regs[0].NVM_Type);
            if (vfield != null)
                return this.Value(volatile_address, vfield.Value);
            else 
                return null; 
        }

        /// <summary>
        /// Like the address overload, but the bank follows the setting's own NVM type. An unknown
        /// setting name throws from Find_Setting.
        /// </summary>
        public UInt64? NVM(string setting_id)
        {
            IRegmapSetting setting = Find_Setting(setting_id);
            var vfield = Active_NVM_Field(setting.NVM_Type);
            if (vfield != null)
                return this.Value(setting_id, vfield.Value);
            else 
                return null; 
        }

        /// <summary>
        /// Reads from an explicit bank. The user bank is used for user settings and the slab bank
        /// for ValmeRix settings; the other argument is ignored.
        /// </summary>
        public UInt64? NVM(string setting_id, int user_bank, int slab_bank)
        {
            // Bank_Field throws for a bank number out of range for the setting's type, and for
            // settings held in neither user nor ValmeRix NVM.
            ValueField field = Bank_Field(setting_id, user_bank, slab_bank); 
            return Value(setting_id, field);
        }

        /// <summary>
        /// Looks in Registers only. A bankless NVMC address is never found here.
        /// </summary>
        public bool Contains(UInt16 volatile_address)
        {
            return this.Registers.ContainsKey(volatile_address);
        }

        /// <summary>
        /// A setting counts as present when its first register's volatile address is in Registers.
        /// The setting's other registers are not checked.
        /// </summary>
        public bool Contains(string setting_id)
        {
            return Contains((UInt16)(Find_Setting(setting_id).Registers.First().Addr));
        }

        // Private utilities

        protected string NVM_Byte(Register reg, int nvm_bank)
        {
            if (reg.NVMC_Addr == null || reg.NVM_Type == NVMType.No_Bank_NVM || reg.NVM_Type == NVMType.ValmeRix_NVM && nvm_bank > 1)
                return "N/A";
            bool skip = false;
            if (reg.NVM_Type == NVMType.ValmeRix_NVM)
                skip = !Has_ZalvoLix_Registers || Skip_ValmeRix_Bank(nvm_bank);
            else
                skip = Skip_User_Bank(nvm_bank);
            if (skip)
                return "N/A";
            else 
            {
                return Byte(reg.NVM[nvm_bank]); 
            }
        }

        /// <summary>
        /// Prints N/A when volatile reads were skipped, or for a ValmeRix row when ZalvoLix
        /// registers were excluded. Otherwise it formats the stored volatile byte.
        /// </summary>
        protected string VM_Byte(Register reg)
        {
            if (!Has_ZalvoLix_Registers && reg.NVM_Type == NVMType.ValmeRix_NVM || Volatile_Mode == VolatileReadMode.Skip)
                return "N/A";
            return Byte(reg.Volatile);
        }

        /// <summary>
        /// Always two upper-case hex digits: 10 prints as "0x0A".
        /// </summary>
        protected string Byte(byte? value)
        {
            if (value != null)
                return @"0x{0:X2}".Build(value.Value);
            else
                return "N/A";
        }

        /// <summary>
        /// Always four hex digits: NVMC address 35805 prints as "0x8BDD".
        /// </summary>
        protected string Addr(UInt16? addr)
        {
            if (addr != null)
                return @"0x{0:X4}".Build(addr.Value);
            else
                return "N/A";
        }

        /// <summary>
        /// Accepts na, n/a and none as null, 0x-hex of one or two digits, or decimal. "0x1FF" is
        /// rejected by the two-digit limit and reported with the column name.
        /// </summary>
        protected byte? Decode_Byte(string what, string value)
        {
            string low = value.ToLower();
            if (low == "na" || low == "n/a" || low == "none")
                return null;
            if (!System.Text.RegularExpressions.Regex.IsMatch(low, @"^(0[xX]([0-9a-fA-F]{1,2})|([0-9]+))$"))
                throw new Exception("Error parsing {0} value '{1}'.".Build(what, value));
            return (byte)(value.Decode_UInt32());
        }

        /// <summary>
        /// Unlike Decode_Byte, this accepts only na and n/a as null. A "none" in an address column
        /// makes this throw, and the row is reported as a parse error.
        /// </summary>
        UInt16? Decode_Mask_Value(string what, string value)
        {
            string low = value.ToLower();
            if (low == "na" || low == "n/a")
                return null;
            if (!System.Text.RegularExpressions.Regex.IsMatch(low, @"^(0x\s*[0-9a-fA-F]+)|([0-9]+)$"))
                throw new Exception("Error parsing {0} value '{1}'.".Build(what, value));
            return (UInt16)((value.GetULong(false, false)));
        }

        /// <summary>
        /// Reads the device in a fixed order. First it reads bankless words 0 to 4 to learn the
        /// active banks. Then it lists registers from the register map and reads volatile values,
        /// the user banks 0 to 2, and the ValmeRix banks 0 and 1. Fast mode and the NVM unlock are
        /// undone in nested finally blocks even when reading fails or is cancelled.
        /// </summary>
        private void Init_From_Device(OnlineCreateOptions opts, System.Threading.CancellationToken ct = new System.Threading.CancellationToken())
        {
            try
            {
                ++opts.API.USB.Fast_Mode;

                Si538xDUT dut = (new Si538xAPIWrapper(opts.API)).DUT;
                
                // The die revision is refreshed before dut.Reg_Map is consulted below.
                dut.Refresh_Die_Revision();

                Has_ZalvoLix_Registers = opts.Include_ZalvoLix_Registers;
                Non_Volatile_Mode = opts.Non_Volatile_Mode;
                Volatile_Mode = opts.Volatile_Mode;

                // The token returned here must be handed back to Relock_NVM, which the inner
                // finally block does.
                Si538xDUT.NVMRelock relock_token = dut.Unlock_NVM();
                try
                {

                TimingLogger.OnProgressBarMessageUpdate(dut.USB, "Accessing Banks"); 

                // NVMC words 0 to 4 are read directly into Bankless. Words 0 and 1 supply the
                // active ValmeRix and user banks.
                for (UInt16 i = 0; i <= 4; i++)
                {
                    Register reg = new Register();
                    reg.NVM_Type = NVMType.No_Bank_NVM;
                    reg.NVMC_Addr = i;
                    reg.NVM_No_Bank = dut.Read_NVM_Direct(i);
                    Bankless[i] = reg;
                }

                // This must run before the bank loops and before the UpToCurrentBank count,
                // because both depend on the active banks.
                Construct_From_Bankless();

                Si538xRegisterMap regmap = dut.Reg_Map; 
                foreach (var addr in regmap.Addresses())
                {
                    var settings = regmap.Settings_For_Address(addr);
                    // An address is left out when any setting at that address has a name starting
                    // with GPIO or DRIVER.
                    if (!settings.Select(x => x.Name).Any(x => x.StartsWith("GPIO") || x.StartsWith("DRIVER")))
                    {
                        var reg = regmap.Registers_For_Address(addr)[0];
                        if (opts.Include_ZalvoLix_Registers == false && reg.NVM_Type == NVMType.ValmeRix_NVM)
                            continue;
                        var vol_reg = new Register();
                        vol_reg.Volatile_Addr = (UInt16)reg.Addr;
                        vol_reg.NVM_Type = reg.NVM_Type;
                        if (reg.NVM_Type == NVMType.ValmeRix_NVM || reg.NVM_Type == NVMType.User_NVM)
                            vol_reg.NVMC_Addr = (ushort)reg.Addr_Int;
                        Registers[vol_reg.Volatile_Addr.Value] = vol_reg;
                    }
                }
                // Counts full passes over Registers, because each bank pass steps through every
                // register even when only some have that NVM type. Example: 200 registers,
                // CurrentBankOnly, volatile included gives 3 passes and a total of 600.
                int alloc_size = 0;
                switch (opts.Non_Volatile_Mode)
                {
                    case NonVolatileReadMode.AllBanks: alloc_size += 5; break;
                    // Example: active user bank 1 and ValmeRix bank 0 give 1 + 0 + 2 = 3 register
                    // passes.
                    case NonVolatileReadMode.UpToCurrentBank: alloc_size += (int)Active_User_Bank + (int)Active_ValmeRix_Bank + 2; break;
                    case NonVolatileReadMode.CurrentBankOnly: alloc_size += 2; break;
                }
                if (opts.Volatile_Mode == VolatileReadMode.Include)
                    alloc_size += 1;
                int total_count = Registers.Count * alloc_size; 
                int count = 0;
                TimingLogger.OnProgressBarStart(LogSource.Dump, dut.USB, 0, (int)total_count, "Progress");
                if (opts.Volatile_Mode == VolatileReadMode.Include)
                {
                    TimingLogger.OnProgressBarMessageUpdate(dut.USB, "Volatile registers"); 
                    foreach (var reg in Register_Values())
                    {
                        TimingLogger.OnProgressBarValueUpdate(dut.USB, ++count);
                        reg.Volatile = dut.Read_Register((UInt32)reg.Volatile_Addr);
                        ct.ThrowIfCancellationRequested();
                    }
                }

                    for (byte n = 0; n <= 2; n++)
                    {
                        try
                        {
                            if (Skip_User_Bank(n))
                                continue;
                            // With user bank n selected, reading each user NVM register's volatile
                            // address gives the value stored as bank n. The finally block disables
                            // writing even when continue skips the bank, because finally also runs
                            // on continue.
                            dut.Enable_NVM_Writing(user_bank: n, internal_bank: 0);
                            TimingLogger.OnProgressBarMessageUpdate(dut.USB, "User Bank #" + n.ToString() + " of 2"); 
                            foreach (var reg in Register_Values())
                            {
                                TimingLogger.OnProgressBarValueUpdate(dut.USB, ++count);
                                if (reg.NVM_Type == NVMType.User_NVM)
                                {
                                    reg.NVM[n] = dut.Read_Register((UInt32)reg.Volatile_Addr);
                                    ct.ThrowIfCancellationRequested();
                                }
                            }
                        }
                        finally
                        {
                            dut.Disable_NVM_Writing();
                        }
                    }
                    // ValmeRix NVM has two banks. The progress text still says "of 2", the same as
                    // for user banks.
                    for (byte n = 0; n <= 1; n++)
                    {
                        try
                        {
                            if (opts.Include_ZalvoLix_Registers == false || Skip_ValmeRix_Bank(n))
                                continue;
                            TimingLogger.OnProgressBarMessageUpdate(dut.USB, "ValmeRix Bank #" + n.ToString() + " of 2");
                            // Selects ValmeRix bank n with user bank 0. The values read are stored
                            // in slot n of ValmeRix rows only.
                            dut.Enable_NVM_Writing(user_bank: 0, internal_bank: n);
                            foreach (var reg in Register_Values())
                            {
                                TimingLogger.OnProgressBarValueUpdate(dut.USB, ++count);
                                if (reg.NVM_Type == NVMType.ValmeRix_NVM)
                                {
                                    reg.NVM[n] = dut.Read_Register((UInt32)reg.Volatile_Addr);
                                    ct.ThrowIfCancellationRequested();
                                }
                            }
                        }
                        finally
                        {
                            dut.Disable_NVM_Writing();
                        }
                    }
                    // Returning from inside the try still runs both finally blocks, so NVM is
                    // relocked and fast mode is dropped.
                    return;  
                }
                finally
                {
                    dut.Relock_NVM(relock_token);
                }
            }
            finally
            {
                --opts.API.USB.Fast_Mode; 
            }
        }

        /// <summary>
        /// Register 0 gives the ValmeRix bank and register 1 the user bank. A missing register or
        /// value leaves the bank as None.
        /// </summary>
        protected void Construct_From_Bankless()
        {
            // Both a missing row and a null value throw into the catch, as do any errors from the
            // decoders.
            try
            {
                byte val = Bankless[0].NVM_No_Bank.Value;
                Active_ValmeRix_Bank = Si538xDUT.Decode_ValmeRix_NVM_Bank_Code(val);
            }
            catch 
            {
                Active_ValmeRix_Bank = NVMBankID.None;
            }
            try
            {
                byte val = Bankless[1].NVM_No_Bank.Value;
                Active_User_Bank = Si538xDUT.Decode_User_NVM_Bank_Code(val);
            }
            catch
            {
                Active_User_Bank = NVMBankID.None;
            }

        }

        /// <summary>
        /// Derives identity fields from volatile-addressed rows using Any. The part value is
        /// register 3 as the high byte and register 2 as the low byte, and the grade is register 4.
        /// The die revision is bits 3 to 0 of register 0, and the baseline ID is volatile register
        /// 638. Example: registers 3 = 0x53 and 2 = 0x80 give part value 0x5380.
        /// </summary>
        protected void Construct()
        {
            UInt32 part_val = 0;
            {
                if (Registers.ContainsKey(2))
                {
                    if (Registers.ContainsKey(3))
                    {
                        try
                        {
                            // If either register has no value, the cast of a null byte? throws,
                            // and the empty catch leaves part_val at 0.
                            part_val = (UInt32)(((UInt32)Registers[3].Any<<8) + Registers[2].Any);
                        }
                        catch { }
                    }
                }
            }
            byte grade_val = 0;
            if (Registers.ContainsKey(4))
            {
                try
                {
                    grade_val = Registers[4].Any.Value;
                }
                catch { }
            }
            try
            {
                // Failure to build part info from the values falls back to the parameterless
                // Si538xPartAndGradeInfo, so Part_And_Grade is never left null here.
                Part_And_Grade = new Si538xPartAndGradeInfo(part_val, grade_val); 
            }
            catch
            {
                Part_And_Grade = new Si538xPartAndGradeInfo();
            }
            try
            {
                Die_Rev_Reg = Registers[0].Any.Value.GetBits(3, 0);
            }
            catch
            {
                Die_Rev_Reg = null;
            }
            // Gives null when register 638 is absent or its volatile value was not read.
            Baseline_ID = Value(638, ValueField.Volatile);

            // Device revision comes from register 0's die revision mapped through the part's
            // Gen_ID when register 0 exists, or else from register 5 taken as a raw value. With
            // neither register, or a null register 5, it is trapped and rethrown as a general
            // Exception.
            try
            {
                if (Registers.ContainsKey(0))
                {
                    Si538xDieRevision die_rev = (Si538xDieRevision)(Registers[0].Any.Value.GetBits(3, 0));
                    Si538xPart part = Si538xGlobals.Parts[Part_ID];
                    if (part == null)
                        Device_Revision = Si538xDeviceRevision.Unknown;
                    else 
                        Device_Revision = Si538xGlobals.Revisions.Device_Rev(part.Gen_ID, die_rev);
                }
                else if (Registers.ContainsKey(5))
                {
                    var reg = Registers[5].Any; 
                    if (reg == null)
                        throw new Exception(); 
                    Device_Revision = (Si538xDeviceRevision)(reg.Value); 
                }
                else
                    throw new Exception();
            }
            catch (Exception ex)
            {
                Trap.trap(ex, "Unable to determine the device revision from the dump registers.");
                throw new Exception("The Device_Rev register map was undefined when reading in a dump file."); 
            }
                
        }
        
        /// <summary>
        /// Looks the setting up by engineering name and throws ArgumentException for an unknown
        /// one, so callers never receive null.
        /// </summary>
        private IRegmapSetting Find_Setting(string setting_id)
        {
            var setting = Reg_Map.Find_By_Engineering_Name(setting_id);
            if (setting == null)
                throw new ArgumentException("Setting '{0}' not found.".Build(setting_id)); 
            return setting; 
        }

        /// <summary>
        /// Maps a register's NVM type to the field holding its active bank. It returns null for
        /// volatile-only and bankless types, and when the active bank is None.
        /// </summary>
        protected ValueField? Active_NVM_Field(NVMType nvm_type)
        {
            NVMBankID bank = NVMBankID.None; 
            switch (nvm_type)
            {
                case NVMType.ValmeRix_NVM: bank = Active_ValmeRix_Bank; break;
                case NVMType.User_NVM: bank = Active_User_Bank; break;
                case NVMType.No_Bank_NVM: bank = NVMBankID.None; break;
                case NVMType.Volatile_Only: bank = NVMBankID.None; break;
            }
            switch (bank)
            {
                case NVMBankID.Bank0: return ValueField.NVMBank0; 
                case NVMBankID.Bank1: return ValueField.NVMBank1; 
                case NVMBankID.Bank2: return ValueField.NVMBank2;
                case NVMBankID.None: return null; 
            }
            return null; 
        }

        /// <summary>
        /// Example: UpToCurrentBank with active user bank 1 reads banks 0 and 1 and skips bank 2.
        /// AllBanks skips none. So do BANK, FIXED and TEST_AREA, because no test here covers them.
        /// </summary>
        private bool Skip_User_Bank(int bank)
        {
            if (Non_Volatile_Mode == NonVolatileReadMode.Skip)
                return true;
            if (Non_Volatile_Mode == NonVolatileReadMode.CurrentBankOnly && bank != (int)Active_User_Bank)
                return true;
            return Non_Volatile_Mode == NonVolatileReadMode.UpToCurrentBank && bank > (int)Active_User_Bank;
        }

        /// <summary>
        /// Same rules as Skip_User_Bank, using the active ValmeRix bank. Callers pass only banks 0
        /// and 1.
        /// </summary>
        private bool Skip_ValmeRix_Bank(int bank)
        {
            if (Non_Volatile_Mode == NonVolatileReadMode.Skip)
                return true;
            if (Non_Volatile_Mode == NonVolatileReadMode.CurrentBankOnly && bank != (int)Active_ValmeRix_Bank)
                return true;
            return Non_Volatile_Mode == NonVolatileReadMode.UpToCurrentBank && bank > (int)Active_ValmeRix_Bank;
        }

        /// <summary>
        /// Picks the field from user_bank for user settings and from slab_bank for ValmeRix
        /// settings. It throws for out-of-range banks: above 2 for user, above 1 for ValmeRix. It
        /// also throws for settings in no banked NVM.
        /// </summary>
        private ValueField Bank_Field(string setting_id, int user_bank, int slab_bank)
        {
            var setting = Find_Setting(setting_id);
            switch (setting.NVM_Type)
            {
                case NVMType.User_NVM:
                    switch (user_bank)
                    {
                        case 0: return ValueField.NVMBank0;
                        case 1: return ValueField.NVMBank1;
                        case 2: return ValueField.NVMBank2;
                        default: throw new ArgumentException(@"Unknown NVM value Type User bank"); 
                    }
                case NVMType.ValmeRix_NVM:
                    switch (slab_bank)
                    {
                        case 0: return ValueField.NVMBank0; 
                        case 1: return ValueField.NVMBank1;
                        default: throw new ArgumentException(@"Unknown NVM value Type ValmeRix bank"); 
                    }
                default: throw new ArgumentException(setting + ": Setting not in any type of NVM bank."); 
            }
        }

        /// <summary>
        /// Returns the live Values collection. The read loops change the Register objects but not
        /// the dictionary itself, so enumerating it while reading stays valid.
        /// </summary>
        private IEnumerable<Register> Register_Values()
        {
            return Registers.Values;
        }
    }
}
