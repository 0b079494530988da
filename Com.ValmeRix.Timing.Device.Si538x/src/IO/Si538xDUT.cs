/*
 * Drives one clock device of this family as a device under test. It identifies the part, grade and
 * die revision over a register programmer, or serves reads from a saved dump. Its overridden byte
 * accessors send each access either to volatile registers or, after Enable_NVM_Writing, to a
 * chosen NVM bank through indirect NVM address, data and strobe settings. Part ID and die revision
 * pick the register map that Cache_For_Addr uses to decide, per address, whether a byte goes to
 * NVM, is skipped or is forced volatile. NVM work follows fixed sequences: Unlock_NVM returns
 * saved field values that Relock_NVM must be given back, and bank burns end with a reset and a
 * ready poll.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Threading;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
    public class Si538xDUT : DUT<Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision,
        Si5380Field, Si538xRegmapSetting, Si538xRegmapRegister>, INVMReloadDetectDUT, IRegisterProgrammerMultiByteLimits
    {
        /// <summary>
        /// Token returned by Unlock_NVM that holds each field's value from before the unlock; pass
        /// the same instance to Relock_NVM to restore them.
        /// </summary>
        public class NVMRelock
        {
            /// <summary>
            /// Filled by Unlock_NVM with one entry per field it changes; NVM_INIT is written but
            /// never saved, so relocking does not restore it.
            /// </summary>
            internal Dictionary<Si5380Field, byte> Saved_Values = new Dictionary<Si5380Field, byte>();
        }

        /// <summary>
        /// Volatile by default in every constructor that sets it; only Enable_NVM_Writing switches
        /// it to NonVolatile, which reroutes Write_DUT_Byte and Read_DUT_Byte to NVM.
        /// </summary>
        MemoryType memory_Target;
        NVMWriteOfVolatileOnlyRegisterAction nvm_Write_Of_Volatile_Only_Register_Action;
        byte nvm_Internal_Bank;
        byte nvm_User_Bank;
        Si538xArchID variant_ID;
        Si538xDieRevision die_Revision;
        string die_Revision_Unknown_Reason;
        string part_ID_Unknown_Reason;
        public readonly Si538xAPI API;
        /// <summary>
        /// Null until Setup_For_NVM_Reload_Detect stores the value it wrote; while null,
        /// Is_NVM_Reloaded always returns false.
        /// </summary>
        byte? nvm_Reload_Detect_Value;
        /// <summary>
        /// Non-null only when built from a dump. Reads are then answered from the dump and writes
        /// throw NotSupportedException.
        /// </summary>
        readonly Si538xDUTDump dut_Dump;

        public Si538xDUT(Si538xAPI api)
            : base(PartFamilyID.Si538x_4x, api.RP)
        {
            this.API = api;
            Memory_Target = MemoryType.Volatile;
            // On the online-programming board the device is not queried at construction, so
            // Device_Grade and Die_Revision keep their defaults.
            if (api.Board_Type != BoardTypeID.BGA6_ONLINE_PROGRAMMING)
            {
                Refresh_Part_ID_And_Device_Grade();
                Refresh_Die_Revision();
            }
            // The part ID just read from the device is replaced here by the clock stick's or the
            // EVB's value. Device grade and die revision from the read are kept.
            if (api.Clock_Stick != null)
            {
                Part_ID = api.Clock_Stick.Part_ID;
                Variant_ID = Si538xUtils.Architecture(Part_ID);
            }
            else
            {
                Part_ID = api.EVB.Part_ID_Or_Fallback;
                Variant_ID = Si538xUtils.Architecture(Part_ID);
            }
        }

        public Si538xDUT(Si538xAPI api, PartID part_id)
            : base(PartFamilyID.Si538x_4x, api.EVB)
        {
            this.API = api;
            Memory_Target = MemoryType.Volatile;
            // Die revision is read before Part_ID is assigned, so this constructor trusts the
            // caller's part ID instead of reading it from the device.
            Si538xDieRevision die_rev = Refresh_Die_Revision();
            Part_ID = part_id;
            Variant_ID = Si538xUtils.Architecture(part_id);

        }
        public Si538xDUT(IRegisterProgrammer reg_programmer, PartID part_id)
            : base(PartFamilyID.Si538x_4x, reg_programmer)
        {
            this.Part_ID = part_id;
            this.Variant_ID = Si538xUtils.Architecture(part_id);
            Memory_Target = MemoryType.Volatile;
            Refresh_Die_Revision();
        }

        /// <summary>
        /// Used by Create_Field_Programmer_DUT. It starts OFFLINE with an unknown variant and reads
        /// nothing until that factory decides whether to scan.
        /// </summary>
        internal Si538xDUT(IRegisterProgrammer programmer)
            : base(PartFamilyID.Si538x_4x, programmer)
        {
            Part_ID = PartID.OFFLINE;
            Variant_ID = Si538xArchID.Unknown;
            Memory_Target = MemoryType.Volatile;
        }

        /// <summary>
        /// No programmer is passed to the base, so this instance can only serve reads from the
        /// dump. Die_Revision stays at its default unless refreshed.
        /// </summary>
        public Si538xDUT(Si538xDUTDump dump)
            : base(PartFamilyID.Si538x_4x, null)
        {
            this.dut_Dump = dump;
            Part_ID = PartID.OFFLINE;
            Variant_ID = Si538xArchID.Unknown;
        }

        public MemoryType Memory_Target
        {
            get { return memory_Target; }
            private set { memory_Target = value; }
        }

        public NVMWriteOfVolatileOnlyRegisterAction NVM_Write_Of_Volatile_Only_Register_Action
        {
            get { return nvm_Write_Of_Volatile_Only_Register_Action; }
            private set { nvm_Write_Of_Volatile_Only_Register_Action = value; }
        }

        public byte NVM_Internal_Bank
        {
            get { return nvm_Internal_Bank; }
            private set { nvm_Internal_Bank = value; }
        }

        public byte NVM_User_Bank
        {
            get { return nvm_User_Bank; }
            private set { nvm_User_Bank = value; }
        }

        public override string Chip_Type
        {
            get { return "SI5388"; }
        }

        public IRegisterProgrammerMultiByte Programmer
        {
            get { return (IRegisterProgrammerMultiByte)base.Programmer; }
        }

        public Si538xArchID Variant_ID
        {
            get { return variant_ID; }
            protected set { variant_ID = value; }
        }

        public Si538xDieRevision Die_Revision
        {
            get { return die_Revision; }
            protected set { die_Revision = value; }
        }

        public string Die_Revision_Unknown_Reason
        {
            get { return die_Revision_Unknown_Reason; }
            protected set { die_Revision_Unknown_Reason = value; }
        }

        public string Part_ID_Unknown_Reason
        {
            get { return part_ID_Unknown_Reason; }
            protected set { part_ID_Unknown_Reason = value; }
        }

        public string Part_Name_Without_Grade
        {
            // Returns an empty string rather than throwing when Part is null.
            get { return (Part == null) ? string.Empty : Part.Name_Base; }
        }

        public string Part_Name_With_Grade
        {
            // Appends the grade letter string set by Refresh_Part_ID_And_Device_Grade, which is
            // empty after a failed read.
            get { return (Part == null) ? string.Empty : Part.Name_Base + Device_Grade; }
        }

        public Si538xPart Part { get { return Si538xGlobals.Parts[Part_ID]; } }

        public override Si538xDeviceRevision Device_Revision
        {
            get
            {
                // Combines the part's Gen_ID with the current Die_Revision, so the result changes
                // after Refresh_Die_Revision.
                return Si538xGlobals.Revisions.Device_Rev(Part.Gen_ID, Die_Revision);
            }
        }

        public override Si538xRegisterMap Reg_Map
        {
            // Looked up from both Part_ID and Die_Revision each time it is read. A refresh of
            // either changes the map that Cache_For_Addr consults.
            get { return Si538xGlobals.Reg_Map(Part_ID, Die_Revision); }
        }

        public bool Is_Firmware_Based { get { return Si538xUtils.Is_Firmware_Based(Part_ID); } }

        public override int Status_Register_Polling_Interval
        {
            // Polling interval in milliseconds: 1000 for firmware-based parts, 500 otherwise.
            get { return Is_Firmware_Based ? 1000 : 500; }
        }

        public int Max_Num_Multibyte_Write_Bytes
        {
            get
            {
                // Caps multibyte transfers at 32 bytes for the matching variant. The
                // null-conditional makes a null Part compare unequal and fall through to no limit.
                if (Part?.Variant_ID == Si538xVariantID.Si5388)
                    return 32;
                return int.MaxValue;
            }
        }

        /// <summary>
        /// Reads share the write limit.
        /// </summary>
        public int Max_Num_Multibyte_Read_Bytes { get { return Max_Num_Multibyte_Write_Bytes; } }

        protected ICommonEVB1 EVB { get { return (ICommonEVB1)Programmer; } }

        protected Si538xDieRevision Offline_Die_Revision { get { return Si538xDieRevision.C0; } }

        /// <summary>
        /// Builds a DUT for field programming. With scan Skip nothing is read, leaving Part_ID
        /// OFFLINE and the variant unknown. With Fail, a failed part or die read throws. With any
        /// other scan value, failures stay recorded in the Unknown_Reason properties and the DUT is
        /// returned anyway.
        /// </summary>
        public static Si538xDUT Create_Field_Programmer_DUT(IFieldProgrammerDeviceAPI api, ReadyForProgrammingScan scan)
        {
            Si538xDUT dut = new Si538xDUT(api.Programmer);

            if (scan != ReadyForProgrammingScan.Skip)
            {
                // Force the API to read the Part ID from the DUT.
                PartID part_id = dut.Refresh_Part_ID_And_Device_Grade();
                // Refresh_Part_ID_And_Device_Grade never throws. It signals failure by setting
                // Part_ID to OFFLINE, which is why the check is on that value.
                if ((dut.Part_ID == PartID.OFFLINE) && (scan == ReadyForProgrammingScan.Fail))
                {
                    throw new Exception("Failed to read part number");
                }

                // Force the API to read the die rev from the DUT.
                dut.Refresh_Die_Revision();
                if ((dut.Die_Revision == Si538xDieRevision.Unknown) && (scan == ReadyForProgrammingScan.Fail))
                {
                    throw new Exception("Failed to detect die revision.  IO pullups may not be enabled, or VDD voltage may be inncorrect");
                }
            }
            return dut;
        }

        /// <summary>
        /// Offline devices get the fixed Offline_Die_Revision without any I/O. Otherwise one byte
        /// is read and converted to the enum. A read failure or a value with no enum member lands
        /// in the catch, which logs the reason and stores Unknown instead of throwing.
        /// </summary>
        public Si538xDieRevision Refresh_Die_Revision()
        {
            if (Is_Offline)
            {
                Die_Revision = Offline_Die_Revision;
                return Die_Revision;
            }
            try
            {
                // lower nibble of first register's contents tells us silicon rev
                byte reg_val = Read_DUT_Byte(0x0000).Mask(3, 0);
                Si538xDieRevision? rev = Global_Static.Unsafe_Convert_Byte_To_Enum<Si538xDieRevision>(reg_val);
                if (rev == null)
                    throw new ArgumentException("Unknown die revision", "0x" + reg_val.ToString("x2"));
                Die_Revision = rev.Value;
                Die_Revision_Unknown_Reason = string.Empty;
                return Die_Revision;
            }
            catch (Exception ex)
            {
                Die_Revision_Unknown_Reason = "Cannot dynamically detect device revision because of exception: " + Global_Static.Failure_Details_For_Exception(ex);
                Logger.Error(Die_Revision_Unknown_Reason);
                Die_Revision = Si538xDieRevision.Unknown;
                return Si538xDieRevision.Unknown;
            }
        }

        /// <summary>
        /// Reads part number and grade together. On success the variant is rederived from the new
        /// part ID. On any exception Part_ID becomes OFFLINE and the grade empty, while Variant_ID
        /// keeps its previous value.
        /// </summary>
        public PartID Refresh_Part_ID_And_Device_Grade()
        {
            try
            {
                PartAndGradeInfo info = Read_Part_And_Grade();
                Part_ID = info.Part_ID;
                Device_Grade = info.Grade_Letter_String;
                Variant_ID = Si538xUtils.Architecture(Part_ID);
                Part_ID_Unknown_Reason = string.Empty;
                return Part_ID;
            }
            catch (Exception ex)
            {
                Part_ID_Unknown_Reason = "Cannot dynamically detect part number because of exception: " + Global_Static.Failure_Details_For_Exception(ex);
                Logger.Error(Part_ID_Unknown_Reason);
                Part_ID = PartID.OFFLINE;
                Device_Grade = string.Empty;
                return PartID.OFFLINE;
            }
        }

        /// <summary>
        /// Re-reads the die revision first so the computed Device_Revision reflects the current
        /// silicon.
        /// </summary>
        public override Si538xDeviceRevision Read_Device_Revision()
        {
            Si538xDieRevision rev = Refresh_Die_Revision();
            return Device_Revision;
        }

        /// <summary>
        /// These are the marker bytes Burn_Zalvolix_NVM_Bank writes: the first burn writes 0xC7 and
        /// the second 0xFF. Any other byte, including an unwritten 0x00, decodes as None.
        /// </summary>
        public static NVMBankID Decode_ValmeRix_NVM_Bank_Code(byte code)
        {
            switch (code)
            {
                case 0xC7:  // -- manual specifies 0xC7 for Valmerix NVM Bank 0
                    return NVMBankID.Bank0;
                case 0xFF:  // manual specifies 0xFF for Valmerix NVM Bank 1
                    return NVMBankID.Bank1;
                default:
                    return NVMBankID.None;
            }
        }

        // Ref. AN1432 Si5388 Recommended Programming Procedure (Rev. 0.5)
        public static NVMBankID Decode_User_NVM_Bank_Code(byte code)
        {
            // Each code is the value of the user bank pointer once that bank is the most recently
            // written one. For example, 0x0F means two banks are written and the last is Bank1,
            // matching Read_Num_NVM_User_Banks_Used.
            switch (code)
            {
                case 0x03:
                    return NVMBankID.Bank0;
                case 0x0F:
                    return NVMBankID.Bank1;
                case 0x3F:
                    return NVMBankID.Bank2;
                default:
                    return NVMBankID.None;
            }
        }

        /// <summary>
        /// Switches all later byte accesses to NVM in the given banks. The user bank may be 0 to 2
        /// and the internal bank 0 or 1. The action decides what happens to addresses whose
        /// registers are volatile-only or absent from the map.
        /// </summary>
        public void Enable_NVM_Writing(
            byte user_bank,
            byte internal_bank,
            NVMWriteOfVolatileOnlyRegisterAction nvm_write_of_volatile_only_register_action = NVMWriteOfVolatileOnlyRegisterAction.Skip)
        {
            if (user_bank > 2)
            {
                throw new ArgumentOutOfRangeException("user_bank must be 2 or less");
            }
            if (internal_bank > 1)
            {
                throw new ArgumentOutOfRangeException("internal_bank must be 1 or less");
            }
            NVM_User_Bank = user_bank;
            NVM_Internal_Bank = internal_bank;
            Memory_Target = MemoryType.NonVolatile;
            NVM_Write_Of_Volatile_Only_Register_Action = nvm_write_of_volatile_only_register_action;
            TimingUtils.Log(LogSource.ProgrammingDevice, USB, "Enabling NVM writing.  User Bank = '{0}', ZalvoLix Bank = '{1}'", user_bank, internal_bank);
        }

        /// <summary>
        /// Targets the most recently written banks by reading both used counts and subtracting one.
        /// For example, a user pointer of 0x0F gives 2 banks and user bank 1. If either count is 0,
        /// the subtraction gives -1, which casts to 255 and makes the overload throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        public void Enable_NVM_Writing(
            NVMWriteOfVolatileOnlyRegisterAction nvm_write_of_volatile_only_register_action = NVMWriteOfVolatileOnlyRegisterAction.Skip)
        {
            // These reads run while Memory_Target is still volatile, so they query the device
            // registers rather than NVM.
            int num_user_banks_used = Read_Num_NVM_User_Banks_Used();
            int num_valmerix_banks_used = Read_Num_NVM_ZalvoLix_Banks_Used();
            Enable_NVM_Writing((byte)(num_user_banks_used - 1), (byte)(num_valmerix_banks_used - 1), nvm_write_of_volatile_only_register_action);
        }

        /// <summary>
        /// Only the target is reset. Bank numbers and the volatile-only action stay as last set and
        /// are reused by the next Enable_NVM_Writing(byte, byte, ...).
        /// </summary>
        public void Disable_NVM_Writing()
        {
            Memory_Target = MemoryType.Volatile;
            TimingUtils.Log(LogSource.ProgrammingDevice, USB, "Disabling NVM writing.  Setting and reading go to/from registers");
        }

        // Returns number of user NVM banks that have been written
        public int Read_Num_NVM_User_Banks_Used()
        {
            // The pointer gains bits as banks are written: 0x00, 0x03, 0x0F, 0x3F map to 0 to 3
            // banks. Any other value throws instead of guessing.
            ulong val = Read_Setting(Si5380Field.NVMC_USER_BANK_PTR);
            switch (val)
            {
                case 0x00:
                    return 0;
                case 0x03:
                    return 1;
                case 0x0F:
                    return 2;
                case 0x3F:
                    return 3;
                default:
                    throw new Exception($"Unknown value read.  Expected 0x00, 0x03, 0x0F, or 0x3F, but read '{val}'");
            }
        }

        /// <summary>
        /// Counts written internal banks by reading the marker byte at NVM address 0 of the default
        /// address space. The NVM is unlocked for the read and relocked before decoding, so an
        /// unexpected value still leaves the saved fields restored.
        /// </summary>
        public int Read_Num_NVM_ZalvoLix_Banks_Used()
        {
            NVMRelock state = Unlock_NVM();
            Write_Setting(Si5380Field.NVM_TM_ADDRSPACE_OVR, 0);
            Write_Setting(Si5380Field.NVM_TM_MADDR_OVR, 0);
            Write_Setting(Si5380Field.NVM_READ_BYTE, 1);
            byte val = (byte)Read_Setting(Si5380Field.NVM_READ_BYTE_DATA);
            // Essential: Don't forget to return locked setting back to previous value:
            Relock_NVM(state);
            switch (val)
            {
                case 0x00:
                    return 0;
                case 0xC7:
                    return 1;
                case 0xFF:
                    return 2;
                default:
                    throw new Exception($"Unknown value read: '{val}'");
            }
        }

        /// <summary>
        /// The fixed 0xC7 write starts the burn. Readiness is then polled for up to about 2 s, and
        /// the method throws if the device never reports ready.
        /// </summary>
        public void Burn_User_NVM_Bank()
        {

            Write_Setting(Si5380Field.NVM_WRITE, 0xC7);  // Must be 0xC7, even when burning bank 2
            if (!Wait_For_Device_Ready(timeout_ms: 2000))
            {
                throw new Exception("Device is not ready after ~2s of reading status bits.  If verify normal, then you may need to transition devices to BCM mode");
            }
        }

        public void Burn_Zalvolix_NVM_Bank(byte bank_num)
        {

            // Only two internal banks exist. bank_num names the bank to write, and it must be the
            // next free one.
            if (bank_num > 1)
                throw new ArgumentException("bank_num can only be 0 or 1");

            // Increment skip polling -- this API cannot be used during the reset
            USB.Skip_Polling++;
            try
            {
                // The bank must not be written yet. Bank 0 needs a count of 0, and bank 1 needs a
                // count of at most 1.
                int inital_num = Read_Num_NVM_ZalvoLix_Banks_Used();
                if (inital_num > bank_num)
                    throw new Exception($"Cannot burn ValmeRix NVM bank {bank_num} because it is already written");

                // Store initial value of ECC mode so we can restore after burn
                bool orig_is_ecc_disabled = Read_Setting(Si5380Field.ECC_DISABLE) == 0;

                // Prepares the burn: selects the bank, writes the internal-burn enable code, and
                // clears both NVM power-down enables.
                Write_Setting(Si5380Field.NVM_BANK1_WRITE_EN, bank_num);
                Write_Setting(Si5380Field.NVM_WRITE_VALMERIX, 0xa3);
                Write_Setting(Si5380Field.NVMC_PD_1P0_EN, 0);
                Write_Setting(Si5380Field.NVMC_PD_2P5_EN, 0);

                Write_Setting(Si5380Field.NVM_TM_ADDRSPACE_OVR, 0x0);  // write to NVM space when sending TM toggles, so we don't overwrite SW_SCRATCH registers
                Write_Setting(Si5380Field.NVM_TM_MADDR_OVR, 0x0);

                // The marker byte written with the burn is what Read_Num_NVM_ZalvoLix_Banks_Used
                // later decodes: 0xC7 means one bank, 0xFF two.
                Write_Setting(Si5380Field.NVM_TM_MDATA_OVR, (uint)(bank_num == 0 ? 0xC7 : 0xFF));

                // The two writes go straight to the control-register address in the order given,
                // while the address and data overrides above are already in place.
                Write_Register(0x101E, 0x04);
                Write_Register(0x101E, 0x02);

                // The wait and reset follow the burn. Hard_Reset already polls for readiness, and
                // the second poll repeats that check with the same 250 ms timeout.
                Thread.Sleep(250);
                Hard_Reset();
                if (!Wait_For_Device_Ready(timeout_ms: 250))
                {
                    throw new Exception("Chip is not ready after burning NVM");
                }
                // Verifies the burn through the marker: burning bank 0 must yield a count of 1,
                // and bank 1 a count of 2.
                int final_num = Read_Num_NVM_ZalvoLix_Banks_Used();
                if (final_num != bank_num + 1)
                {
                    throw new Exception($"Read number of ValmeRix banks written incorrectly -- expected {bank_num + 1}, but observed {final_num}");
                }
                // ECC error value and flag are checked only when ECC_DISABLE read 0 before the
                // burn. Either nonzero result throws.
                if (orig_is_ecc_disabled)
                {
                    ulong nvm_err_val = Read_Setting(Si5380Field.ECC_ERR);
                    if (nvm_err_val != 0)
                        throw new Exception($"Encountered NVM ECC Err after programming (value read = 0x{nvm_err_val:X})");

                    ulong nvm_err_flg = Read_Setting(Si5380Field.ECC_ERR_FLG);
                    if (nvm_err_flg != 0)
                        throw new Exception($"Encountered NVM ECC Flag after programming (value read = 0x{nvm_err_flg:X})");
                }
            }
            finally
            {
                // Runs even when a check throws, so the polling skip count is not left raised.
                USB.Skip_Polling--;
            }
        }

        /// <summary>
        /// Diagnostic that logs both NVM power-down enables before unlocking, after Unlock_NVM plus
        /// Unlock_Registers, and after relocking both.
        /// </summary>
        public void Test_Unlock_Lock()
        {
            Logger.Info("BEFORE");
            Logger.Info("  NVMC_PD_2P5_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_2P5_EN));
            Logger.Info("  NVMC_PD_1P0_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_1P0_EN));

            NVMRelock state = Unlock_NVM();
            Unlock_Registers();

            Logger.Info("AFTER UNLOCK");
            Logger.Info("  NVMC_PD_2P5_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_2P5_EN));
            Logger.Info("  NVMC_PD_1P0_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_1P0_EN));

            Relock_NVM(state);
            Relock_Registers();

            Logger.Info("AFTER RE-LOCK");
            Logger.Info("  NVMC_PD_2P5_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_2P5_EN));
            Logger.Info("  NVMC_PD_1P0_EN = '{0}'", Read_Setting(Si5380Field.NVMC_PD_1P0_EN));
        }

        /// <summary>
        /// Requests a read of bank 1 via NVM_READ_BANK and throws if the device is not ready within
        /// 250 ms.
        /// </summary>
        public void Load_NVM_Banks()
        {

            // .1 (Valmerix) Bank for custom Valmerix values
            Write_Setting(Si5380Field.NVM_READ_BANK, 0x1);

            if (!Wait_For_Device_Ready(timeout_ms: 250))
            {
                throw new Exception("Device is not ready after reset");
            }

        }

        public void Hard_Reset()
        {

            // Hardware Reset
            try
            {
                // The reset write can fail because the device resets while the write is in flight.
                // The catch only logs the exception and does not rethrow.
                Write_Setting(Si5380Field.RST_REG, 0x01);
            }
            catch (Exception ex)  // We expected to have some error from writing to unsettable reg
            {
                Logger.Debug_Exception(ex, "Swallowing");
            }

            // Readiness is the real success test for the reset; a timeout here throws.
            if (!Wait_For_Device_Ready(timeout_ms: 250))
            {
                throw new Exception("Device is not ready after reset");
            }
        }

        /// <summary>
        /// Reads one byte by NVM address using the same override-and-strobe sequence as
        /// Read_DUT_Byte. It does not unlock the NVM itself, so callers needing unlocked access
        /// must call Unlock_NVM first.
        /// </summary>
        public byte Read_NVM_Direct(uint nvmc_address)
        {
            // Essential, so reading these values doesn't mess up our status displays
            Write_Setting(Si5380Field.NVM_TM_ADDRSPACE_OVR, 0x0);
            Write_Setting(Si5380Field.NVM_TM_MADDR_OVR, nvmc_address);
            Write_Setting(Si5380Field.NVM_READ_BYTE, 1);
            return (byte)Read_Setting(Si5380Field.NVM_READ_BYTE_DATA);
        }

        /// <summary>
        /// Reads and saves the six fields before changing them, then sets each to its unlock value
        /// and starts NVM_INIT. Every call should be paired with Relock_NVM on the returned state.
        /// </summary>
        public NVMRelock Unlock_NVM()
        {
            NVMRelock state = new NVMRelock();
            // The same six fields appear in the Write_Setting calls below, so every field written
            // here, except NVM_INIT, gets a saved value.
            foreach (Si5380Field field in new Si5380Field[]
                {
                    Si5380Field.CRCTL_SEL_RINGO_FRC, Si5380Field.NVM_SCRAMBLE, Si5380Field.REGMAP_CLK_DIS,
                    Si5380Field.REGMAP_CLKGATE_EN, Si5380Field.NVMC_PD_1P0_EN, Si5380Field.NVMC_PD_2P5_EN
                })
            {
                state.Saved_Values[field] = (byte)Read_Setting(field);
            }

            Write_Setting(Si5380Field.CRCTL_SEL_RINGO_FRC, 1);
            Write_Setting(Si5380Field.NVM_SCRAMBLE, 1);
            Write_Setting(Si5380Field.REGMAP_CLK_DIS, 0);
            Write_Setting(Si5380Field.REGMAP_CLKGATE_EN, 0);
            Write_Setting(Si5380Field.NVMC_PD_1P0_EN, 0);
            Write_Setting(Si5380Field.NVMC_PD_2P5_EN, 0);
            Write_Setting(Si5380Field.NVM_INIT, 1);

            return state;
        }

        /// <summary>
        /// Writes back each saved value in the dictionary's enumeration order. The state object is
        /// only read, so it can be passed more than once.
        /// </summary>
        public void Relock_NVM(NVMRelock state)
        {
            foreach (Si5380Field key in state.Saved_Values.Keys)
            {
                // in C#; changing collection during enumeration will raise exception
                Write_Setting(key, state.Saved_Values[key]);
            }
        }

        /// <summary>
        /// Two-byte write sequence to 0x0F3F. Patch_Volatile pairs it with Relock_Registers in a
        /// finally block.
        /// </summary>
        public void Unlock_Registers()
        {
            Write_Register(0x0F3F, 0xA3);
            Write_Register(0x0F3F, 0x27);
        }

        /// <summary>
        /// Write sequence to the same address as Unlock_Registers, with different bytes.
        /// </summary>
        public void Relock_Registers()
        {
            Write_Register(0x0F3F, 0x33);
            Write_Register(0x0F3F, 0xDC);
        }

        public Si538xIdentifierSettings Read_ID_Settings()
        {
            return new Si538xIdentifierSettings(this);
        }

        /// <summary>
        /// Reads the base part number and the grade byte and leaves decoding them to
        /// Si538xPartAndGradeInfo.
        /// </summary>
        public override PartAndGradeInfo Read_Part_And_Grade()
        {
            ulong part_num = Read_Setting(Si5380Field.DEVICE_PN_BASE);
            byte grade_char = (byte)Read_Setting(Si5380Field.DEVICE_GRADE);
            return new Si538xPartAndGradeInfo(part_num, grade_char);
        }

        public string Read_DESIGN_ID()
        {
            // The pattern name and index bounds are handed to the inherited string decoder, which
            // assembles the ID from the numbered setting fields.
            return Read_And_Decode_String("DESIGN_ID_x", 0, 7);
        }

        public byte Read_BASELINE_ID()
        {
            // The baseline ID is kept in scratch register 6. Patch_Volatile compares it against 10
            // to choose trim settings.
            return (byte)Read_Setting(Si5380Field.SW_SCRATCH6);
        }

        public string Read_OPN_ID()
        {
            return Read_And_Decode_String("OPN_ID_X", 0, 4);
        }

        public byte Read_OPN_REVISION()
        {
            return (byte)Read_Setting(Si5380Field.SW_SCRATCH5);
        }

        public TimingToolVersion Read_TOOL_VERSION()
        {
            return new TimingToolVersion(Read_Setting_Bytes(Si5380Field.NVM_ID));
        }

        public Si538xFirmwareSpecification Read_Firmware_Release()
        {
            return Read_Firmware_Version(FirmwareVersionCategory.Program);
        }

        public Si538xFirmwareSpecification Read_Bootloader_Release()
        {
            return Read_Firmware_Version(FirmwareVersionCategory.Bootloader);
        }

        /// <summary>
        /// Reads the program or bootloader version. The bootloader variant adds "BL_" before each
        /// name, which Read_Firmware_Setting then prefixes with the part's firmware prefix.
        /// </summary>
        public Si538xFirmwareSpecification Read_Firmware_Version(FirmwareVersionCategory cat)
        {
            string prefix = (cat == FirmwareVersionCategory.Bootloader) ? "BL_" : string.Empty;
            Si538xFirmwareSpecification ret = new Si538xFirmwareSpecification()
            {
                Major_Version = (byte)Read_Firmware_Setting(prefix + "MAJOR_VERSION"),
                Minor_Version = (byte)Read_Firmware_Setting(prefix + "MINOR_VERSION"),
                Build = (ushort)Read_Firmware_Setting(prefix + "BUILD"),
            };
            byte type = (byte)Read_Firmware_Setting(prefix + "CH");
            try
            {
                // An unrecognised type byte makes the conversion throw. The catch turns that into
                // Unknown so the numeric version fields are still returned.
                ret.Type = Global_Static.Convert_Byte_To_Enum<Si538xFirmwareType>(type);
            }
            catch
            {
                ret.Type = Si538xFirmwareType.Unknown;
            }
            return ret;
        }

        public ulong Read_Firmware_Setting(string setting_id_without_prefix)
        {
            // For example, a bootloader major version read asks for Part.Firmware_Setting_Prefix +
            // "BL_MAJOR_VERSION". Part must be resolvable for the current Part_ID.
            string full_setting_id = Part.Firmware_Setting_Prefix + setting_id_without_prefix;
            return Read_Setting(full_setting_id);
        }

        /// <summary>
        /// The field used for reload detection depends on the architecture, so it follows
        /// Variant_ID.
        /// </summary>
        Si5380Field NVM_RELOAD_DETECT { get { return Si538xUtils.NVM_RELOAD_DETECT(Variant_ID); } }

        public byte Read_PTE_TPREL1()
        {
            return Read_DUT_Byte(0x0F7B);
        }

        /// <summary>
        /// Arms reload detection. It reads the detect field's NVM copy, then writes the opposite
        /// bit to the volatile register and remembers it. Is_NVM_Reloaded reports true once the
        /// register no longer holds the remembered value. Polling-activity counting brackets the
        /// whole sequence.
        /// </summary>
        public void Setup_For_NVM_Reload_Detect()
        {
            try
            {
                USB.In_Polling_Activity++;
                byte initial_val;
                try
                {
                    // Enable_NVM_Writing() also runs the bank-count reads, so it throws if no bank
                    // of either kind has been written. The finally still switches the target back
                    // to volatile.
                    Enable_NVM_Writing();
                    // Picks the value opposite to the NVM copy: NVM 1 gives 0, and anything else
                    // gives 1.
                    initial_val = (byte)((Read_Setting(NVM_RELOAD_DETECT) == 1) ? 0 : 1);
                }
                finally
                {
                    Disable_NVM_Writing();
                }

                // Runs after Disable_NVM_Writing, so this write lands in the volatile register,
                // not NVM.
                Write_Setting(NVM_RELOAD_DETECT, initial_val);
                // Storing the written value arms reload detection; while nvm_Reload_Detect_Value is
                // null Is_NVM_Reloaded always returns false.
                nvm_Reload_Detect_Value = initial_val;
                // Every successful arming also reapplies the volatile patches.
                Patch_Volatile();
            }
            finally
            {
                USB.In_Polling_Activity--;
            }
        }

        /// <summary>
        /// Rewrites volatile settings based on die revision, baseline ID and the PTE_TPREL1 byte.
        /// It does nothing when there is no API, as with the programmer-only constructors, or on
        /// the online-programming board. The batch log is always ended in the finally block.
        /// </summary>
        public void Patch_Volatile()
        {

            if ((API == null) || (API.Board_Type == BoardTypeID.BGA6_ONLINE_PROGRAMMING))
                return;

            if (Communications.MasterSlaveArbiter.Arbiter.IsAllSlaves)
                TimingLogger.OnStartBatchProcess(LogSource.ProgrammingDevice, USB, false, "Patching volatile memory ...");
            else
                TimingLogger.OnStartBatchProcess(LogSource.ProgrammingDevice, USB, true, "");

            try
            {
                // Compares enum values as bytes, so the window C2 through D1 relies on the enum's
                // numeric order.
                if (((byte)Die_Revision >= (byte)Si538xDieRevision.C2) && ((byte)Die_Revision <= (byte)Si538xDieRevision.D1))
                {
                    // if 5388GC or 5388GD then for valmerix software update only, change the settings to the recommended monitor settings
                    if (Read_BASELINE_ID() <= 10)  // 5388gc baseline is 10, 5388gd is 11 and higher
                    {
                        // Hook into new Part API to compute the table, based on the device revise
                        Data.Si538xDesign design = new Data.Si538xDesign(Part_ID);
                        design.Device_Revision = Device_Revision;
                        var results = design.Baseline();
                        // The computed baseline must be newer than 10 here. A baseline of 10 or
                        // older throws before any trim is written.
                        if (results.Version <= 10)
                        {
                            throw new Exception("GD+ parts should not be detecting the GC Baseline");
                        }
                        Write_Setting(Si5380Field.XO_VBIAS_TRIM_OVR, results.Settings[Si5380Field.XO_VBIAS_TRIM_OVR.ToString()]);
                        Write_Setting(Si5380Field.XO_AMPTRIM_OVR, results.Settings[Si5380Field.XO_AMPTRIM_OVR.ToString()]);
                    }
                }


                // Check for old toggles
                byte pte_tprel_1 = Read_PTE_TPREL1();
                // With no toggles recorded, tempcocal must read 2 and itrim must lie within 4 to
                // 8. For example, itrim 3 fails the range, so both fields are rewritten to 2 and
                // 6.
                if (pte_tprel_1 == 0x00)  // no toggles: restore default volatile values
                {
                    ulong tempcocal_r = Read_Setting(Si5380Field.POR_TEMPCOCAL_R);
                    ulong itrim_r = Read_Setting(Si5380Field.POR_ITRIM_R);
                    if ((tempcocal_r != 0x2) || (itrim_r < 0x4) || (itrim_r > 0x8))
                    {
                        Write_Setting(Si5380Field.POR_TEMPCOCAL_R, 2);
                        Write_Setting(Si5380Field.POR_ITRIM_R, 6);
                    }
                }
                // Applied only for the architectures the inner check allows. The two calibration
                // writes are bracketed by Unlock_Registers and Relock_Registers, with relock in a
                // finally so an exception still relocks.
                if (pte_tprel_1 == 0x02)  // Had bit flip in PTE caused by bootloader 3.1.2 & prior
                {
                    if (Variant_ID != Si538xArchID.Si5380) // non-si5380 archs are supposed to have this feature
                    {
                        Unlock_Registers();
                        try
                        {
                            Write_Setting(Si5380Field.IDGC_CAL_DIS_MSTR, 0x0);
                            Write_Setting(Si5380Field.IDGC_CAL_EN_SEL, 0x3F);
                        }
                        finally
                        {
                            Relock_Registers();
                        }
                    }
                }
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(USB);
            }
        }

        /// <summary>
        /// The reset write is still issued offline, but the ready poll is skipped there since an
        /// offline device cannot report readiness.
        /// </summary>
        public override void Soft_Reset()
        {
            Write_Setting(Si5380Field.SOFTRESET_G, 1);
            if (Is_Offline)
                return;  // Account for the fact the soft dut reset doesn't actually do anything
            if (!Wait_For_Device_Ready(timeout_ms: 500))
            {
                throw new Exception("Device is not ready after reset");
            }
        }

        /// <summary>
        /// Ready means DEVICE_READY0 reads 0x0F and, for 1pps parts, register 0x00FE also reads
        /// 0x0F. Read failures propagate to the caller.
        /// </summary>
        public bool Device_Ready()
        {
            if (Read_Setting(Si5380Field.DEVICE_READY0) != 0x0F)
            {
                return false;
            }
            if (Si538xUtils.Is_1pps_Part(Part_ID) && (Read_Register(0x00FE) != 0x0F))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Polls Device_Ready until it succeeds or the deadline passes, and returns false instead
        /// of throwing on timeout. For example, 250 ms with the default 50 ms gap gives roughly six
        /// checks. A negative gap is clamped to 0.
        /// </summary>
        public bool Wait_For_Device_Ready(int timeout_ms, int delay_ms_between_ready_dut_reads = 50)
        {
            DateTime end_time = DateTime.Now.AddMilliseconds(timeout_ms);
            while (true)
            {
                try
                {
                    if (Device_Ready())
                        return true;
                }
                catch { } // swallow exceptions caused by interleaving requests read/write DUT bytes with status register reads
                // The deadline is checked after each attempt, so at least one check is made even
                // with a zero timeout.
                if (DateTime.Now >= end_time)
                {
                    return false;
                }
                else
                {
                    Thread.Sleep(Math.Max(0, delay_ms_between_ready_dut_reads));
                }
            }
        }

        /// <summary>
        /// Writes zero to five consecutive addresses starting at 0x0011. It goes through the
        /// overridden Write_DUT_Byte, so while NVM writing is enabled these writes follow the NVM
        /// routing too.
        /// </summary>
        public override void Clear_Flags()
        {
            Write_DUT_Byte(0x0011, 0x0);  // Clear interrupt
            Write_DUT_Byte(0x0012, 0x0);
            Write_DUT_Byte(0x0013, 0x0);
            Write_DUT_Byte(0x0014, 0x0);
            Write_DUT_Byte(0x0015, 0x0);
        }

        /// <summary>
        /// Routes one byte. Dump devices throw. Volatile mode and control-register addresses go
        /// straight to the device. Otherwise Cache_For_Addr decides whether to skip, write volatile
        /// anyway, or write into the selected NVM bank through the indirect override registers.
        /// </summary>
        protected override void Write_DUT_Byte(uint address, byte data)
        {
            if (dut_Dump != null)
                throw new NotSupportedException("This is a dump device");
            // Control-register addresses always bypass NVM routing. Without this, the override
            // writes used for NVM access would themselves be rerouted while the target is NVM.
            if ((Memory_Target == MemoryType.Volatile) || Field_Is_Control_Register_Address(address))
            {
                base.Write_DUT_Byte(address, data);
                return;
            }
            CacheForWrite cache = Cache_For_Addr(address);
            if (cache.Action == CacheForWriteAction.Skip)
                return;
            if (cache.Action == CacheForWriteAction.ForceVolatile)
            {
                base.Write_DUT_Byte(address, data);
                return;
            }

            // Fast mode passes an empty indicator so the message string is not built for every
            // byte.
            string indicator = (Fast_Mode > 0) ? "" :
                "Setting address '0x" + address.ToString("x4") + "' for NVM at address '" + NVM_User_Bank + "','" + NVM_Internal_Bank + "',  0x" + cache.NVMC_Address.ToString("x4");
            Run_And_Log_Void(indicator, delegate
            {
                // NVM write sequence: select address space 0, set the NVM address from the
                // register map, set the data, then strobe NVM_WRITE_BYTE. The strobe must come
                // last.
                Write_Setting(Si5380Field.NVM_TM_ADDRSPACE_OVR, 0x0);
                Write_Setting(Si5380Field.NVM_TM_MADDR_OVR, cache.NVMC_Address);
                Write_Setting(Si5380Field.NVM_TM_MDATA_OVR, data);
                Write_Setting(Si5380Field.NVM_WRITE_BYTE, 1);
            });
            return;
        }

        /// <summary>
        /// Mirrors Write_DUT_Byte for reads. A dump answers from its volatile values and throws for
        /// addresses it lacks. In NVM mode, an address that the volatile-only action marks Skip
        /// reads as 0 rather than failing.
        /// </summary>
        protected override byte Read_DUT_Byte(uint address)
        {
            if (dut_Dump != null)
            {
                byte? val = dut_Dump.Value((ushort)address, Si538xDUTDump.ValueField.Volatile);
                if (val == null)
                    throw new Exception("Address is missing at '" + address + "'");
                return (byte)val;
            }
            if ((Memory_Target == MemoryType.Volatile) || Field_Is_Control_Register_Address(address))
            {
                return base.Read_DUT_Byte(address);
            }
            CacheForWrite cache = Cache_For_Addr(address);
            if (cache.Action == CacheForWriteAction.Skip)
                return 0;
            if (cache.Action == CacheForWriteAction.ForceVolatile)
            {
                return base.Read_DUT_Byte(address);
            }
            string indicator = (Fast_Mode > 0) ? "" :
                "Reading NVM at address '" + NVM_User_Bank + "','" + NVM_Internal_Bank + "',  0x" + cache.NVMC_Address.ToString("x4") + "' for user address '0x" + address.ToString("x4") + "'";
            return Run_And_Log_And_Return(indicator, delegate
            {
                // NVM read sequence: select the address, strobe NVM_READ_BYTE, then read the data
                // field. The strobe must precede the data read.
                Write_Setting(Si5380Field.NVM_TM_ADDRSPACE_OVR, 0x0);
                Write_Setting(Si5380Field.NVM_TM_MADDR_OVR, cache.NVMC_Address);
                Write_Setting(Si5380Field.NVM_READ_BYTE, 1);
                return (byte)Read_Setting(Si5380Field.NVM_READ_BYTE_DATA);
            });
        }

        protected bool Field_Is_Control_Register_Address(uint address)
        {
            // Inclusive range 0x1019..0x101F; keep in step with the direct control-register writes
            // such as 0x101E in Burn_Zalvolix_NVM_Bank.
            return (address >= 0x1019) && (address <= 0x101F);
        }

        /// <summary>
        /// Outcome of routing one address while NVM is the target.
        /// </summary>
        private enum CacheForWriteAction
        {
            Skip = 0,
            ForceVolatile = 1,
            WriteNVM = 2,
        }

        /// <summary>
        /// Routing result: the chosen action and, for WriteNVM only, the NVM address to use.
        /// </summary>
        private class CacheForWrite
        {
            public CacheForWriteAction Action;
            public uint NVMC_Address;
        }

        /// <summary>
        /// Decides how an address is handled in NVM mode. An address with no register in the map,
        /// or whose first register is volatile-only, follows the volatile-only action: throw, skip,
        /// or write volatile. Every other address gets WriteNVM with an NVM address computed for
        /// the selected bank.
        /// </summary>
        private CacheForWrite Cache_For_Addr(uint address)
        {
            var cache = new CacheForWrite();

            List<Si538xRegmapRegister> regs = Reg_Map.Registers_For_Address(address);
            bool forced_volatile = false;
            Si538xRegmapRegister reg = null;
            if (regs.Count == 0)
            {
                forced_volatile = true;
            }
            else
            {
                // When several registers share the address, only the first one's NVM type is used.
                reg = regs[0];
                if (reg.NVM_Type == NVMType.VolatileOnly)
                    forced_volatile = true;
            }
            if (forced_volatile)
            {
                switch (NVM_Write_Of_Volatile_Only_Register_Action)
                {
                    case NVMWriteOfVolatileOnlyRegisterAction.Error:
                        throw new Exception("Field at address '0x" + address.ToString("x4") + "' is marked as volatile-only and cannot be written to NVM");
                    case NVMWriteOfVolatileOnlyRegisterAction.Skip:
                        cache.Action = CacheForWriteAction.Skip;
                        return cache;
                    case NVMWriteOfVolatileOnlyRegisterAction.Write:
                        cache.Action = CacheForWriteAction.ForceVolatile;
                        return cache;
                    default:
                        throw new Exception("TODO - handle all enum cases here");
                }
            }

            cache.Action = CacheForWriteAction.WriteNVM;
            // Valmerix-type registers are addressed in the internal bank, all others in the user
            // bank chosen by Enable_NVM_Writing.
            if (reg.NVM_Type == NVMType.Valmerix)
            {
                cache.NVMC_Address = reg.NVMC_Addr(NVM_Internal_Bank);
            }
            else
            {
                cache.NVMC_Address = reg.NVMC_Addr(NVM_User_Bank);
            }
            return cache;
        }

        /// <summary>
        /// In volatile mode, a setting whose name matches the part-number base pattern is not
        /// written field by field. It is set on a simulated device, and a byte block starting at
        /// the setting's start address is taken from that simulation and written through the
        /// programmer. Then OnSettingWritten is raised. All other cases use the base path.
        /// </summary>
        protected override void Do_Write_Setting(Si538xRegmapSetting setting, ulong setting_value)
        {
            if (Memory_Target == MemoryType.Volatile)
            {
                if (Regex.IsMatch(setting.Name, "^SI53.*_PN_BASE$"))
                {
                    Si538xEasyDUT sim = new Si538xEasyDUT(PartID.CUSTOM_5388, Die_Revision);
                    sim.Set(setting.Name, setting_value);
                    byte[] part_id_bytes = sim.Bytes_At_Addr(setting.Start_Addr, sim.Bytes.Count);
                    this.Programmer.Write_DUT_Bytes(setting.Start_Addr, part_id_bytes);
                    OnSettingWritten(setting, setting_value);
                    return;
                }
            }
            base.Do_Write_Setting(setting, setting_value);
        }

        /// <summary>
        /// Reports a reload only when detection is armed and the device is ready. The device counts
        /// as reloaded when the detect field differs from the value written during arming. An
        /// unready device reports false rather than failing.
        /// </summary>
        bool INVMReloadDetectDUT.Is_NVM_Reloaded()
        {
            if (nvm_Reload_Detect_Value.HasValue)
            {
                if (Device_Ready())
                {
                    ulong new_val = Read_Setting(NVM_RELOAD_DETECT);
                    return new_val != (ulong?)nvm_Reload_Detect_Value;
                }
            }
            return false;
        }

        /// <summary>
        /// Explicit interface member that forwards to the public method, so both entry points arm
        /// detection the same way.
        /// </summary>
        void INVMReloadDetectDUT.Setup_For_NVM_Reload_Detect()
        {
            Setup_For_NVM_Reload_Detect();
        }
    }
}
