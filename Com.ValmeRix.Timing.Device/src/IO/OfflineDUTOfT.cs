using System;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Logging;

namespace Com.ValmeRix.Timing.Device.IO
{
    ///
    /// Implementation of a DUT without a device connection, for use as eduts and in diff tools.
    ///
    /// TRegmapRevision: register map revision enum
    /// TSetting: setting enum
    public class OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> : OfflineDUT, IOfflineDUT where TRegmapRevision : struct where TSetting : struct where TRegmapSetting : RegmapSetting<TRegmapRegister>, new() where TRegmapRegister : RegmapRegister, new()
    {
        #region Event Definitions ////////////////////////////////////////////////
        
        public class ChangedSettingEventArgs : EventArgs
        {
            public TSetting Setting_ID { get; internal set; }
            public UInt64 Value { get; internal set; }
        }

        public class ChangedRegisterEventArgs : EventArgs
        {
            public UInt32 Address { get; internal set; }
            public Byte Value { get; internal set; }
        }
        
        public event  EventHandler< ChangedSettingEventArgs > ChangedSetting;
        public event  EventHandler< ChangedRegisterEventArgs > ChangedRegister;

        #endregion Events /////////////////////////////////////////////////

        #region Public and Private Data ///////////////////////////////////
        
        public DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> Reg_Map { get; private set; }
        public PartFamily Family { get { return Reg_Map.Part_Family; } }
        IDUTRegisterMap IOfflineDUT.Reg_Map { get { return Reg_Map; } }
        public SettingsCache Settings { get; private set; }

        protected Dictionary<UInt32, Int32> Address_To_Fixreg_Index = new Dictionary<UInt32, Int32>();

        /// If True, Set(...) of read-only setting won't generate an exception.
        public Boolean Allow_Write_To_Read_Only_Setting = false;

        /// If Auto_Create_Fixregs > 0, writes to internal registers create fixregs until reaching 
        /// Num_Fixregs.
        public Int32 Auto_Create_Fixregs = 0;

        /// Enforces that no fixregs are writen
        public Boolean Never_Create_Fixregs = false;

        ///
        /// Start address to raw byte value mapping
        ///
        public override ZeroGCDictionary<UInt32, Byte> Bytes { get { return RegisterCache; } }
        
        private ZeroGCDictionary<UInt32, Byte> RegisterCache = new ZeroGCDictionary<UInt32, Byte>();
        private List<UInt32> Register_Write_Order = new List<UInt32>();

        #endregion Public and Private Data /////////////////////////////////////

        #region Construction /////////////////////////////////////////////////

        /// Constructor for an OfflineDUT with its own set of register defaults.  
        public OfflineDUT(PartID part_id, DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> reg_map) 
            : this(part_id, reg_map, new OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>(part_id, reg_map, null))
        {
            // Clears the default DUT just created; defaults are added later through
            // Define_Register_Defaults.
            Clear_Register_Defaults();
        }

        /// Called by the public constructor.
        /// Written in a way to avoid C# base-class/this-class constructor circular dependency 
        /// issue.
        private OfflineDUT(PartID part_id, 
                           DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> reg_map, 
                           OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> default_dut) : base(part_id)
        {
            Settings = new SettingsCache();
            Reg_Map = reg_map;
            // default_dut is null only for the inner default DUT built by the public constructor.
            this.default_dut = default_dut;
        }
        
        /// Number of fixed registsers defined by the NVM image for this project
        public virtual Int32 Num_Fixregs { get { throw new NotImplementedException("todo"); } }
        
        #endregion Construction //////////////////////////////////////////////

        #region Protected Data ////////////////////////////////////////////////

        ///
        /// Global or project-specific default values unique to this DUT instance.
        ///
        private OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> default_dut;

        #endregion Protected Data ///////////////////////////////////////////////

        #region Public APIs ///////////////////////////////////////////////

        ///
        /// Clear register and setting states.
        /// 
        public override void Clear() 
        {
            Bytes.Clear();
            this.Register_Write_Order.Clear();
            Settings.Clear();
        }

        public Boolean Has_Setting(TSetting setting_id) 
        { 
            return Settings.ContainsKey(setting_id);
        }

        public override Boolean Has_Setting(String setting_id) 
        { 
            return Settings.ContainsKey(Setting_ID(setting_id));
        }

        public Boolean Has_Address(UInt32 address) 
        { 
            return Bytes.ContainsKey( address );
        }

        /// Gets the set value of a setting.  Doesn't depend on the DUT and 
        /// doesn't require an electrical connection.
        /// 
        /// Returns null if the setting has no value
        public UInt64? Get(TSetting setting_id)
        {
            if (!Settings.ContainsKey(setting_id))
            {
                return null;
            }
            return Settings[setting_id].Value;
        }

        public UInt64? Get(String setting_id)
        {
            return this.Get(this.Setting_ID(setting_id));
        }

        // The Si538x plans' reads: a setting's value (0 when it has none), and one bit of it.
        public UInt64 Reg(String setting_id) { return Get(setting_id) ?? 0; }
        public Boolean Field(TSetting setting_id, Int32 bit_index) { return (((Get(setting_id) ?? 0) >> bit_index) & 1) == 1; }

        /// Sets a setting.  Doesn't depend on the DUT and doesn't require an
        /// electrical connection.  The registers holding the setting are updated.
        ///
        /// Setting names are as defined in the regmap.
        public void Set(TSetting setting_id, UInt64 value)
        {
            TRegmapSetting setting_info;

            // Get Setting
            setting_info = this.Get_Setting_Info(setting_id);
            if( setting_info.Is_Read_Only && !this.Allow_Write_To_Read_Only_Setting )
            {
                throw new ApplicationException("You tried to change setting '{0}', but that setting is read-only.", 
                                               setting_id);
            }

            if ( value > setting_info.Max_Value)
            {
                throw new ApplicationException("You tried to write a value of {0} (0x{1:X}) to '{2}', whose maximum value must be {3} (0x{4:X}).",
                                               value, value, setting_id, setting_info.Max_Value, setting_info.Max_Value);
            }

            // Set Registers
            for( Int32 i = 0; i < setting_info.Registers.Count; i++ ) 
            {
                TRegmapRegister reg_map_reg = setting_info.Registers[i];

                // A setting can span several registers: each register holds the setting bits
                // starting at LSB, placed at Start_Bit of the byte. Example: LSB 8, Start_Bit 4,
                // Mask 0xF0, value 0x1234 gives (0x12 << 4) & 0xF0 = 0x20.
                UInt64 reg_value = (value >> reg_map_reg.LSB) << reg_map_reg.Start_Bit;
                reg_value = reg_value & reg_map_reg.Mask;
                Byte value_byte;
                if( reg_map_reg.Mask == 0xFF) // No masking needed, direct write
                {
                    value_byte = (Byte)reg_value;
                }
                else
                {
                    // Partial register: bits outside the mask come from this DUT's byte if
                    // present, else from default_dut, else 0, so neighbouring settings in the same
                    // byte keep their values.
                    Byte old_reg_value = this.Get_Register_Byte(reg_map_reg.Addr);
                    // The masked-out old bits and the shifted new bits don't overlap, so adding
                    // them is the same as OR-ing them.
                    Byte new_reg_value = (Byte)((Byte)(old_reg_value & ~reg_map_reg.Mask) + (Byte)reg_value);
                    value_byte = (Byte)new_reg_value;
                }
                // Registers are written and ChangedRegister is raised before the setting cache is
                // updated, and even when the setting value is unchanged.
                Set_Register( reg_map_reg.Addr, value_byte );
                this.OnChangedRegister(reg_map_reg.Addr, value_byte );
            }
            if( Has_Setting(setting_id) )
            {
                var setting = this.Settings[setting_id];
                // When the cached value already equals the new value, ChangedSetting is not
                // raised, although the registers were still rewritten above.
                if( setting.Value == value )
                {
                    return;
                }
                setting.Value = value;
            }
            else
            {
                // Order is the count before insertion, so it records the sequence in which
                // settings were first set; ByOrderDefined sorts on it.
                this.Settings[setting_id] = new SettingsCacheEntry()
                {    Order = this.Settings.Count,
                     ID = setting_id,
                     Info = this.Reg_Map[setting_id],
                     Value = value,
                     Customer_Name = Reg_Map.Customer_Name(Part_ID, Reg_Map[setting_id].Name),
                     Customer_Name_Real = Reg_Map.Customer_Name_Real(Part_ID, Reg_Map[setting_id].Name),
                };
            }
            OnChangedSetting(setting_id, value);
        }
        
        /// Sets a setting
        public override void Set(String setting_id, UInt64 value)
        {
            Set(Setting_ID(setting_id), value);
        }

        ///
        /// Writes a two's compliment signed integer to a setting
        ///
        public void Set_Twos_Compliment(TSetting setting_id, Int64 value)
        {
            Int32 num_bits = this.Reg_Map[setting_id].Num_Bits;
            Set(setting_id, value.TwosComplimentUnsigned(num_bits));
        }
        
        /// Sets a setting, written as a two's compliment signed integer
        public override void Set_Twos_Compliment(String setting_id, Int64 value)
        {
            Set_Twos_Compliment(Setting_ID(setting_id), value);
        }

        /// Write a value to a reg.  Converts value to 1 or 0 
        public void Set(TSetting setting_id, Boolean value)
        {
            Set(setting_id, value ? 1u : 0u );
        }
        
        ///
        /// Write a value to a reg: false => 0 or true => 1, or noop if value == null 
        ///
        public void Set(TSetting setting_id, Boolean? value)
        {
            if (value != null)
                Set(setting_id, value.Value);
        }

        /// Same as Set(TSetting setting_id, Boolean value)
        public override void Set(String setting_id, Boolean value)
        {
            Set(Setting_ID(setting_id), value);
        }

        /// Same as Set(TSetting setting_id, Boolean? value): null => noop
        public override void Set(String setting_id, Boolean? value)
        {
            if (value != null)
                Set(setting_id, value.Value);
        } 
        
        /// Turn a single bit on or off
        public void Set_Bit(TSetting setting_id, Int32 bit_index, Boolean value)
        {
            var cur_setting_value = this.Setting_Value_Or_Default(setting_id);

            Set(setting_id, BitUtils.Set_Bit((Byte)bit_index, cur_setting_value, value));
        }

        /// Turn a single bit on or off
        public override void Set_Bit(string setting_id, Int32 bit_index, Boolean value)
        {            
            this.Set_Bit(Setting_ID(setting_id), bit_index, value);
        }

        /// Same as Set_Bit(TSetting setting_id, Int32 bit_index, Boolean? value): null => noop 
        public override void Set_Bit(string setting_id, Int32 bit_index, Boolean? value)
        {
            if (value != null)
               this.Set_Bit(setting_id, bit_index, value.Value);
        }

        /// Sets a single bit in a setting, or noop if value == null.
        public void Set_Bit(TSetting setting_id, Int32 bit_index, Boolean? value)
        {
            if (value != null)
                this.Set_Bit(setting_id, bit_index, value.Value);
        }

        /// Turn a single bit on or off, 0 =>  false, 1 => true.
        public void Set_Bit(TSetting setting_id, Int32 bit_index, Int32 value)
        {
            if (value < 0 || value > 1)
                throw new ArgumentOutOfRangeException("value");

            this.Set_Bit(setting_id, bit_index, value == 1);
        }

        /// Turn a single bit on or off
        public override void Set_Bit(string setting_id, Int32 bit_index, Int32 value)
        {
            this.Set_Bit(Setting_ID(setting_id), bit_index, value);
        }

        /// Set a setting's bits
        public void Set_Bits(TSetting setting_id, Int32 hi_bit_index, Int32 lo_bit_index, UInt64 value)
        {
            var cur_setting_value = this.Setting_Value_Or_Default(setting_id);

            cur_setting_value = cur_setting_value.SetBits(hi_bit_index, lo_bit_index, value);

            Set(setting_id, cur_setting_value);
        }

        public void Set_Bits(String setting_id, Int32 hi_bit_index, Int32 lo_bit_index, UInt64 value)
        {
            Set_Bits(this.Setting_ID(setting_id), hi_bit_index, lo_bit_index, value);
        }

        // END Settings ///////////////////////////
        
        // Export /////////////////////////////////

        /// Orders equivelent to DUTSettingOrder
        public override string Export( ExportType type, DUTSettingOrder order) 
        {
            switch ( type )
            {
                case ExportType.WriteDebugLog:
                    return Export_Write_Debug_Log( order );
                case ExportType.SettingsDump:
                    return Export_Settings_Dump(order);
                case ExportType.RegistersDump:
                    return Export_Registers_Dump();
                case ExportType.WriteSettingAPIForCSharp:
                    return Export_Write_Setting_API(order, Language.CSharp);
                case ExportType.WriteSettingAPIForVB:
                    return Export_Write_Setting_API(order, Language.VB);
            }
            throw new Exception("Unexpected ExportType");
        }

        /// Exports the contents of this OfflineDUT to an Excel-compatible spreadsheet
        public string Export_Register_Report(LineOutputFormat format, DUTRegisterOrder order = DUTRegisterOrder.ByAddress)
        {
            LineOutput report = new LineOutput(LineOutput.TLineOutputStyle.EmbedValueInFormatString, format);

            report.Add_Header("Address", "Peripheral", "Value");
            
            foreach ( var address in Addresses(order) )
            {
                report.Add( Reg_Map.Format_Address( address ), 
                            Reg_Map.Settings_For_Address(address).First().NVM_Type_Label(), 
                            "0x" + Bytes[ address ].ToString("X2") );
            }
            report.Close();
            return report.ToString();
        }

        /// Export a register report to a file
        public void Export_Register_Report( String filename, LineOutputFormat format, DUTRegisterOrder order = DUTRegisterOrder.ByAddress)
        {
            String report = this.Export_Register_Report(format, order );
            File.WriteAllText(filename, report);
        }

        /// Spreadsheet containing settings
        public String Export_Settings_Report(LineOutputFormat format, Boolean include_eng_names,
                                             DUTSettingOrder order = DUTSettingOrder.ByAddress)
        {
            SettingNameColumnsHelper sn_cols = new SettingNameColumnsHelper(this.Reg_Map, this.Part_ID, include_eng_names);

            LineOutput report = new LineOutput(LineOutput.TLineOutputStyle.EmbedValueInFormatString, format);
           
            var header = new LineOutputRow(new String[] { "Perm Addr", "Peripheral", "Type" });
            header.Add_Range(sn_cols.Column_Labels());
            header.Add_Range("Start Bit", "Value");
            report.Add_Header(header);

            var registers_not_settings_for_write_later = new Dictionary<UInt32, Boolean>();

            // Write Settings first
            foreach (var setting in Orderd_Settings(order, sn_cols.Eng_Name_Is_Used))
            {
                // When the regmap has customer names, settings without a customer name are either
                // skipped or replaced by their raw registers.
                if( sn_cols.Regmap_Has_Customer_Names && System.String.IsNullOrEmpty(setting.Customer_Name_Real ) )
                {
                    // If any of the registers hold a setting with a customer name, skip this setting.
                    if (this.Reg_Map[setting.Name].Registers.Any(r => this.Reg_Map.Settings_For_Address(r.Addr).Any(s => !String.IsNullOrEmpty(this.Reg_Map.Customer_Name_Real(this.Part_ID, s.Name))))) 
                    {
                        continue;
                    }
                    if (!include_eng_names)
                    {
                        // Customer shouldn't write this setting, so
                        // revert to the registers that hold it
                        foreach (var r in this.Reg_Map[setting.Name].Registers)
                        {
                            // A dictionary de-duplicates registers shared by several skipped
                            // settings.
                            registers_not_settings_for_write_later[r.Addr] = true;
                        }
                        continue;
                    }
                }
                var row = new LineOutputRow();
                row.Add(setting.Info.Location_Label());
                row.Add(setting.Info.NVM_Type_Label());
                row.Add(setting.Info.Type_Label(!include_eng_names));
                row.Add_Range(sn_cols.Column_Values(setting.Name));
                row.Add(setting.Value.ToString());
                row.Add("0x" + setting.Value.ToString("X2"));
                report.Add_Row(row);
            }

            // Write registers where needed
            foreach (var reg in Registers(order == DUTSettingOrder.ByOrderDefined ? DUTRegisterOrder.ByOrderDefined : DUTRegisterOrder.ByAddress))
            {
                if (registers_not_settings_for_write_later.ContainsKey(reg.Address))
                {
                    var setting_info = Reg_Map.Settings_For_Address(reg.Address).First();
                    var cells = new LineOutputRow();

                    var addr = Reg_Map.Format_Address(reg.Address);
                    // The address and _F cells are written as spreadsheet formulas referring to
                    // names built from the formatted address.
                    cells.Add_Format("={0}", addr);
                    cells.Add(setting_info.NVM_Type_Label());
                    cells.Add(setting_info.Type_Label(true));
                    cells.Add_Format("={0}_F", addr);
                    cells.Add_Format("{0}", reg.Value);
                    cells.Add_Format("0x{0:X2}", reg.Value);
                    report.Add_Row(cells);
                }
            }

            report.Close();
            return report.ToString();
        }

        /// Export a settings report to a file
        public void Export_Settings_Report(String filename,
                                           LineOutputFormat format,
                                           Boolean include_eng_names, 
                                           DUTSettingOrder order = DUTSettingOrder.ByAddress)
        {
            String report = this.Export_Settings_Report(format, include_eng_names, order);
            File.WriteAllText(filename, report);
        }

        public override string Export( ExportType type ) 
        {
            return Export(type, DUTSettingOrder.ByAddress);
        }

        public override void Export(String filename, 
                                    ExportType type, 
                                    DUTSettingOrder order)
        {
            File.WriteAllText(filename, Export(type, order));
        }

        public override void Export(String filename,
                                    ExportType type)
        {
            this.Export(filename, type, DUTSettingOrder.ByAddress);
        }
        // End Exports


        // Settings //////////////////////////////////

        /// Settings in the given order
        public IEnumerable< SettingsCacheEntry > Orderd_Settings(DUTSettingOrder order, 
                                                                 Boolean use_eng_name_for_bysettingname = true )
        {
            switch ( order )
            {
                case DUTSettingOrder.ByAddress:
                    // Within the same start address, settings with higher LSB come first.
                    return this.Settings.Values.OrderBy( x => x.Info.Start_Addr ).ThenByDescending( x => x.Info.Registers.First().LSB);
                case DUTSettingOrder.BySettingName:
                    if (use_eng_name_for_bysettingname )
                    { 
                        return this.Settings.Values.OrderBy( x => x.Name );
                    }
                    else
                    {
                        return this.Settings.Values.OrderBy( t => Reg_Map.Customer_Display_Name( Part_ID, t.Info.Name ) );
                    }
                case DUTSettingOrder.ByOrderDefined:
                    return this.Settings.Values.OrderBy( x => x.Order );
            }
            throw new Exception("Unexpected DUTSettingOrder");
        }

        /// Implements IOfflineDUT.Ordered_Settings, which needs to return a concrete type
        List<DUTSetting> IOfflineDUT.Ordered_Settings(DUTSettingOrder order)
        {
            var r = new List<DUTSetting>();
            foreach (var e in this.Orderd_Settings(order))
            {
                var dutSetting = new DUTSetting()
                    {
                        Name = e.Name,
                        Customer_Name = e.Customer_Name,
                        Value = e.Value
                    };
                r.Add(dutSetting);
            }
            return r;
        }

        public Byte[] Bytes_At_Addr( UInt32 start_address, Int32 count ) 
        {
            Byte[] bytes = new Byte[count];
            for( Int32 i = 0; i < count; i++ ) 
            {
                UInt32 this_address = (UInt32)(start_address + i);
                if( !Bytes.ContainsKey( this_address ) )
                {
                    throw new ApplicationException("Not all registers in region {0} are loaded in DUT.", 
                                                   this_address);
                }
                bytes[i] = Bytes[ (UInt32)(start_address + i) ];
            }
            return bytes;
        }

        // Registers //////////////////////////////////

        ///
        /// Retrieves a register or null if it is not set
        ///
        public RegisterAddrValuePair Register(UInt32 address)
        {
            if (!Bytes.ContainsKey(address)) 
                return null;
            return new RegisterAddrValuePair() { Address = address, Value = Bytes[address] };
        }

        // Registers during fill will differ from Reg_Map as vers read from the
        // device.
        public List<RegisterAddrValuePair> Registers(DUTRegisterOrder address_order = DUTRegisterOrder.ByAddress)
        {
            var Registers = new List<RegisterAddrValuePair>();
            foreach (var Address in this.Addresses(address_order))
            {
                Registers.Add(this.Register(Address));
            }
            return Registers;
        }

        public override void Write_By_Registers(IDUT dut, DUTRegisterOrder write_order = DUTRegisterOrder.ByAddress)
        {
            TimingLogger.OnStartBatchProcess(LogSource.DUT, dut.USB, false, "Write Registers");
            try
            {
                foreach (var regValPair in this.Registers(write_order))
                {
                    dut.Write_Register(regValPair.Address, regValPair.Value);
                }
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(dut.USB);
            }
        }

        ///
        /// Returns addresses defined in Bytes in the given order.
        ///
        public IEnumerable<UInt32> Addresses(DUTRegisterOrder address_order = DUTRegisterOrder.ByAddress)
        {
            switch (address_order)
            {
                case DUTRegisterOrder.ByAddress:
                    return this.Bytes.Keys.OrderBy(k => k);
                case DUTRegisterOrder.ByOrderDefined:
                    // Returns the live list, not a copy; changing registers while enumerating it
                    // throws.
                    return this.Register_Write_Order;
                default:
                    throw new NotImplementedException();
            }
        }

        /// Export the user settings that the design includes, and the registers that hold them,
        /// in a form that the customer can use.
        public DUTRegistersAndSettingsExport Customer_Export(ISingleDeviceDesign design)
        {
            var for_self_clearing_settings = new { settings = new HashSet<String>() };
            var reg_map = design.Reg_Map;
            var export = new DUTRegistersAndSettingsExport(design);

            foreach (var setting in this.Settings.Values)
            {
                if ((reg_map[setting.Name].NVM_Type == NVMType.User) &&
                    (design.Include_Baseline_Setting(ExportRegistersModeID.AllNonSpecialUserRegisters, setting.Name, setting.Value)))
                {
                    var s = new DUTSetting()
                                {
                                    Name = setting.Name,
                                    Value = setting.Value
                                };
                    export.Settings.Add( s );
                    for_self_clearing_settings.settings.Add(setting.Name); 
                }
            }

            foreach (var register in Registers(DUTRegisterOrder.ByAddress))
            {
                // A register is exported if any setting it holds was exported, so its bytes also
                // carry other settings sharing that register.
                if (reg_map.Settings_For_Address(register.Address).Any(r => for_self_clearing_settings.settings.Contains(r.Name)))
                {
                    var newRegisterValuePair = new RegisterAddrValuePair()
                    {
                        Address = register.Address,
                        Value = register.Value
                    };

                    export.Register_Script.Grow(newRegisterValuePair);
                }
            }
            return export;
        }
        
        ///
        /// Sets a register and updates all settings that use it.
        ///
        public void Set_Reg(UInt32 reg_address, Byte reg_value) 
        {
            var addr = reg_address;

            var settings = Reg_Map.Settings_For_Address( addr );
            if( settings == null || settings.Count == 0 )
            {
                throw new ApplicationException("Address {0}, which you're trying to write to, is not known to this device.", addr);
            }
            foreach( TRegmapSetting setting in settings ) 
            {
                TRegmapRegister reg = setting.Registers.Find( r => r.Addr == addr );
                if( reg == null ) 
                {
                    throw new ApplicationException("Setting {0} associated with address {1} isn't defined to use the register in Reg_Map.", 
                                                   setting.Name, 
                                                   addr);
                }

                // The regmap setting name must match a TSetting enum member, or the conversion
                // fails.
                var setting_id = setting.Name.ToEnum<TSetting>();

                // Bits of the setting held in other registers are kept from the current value or
                // the default DUT's value.
                var setting_old_value = this.Setting_Value_Or_Default(setting_id);

                // Extract this register's slice of the byte, right-aligned. Example: Mask 0xF0,
                // Start_Bit 4, byte 0xA5 gives 0x0A.
                var reg_value_to_merge = (Byte)((reg_value & reg.Mask) >> reg.Start_Bit);
                // The slice width is the number of set mask bits, so the slice lands in setting
                // bits LSB .. LSB+width-1. Example: Mask 0xF0, LSB 8 gives bits 11..8.
                var num_bits_reg = ((UInt64)reg.Mask).NumOneBits();
                var setting_new_value = setting_old_value.SetBits(reg.LSB + num_bits_reg - 1, 
                                                                  (Int32)reg.LSB, 
                                                                  (UInt64)reg_value_to_merge);

                var setting_value_changed = false;
                if (this.Has_Setting(setting_id))
                {
                    var sc_entry = Settings[setting_id];

                    if (sc_entry.Value != setting_new_value)
                    {
                        sc_entry.Value = setting_new_value;
                        setting_value_changed = true;
                    }
                }
                else
                {
                    setting_value_changed = true;

                    Settings[setting_id] = new SettingsCacheEntry()
                                               {
                                                   Order = Settings.Count,
                                                   ID = setting_id,
                                                   Info = Reg_Map[setting_id],
                                                   Value = setting_new_value,
                                                   Customer_Name = Reg_Map.Customer_Name(Part_ID, Reg_Map[setting_id].Name),
                                                   Customer_Name_Real = Reg_Map.Customer_Name_Real(Part_ID, Reg_Map[setting_id].Name),
                                               };

                }
                if (setting_value_changed)
                {
                    this.OnChangedSetting(setting_id, setting_new_value);
                }
            }
            // The byte is stored only after every setting using it has been updated, so an
            // exception above leaves the register unchanged.
            this.Set_Register( addr, reg_value );
            this.OnChangedRegister( addr, reg_value );

            // Fill in bytes in the image with virgin register vales
            foreach (var setting in settings)
            {
                foreach (var reg in setting.Registers)
                {
                    if (!this.Bytes.ContainsKey(reg.Addr))
                    {
                        Byte reg_val = Get_Register_Byte(reg.Addr);

                        this.Set_Register(reg.Addr, reg_val);
                        this.OnChangedRegister(reg.Addr, reg_val);
                    }
                }
            }
        }

        ///
        /// Fills the this DUT instance by reading all registers from the device.  This algorithm
        /// adheres to the burst management (and burst useage rules) of the device.
        ///        
        public virtual void Fill(IDUT dut, IncludeSettingDelegate include_setting_callback = null)
        {
            var addresses = this.Addresses_For_Fill( include_setting_callback );
            this.Fill(dut, addresses);
        }

        public virtual void Fill(IDUT dut, IEnumerable<IRegmapSetting> settings)
        {
            var addresses = this.Addresses_For_Fill(s => settings.Contains(s));
            this.Fill(dut, addresses);
        }

        public virtual void Fill(IDUT dut, IEnumerable<String> setting_ids)
        {
            var addresses = this.Addresses_For_Fill(s => setting_ids.Contains(s.Name));
            this.Fill(dut, addresses);
        }
        
        /// Gets the list of addresses that should be read by Fill.
        /// include_setting_callback returns true for settings that should be filled into
        /// this instance by reading the associated address.  Without a callback, an address
        /// is read if none of its settings is self clearing, hidden or wider than 64 bits.
        public virtual IEnumerable<UInt32> Addresses_For_Fill(
            IncludeSettingDelegate include_setting_callback = null) 
        {
            foreach( var address in this.Reg_Map.Addresses() )
            {
                var settings = this.Reg_Map.Settings_For_Address(address);

                var include_address = false;
                if (include_setting_callback == null)
                {
                    // Without a callback an address is read only if every setting in it qualifies;
                    // one self-clearing, hidden or wide setting excludes the whole address.
                    include_address = settings.All(s => !s.Is_Self_Clearing
                                                        && !s.Is_Hidden
                                                        && s.Num_Bits <= 64);
                }
                else
                {
                    foreach (TRegmapSetting s in settings)
                    {
                        // With a callback one qualifying setting is enough to read the address;
                        // settings wider than 64 bits are never offered to the callback.
                        if (s.Num_Bits <= 64)
                        {
                            if (include_setting_callback(s))
                            {
                                include_address = true;
                                break;
                            }
                        }
                    }
                }
                if (include_address)
                {
                    yield return address;
                }
            }
        }

        /// Reads registers from device pointed to by constructor 
        /// parameter dut for addresses in  addresses.  After reading
        /// a register, calls Set_Reg, so that dependent settings
        /// are treated in this way.
        public virtual void Fill(IDUT dut, IEnumerable<UInt32> addresses)
        {
            if (dut.Programmer_Multibyte != null)
            {
                Fill_Burst(dut, addresses);
            }
            else
            {
                Fill_Register_By_Register(dut, addresses);
            }
        }

        /// Sets registers from a register script file.  Unless strict, registers
        /// unknown to the register map are skipped.
        public void Fill_From_Register_Script(String filename, Boolean strict = true)
        {
            var regs = TimingUtils.Parse_Registers_File(this.Family.ID, filename, strict);

            foreach (RegisterAddrValuePair ra in regs)
            {
                // Sets the register if strict, or if the map knows the address, or if there is no
                // map. Unknown addresses in strict mode reach Set_Reg, which throws.
                if (!(this.Reg_Map?.Has_Register(ra.Address) == false) || strict)
                {
                    this.Set_Reg(ra.Address, ra.Value);
                }
            }
            
        }

        public class CompareResult
        {
            public readonly List<CompareRegisterResult> Registers = new List<CompareRegisterResult>();
            public readonly List<CompareSettingResult> Settings = new List<CompareSettingResult>();

            /// <summary>
            /// Only register differences count; setting differences don't change Has_Differences.
            /// </summary>
            public Boolean Has_Differences { get { return this.Registers.Any(r => !r.Same); } }

            public String Diff_Report()
            {
                return this.Diff_Report("Value1", "Value2");
            }

            public String Diff_Report(String value1_label, String value2_label)
            {
                var report = new Report();

                // Report register diffs
                var register_output = new LineOutput(LineOutput.TLineOutputStyle.EmbedValueInFormatString, LineOutputFormat.Text);
                register_output.Add_Header("Address", value1_label, value2_label);
                foreach (CompareRegisterResult res in this.Registers.Where(r => !r.Same))
                {
                    var cells = new LineOutputRow();
                    cells.Add_Format("0x{0:X4}", res.Address);
                    cells.Add_Format("0x{0:X2}", res.Value1);
                    cells.Add_Format("0x{0:X2}", res.Value2);
                    register_output.Add_Row(cells);
                }
                register_output.Close();
                report.Append(register_output.ToString());
                report.AppendLine();

                // Report setting diffs
                var settings_output = new LineOutput(LineOutput.TLineOutputStyle.EmbedValueInFormatString, LineOutputFormat.Text);
                settings_output.Add_Header("Perm Addr", "Peripheral", "Setting name", "Customer name", value1_label, value2_label);
                foreach (CompareSettingResult cr in this.Settings.Where(h => !h.Same).OrderBy(x => x.Setting.Info.Start_Addr).ThenByDescending(s => s.Setting.Info.Registers.First().Start_Bit))
                {
                    var cells = new LineOutputRow();
                    cells.Add(cr.Setting.Info.Location_Label());
                    cells.Add(cr.Setting.Info.NVM_Type_Label());
                    cells.Add(cr.Setting.Name);
                    cells.Add(cr.Setting.Customer_Name_Real);
                    cells.Add(cr.Value1.ToString());
                    cells.Add(cr.Value2.ToString());
                    settings_output.Add_Row(cells);
                }
                settings_output.Close();
                report.Append(settings_output.ToString());

                return report.ToString();
            }
        }

        public class SettingInfo : ISettingInfo
        {
            public TSetting ID { get; internal set; }
            public String Name { get { return this.Info.Name; } }
            public String Customer_Name { get; internal set; }
            public String Customer_Name_Real { get; internal set; }
            public virtual String Display_Name
            {
                get
                {
                    if (DutDesign.SHOW_NON_CUST_REGMAP)
                    {
                        return Name;
                    }
                    if (!String.IsNullOrEmpty(Customer_Name))
                    {
                        return Customer_Name;
                    }
                    return this.Name;
                }
            }
            public IRegmapSetting Info { get; internal set; }
        }

        public class SettingsCacheEntry : SettingInfo, ISettingsCacheEntry
        {
            public UInt64 Value { get; internal set; }
            public Int32 Order { get; internal set; }
        }

        public class SettingsCache : ZeroGCDictionary<TSetting, SettingsCacheEntry>
        {
            public bool Has(TSetting id) { return ContainsKey(id); }

            public SettingsCacheEntry this[String id]
            {
                get
                {
                    // An unknown name that still converts to TSetting returns the dictionary
                    // default instead of throwing.
                    return this.Get_Or_Default(id.ToEnum<TSetting>());
                }
                set
                {
                    this[id.ToEnum<TSetting>()] = value;
                }
            }
        }

        public class CompareRegisterResult
        {
            public UInt32 Address;
            public Byte? Value1;
            public Byte? Value2;
            public Boolean Same { get { return this.Value1 == this.Value2; } }
        }

        public class CompareSettingResult
        {
            public SettingInfo Setting;
            public UInt64? Value1;
            public UInt64? Value2;
            public Boolean Same { get { return this.Value1 == this.Value2; } }
        }

        /// Compares the registers and settings of this edut with those of another one,
        /// without depending on a device.  Creates a data structure containing the differences.
        [Obsolete("OfflineDUT.Compare supports any number of eduts and has methods to return SimpleTable summarries.")]
        public CompareResult Compare(OfflineDUT<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> other)
        {
            var result = new CompareResult();

            // Addresses present in only one DUT compare against null and count as different.
            foreach (var address in this.Addresses().Union(other.Addresses()).OrderBy(a => a))
            {
                var crr = new CompareRegisterResult()
                {
                    Address = address,
                    Value1 = this.Register(address) != null ? this.Register(address).Value : (byte?)null,
                    Value2 = other.Register(address) != null ? other.Register(address).Value : (byte?)null
                };
                result.Registers.Add(crr);
            }

            foreach (var setting_id in this.Settings.Keys.Union(other.Settings.Keys).OrderBy(k => k))
            {
                var csr = new CompareSettingResult()
                            {
                                Setting = new SettingInfo()
                                {
                                    ID = setting_id,
                                    Info = this.Reg_Map[setting_id],                                    
                                    Customer_Name = this.Reg_Map.Customer_Name(Part_ID, this.Reg_Map[setting_id].Name),
                                    Customer_Name_Real = this.Reg_Map.Customer_Name_Real(Part_ID, this.Reg_Map[setting_id].Name),
                                },
                                Value1 = this.Settings.Has(setting_id) ? this.Settings[setting_id].Value : (UInt64?)null,
                                Value2 = other.Settings.Has(setting_id) ? other.Settings[setting_id].Value : (UInt64?)null
                            };
                result.Settings.Add(csr);
            }
            return result;
        }

        #endregion Public APIs //////////////////////////////////

        #region Other setting editor APIs ///////////////////////////////////

        /// Removes all register defaults.
        public void Clear_Register_Defaults()
        {
            this.default_dut.Clear();
        }

        /// List of register settings, typically from a design's baseline, that define a default
        /// if a required register is not provided in the file being imported.  This ensures that all
        /// registers have a value in the map.
        public void Define_Register_Defaults(DUTBaseline baseline)
        {
            foreach (var kv in baseline.Settings)
            {
                this.default_dut.Set(kv.Key, kv.Value);
            }
        }

        /// List of register settings, typically from a design's baseline, that define a default
        /// if a required register is not provided in the file being imported.  This ensures that all
        /// registers have a value in the map.
        public void Define_Register_Defaults(IEnumerable<DUTSetting> settings)
        {
            foreach (DUTSetting setting in settings)
            {
                this.default_dut.Set(setting.Name, setting.Value); 
            }
        }

        #endregion Other setting editor APIs ///////////////////////////////////

        #region Utility APIs /////////////////////////////
        protected virtual void Fill_Register_By_Register(IDUT dut, IEnumerable<UInt32> addresses) 
        {
            foreach( UInt32 address in addresses ) 
            {
                this.Set_Reg(address, dut.Read_Register( address ));
            }
        }

        ///
        /// Algorithm for reading registers that takes into account the burst management algorithm for the device.
        ///
        protected virtual void Fill_Burst(IDUT dut, IEnumerable<UInt32> addresses) 
        {
            // A HashSet makes the per-byte membership check constant-time, since bursts read gaps
            // between requested addresses.
            var addresses_contains = new HashSet<UInt32>(addresses);
            foreach( var address_range in this.Make_Burst_Blocks(dut, addresses) )
            {
                Byte[] bytes = dut.Programmer_Multibyte.Read_DUT_Bytes(address_range.Start, address_range.Length);
                for( Int32 i = 0; i < address_range.Length; i++)
                {
                    UInt32 address = (UInt32)(address_range.Start + i);
                    // Bytes read only because they fall inside a burst range are dropped.
                    if (!addresses_contains.Contains(address)) continue; 

                    // Addresses the device map doesn't know are dropped here; Set_Reg would throw
                    // on them.
                    if (!dut.Reg_Map.Has_Register(address)) continue;

                    this.Set_Reg(address, bytes[i]);
                }
            }
        }

        /// Converts a list of registers (sparse, non-contiguous addresses) into address ranges
        /// that can be read in bursts, limited by the maximum number of bytes the programmer
        /// can read at once.
        protected virtual IEnumerable<AddressRange> Make_Burst_Blocks(IDUT dut,
                                                       IEnumerable<UInt32> addresses) 
        {
            var limiter = dut as IRegisterProgrammerMultiByteLimits;
            var max_num_burst_reg = limiter == null ? Int32.MaxValue : limiter.Max_Num_Multibyte_Read_Bytes;
            // Burst length is unbounded unless the DUT reports a multibyte read limit.
            var ranges = TimingUtils.Make_Burst_Blocks(addresses, 1, null, null, max_num_burst_reg);
            return ranges;
        }

        /// Replaceable with for eduts
        protected virtual TRegmapSetting Get_Setting_Info(TSetting setting_id)
        {
            return Reg_Map[setting_id];
        }
        /// Replaceable with for eduts
        protected virtual void OnChangedSetting(TSetting setting_id, UInt64 value)
        {
            if (ChangedSetting != null)
                ChangedSetting(this, new ChangedSettingEventArgs() { Setting_ID = setting_id, Value = value });
        }
        protected virtual void OnChangedRegister(UInt32 address, Byte value)
        {
            // The address must be in the register map; First() throws if it has no registers.
            NVMType nvm_type = Reg_Map.Registers_For_Address(address).First().NVM_Type;

            var setting_ids = Reg_Map.Settings_For_Address(address);

            // Never_Create_Fixregs overrides Auto_Create_Fixregs.
            if (!Never_Create_Fixregs)
            {
                if (this.Auto_Create_Fixregs > 0)
                {
                    if (nvm_type == NVMType.NotSpecified || nvm_type == NVMType.Internal)
                    {
                        Int32 index;
                        // An address that already has a fixreg keeps its index, so rewriting the
                        // same register only updates its value slot.
                        if (this.Address_To_Fixreg_Index.ContainsKey(address))
                        {
                            // Allow for changing the value but not messing up index assignment order.  This can get into an infinite loop otherwise.
                            index = this.Address_To_Fixreg_Index[address];
                        }
                        else
                        {
                            // New indexes continue past the highest in use, starting at 0 for the
                            // first internal register.
                            index = this.Address_To_Fixreg_Index.Count == 0 ? 0 : this.Address_To_Fixreg_Index.Values.Max() + 1;
                            this.Address_To_Fixreg_Index[address] = index;
                        }
                        // Indexes at or past Num_Fixregs throw OutOfFixregsException; the index
                        // stays recorded in Address_To_Fixreg_Index.
                        if (index >= this.Num_Fixregs)
                        {
                            throw new OutOfFixregsException(this.Num_Fixregs);
                        }
                        // These Set calls write the FIXREG registers, which re-enter
                        // OnChangedRegister; they only recurse further if those registers are
                        // themselves Internal or NotSpecified.
                        this.Set("FIXREG" + index, address);
                        this.Set("FIXREG_VAL" + index, value);
                    }
                }
            }
            if (ChangedRegister != null)
                ChangedRegister(this, new ChangedRegisterEventArgs() { Address = address, Value = value });
        }

        /// Raises ChangedRegister without creating fixregs
        protected void Trigger_Register_Changed(UInt32 address, Byte value)
        {
            if (ChangedRegister != null)
                ChangedRegister(this, new ChangedRegisterEventArgs() { Address = address, Value = value });
        }


        protected TSetting Setting_ID(string setting_id)
        {
            try
            {
                // Conversion failures of any kind are rethrown with the setting name in the
                // message.
                return setting_id.ToEnum<TSetting>();
            }
            catch
            {
                throw new Exception("Cannot convert setting_id " + setting_id + " into a setting.");
            }
        }

        protected String Export_Write_Debug_Log(DUTSettingOrder order)
        {
            return For_Each_Setting(order,
                (sb, setting) =>
                {
                    sb.AppendLine("write setting {0} = 0x{1:X}",
                                  setting.Display_Name, setting.Value, setting.Value);
                });
        }

        protected String Export_Settings_Dump(DUTSettingOrder order)
        {
            return For_Each_Setting(order,
                (sb, setting) =>
                {
                    sb.AppendLine("{0} = 0x{1:X}",
                                  setting.Display_Name, setting.Value, setting.Value);
                });
        }

        ///
        /// Dumps raw byte values in DUTRegisterOrder.ByAddress
        ///
        protected String Export_Registers_Dump()
        {
            var sb = new Report();
            foreach (var reg in this.Registers(DUTRegisterOrder.ByAddress))
            {
                sb.AppendLine("{0} = 0x{1:X}",
                              this.Reg_Map.Format_Address(reg.Address), reg.Value, reg.Value);
            }
            return sb.ToString();
        }

        protected enum Language
        {
            VB,
            CSharp,
            // Members that callers name, with values of their own.
            App_Oscillator,
            App_Sample,
            App_Title,
            App_Wizard

        };

        /// Provides syntax mistake-reducing friendly names with the DUT's setting iamge for the
        /// wire API.
        protected String Export_Write_Setting_API(DUTSettingOrder order, Language lang)
        {
            var device_enum_name = typeof(TSetting).ToString();
            return For_Each_Setting(order,
                (sb, setting) =>
                {
                    sb.Append("DUT.Write_Setting( timing_common.ezl_settings_info.eput_{0}.{1}, {2} )" + (lang == Language.VB ? "" : ";") + Environment.NewLine,
                              device_enum_name, setting.ID, setting.Value);
                });
        }

        /// Write settings to physical device.
        protected override void Write_Setting_By_Setting(IDUT dut, DUTSettingOrder write_order)
        {
            TimingLogger.OnStartBatchProcess(LogSource.DUT, dut.USB, false, "Write Registers");
            try
            {
                var ordered_settings = Orderd_Settings(write_order);

                // Count() enumerates the ordered settings once here and again in the loop below.
                TimingLogger.OnProgressBarStart(LogSource.DUT, dut.USB, 0, ordered_settings.Count(), "Writing settings");

                foreach (var setting in ordered_settings)
                {
                    TimingLogger.OnProgressBarStep(dut.USB, 1, setting.Name);
                    dut.Write_Setting(setting.Name, setting.Value);

                    // Self-clearing settings aren't read back, since their read value can differ
                    // from the written one; offline DUTs skip the check too.
                    if (!setting.Info.Is_Self_Clearing && dut.Is_Online)
                    {
                        var v = dut.Read_Setting(setting.Name);
                        if (v != setting.Value)
                        {
                            throw new ApplicationException( "Tried to write {0} to setting {1}, but {2} was read out. Probably a dangerous setting.",
                                                            setting.Value, setting.Name, v);
                        }
                    }
                }
                TimingLogger.OnProgressBarEnd(dut.USB, "");
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(dut.USB);
            }
        }

        /// For selected setting generates lines if text
        protected String For_Each_Setting(DUTSettingOrder order, Action<Report, SettingsCacheEntry> setting_sb_action)
        {
            var settings = Orderd_Settings(order);
            
            var sb = new Report();
            foreach (var setting in settings)
            {
                setting_sb_action(sb, setting);
            }
            return sb.ToString();
        }
        protected Int32 Output_Index(String output_name)
        {
            return Part.Outputs[output_name].Index;
        }
        protected Int32 Driver_Index( String output_name )
        {
            return Part.Outputs.Driver_Index(output_name);
        }
        protected Int32 Driver_Index( Int32 output_index )
        {
            return Part.Outputs.Driver_Index(output_index);
        }

        protected virtual void Run_With_Fixregs_Autocreate(Action action)
        {
            try
            {
                // A counter rather than a flag, so nested calls work; the finally restores the
                // count even when action throws.
                this.Auto_Create_Fixregs++;

                action();
            }
            finally
            {
                this.Auto_Create_Fixregs--;
            }
        }

        protected virtual Byte[] Encode_OPN_ID(ISingleDeviceDesign design)
        {
            string opn = design.OPN_ID;
            if (String.IsNullOrWhiteSpace(opn))
            {
                // A blank ID encodes as five zero bytes.
                return new Byte[5];
            }
            if (opn == "")
                opn = "xxxxxx";
            if (!System.Text.RegularExpressions.Regex.IsMatch(opn, @"x+[A-Z]{1}[0-9]+[A-Z0-9x]{3}$"))
                throw new ApplicationException("Part number ID must be formatted as x...xL#ccc, where # are digits and c are [A-Z0-9x]. Passed ID = {0}.", opn);
            // Each character becomes one byte of its UTF-16 code value truncated to 8 bits.
            return opn.ToCharArray().Select(c => (Byte)c).ToArray();
        }

        #endregion Utility /////////////////////////////////////////

        #region Reg Byte Management /////////////////////////////////////////
        private void Set_Register(UInt32 Address, Byte Value)
        {
            this.Bytes[Address] = Value;
            // Only the first write of an address is recorded, so ByOrderDefined keeps first-write
            // order; List.Contains makes this linear in the number of registers.
            if (!this.Register_Write_Order.Contains(Address))
            {
                this.Register_Write_Order.Add(Address);
            }
        }

        private Byte Get_Register_Byte(UInt32 address)
        {
            // Lookup order: this DUT's byte, then default_dut's byte, then 0.
            if (!this.Bytes.ContainsKey(address))
                if( this.default_dut == null || !this.default_dut.Bytes.ContainsKey( address ) )
                    return 0;
                else
                    return this.default_dut.Bytes[ address ];
            else
                return this.Bytes[ address ];
        }

        /// Gets the set value of the setting if it has been written to (and not cleared), else gets the default value, 
        /// if there is one, else returns 0
        protected UInt64 Setting_Value_Or_Default(TSetting setting_id)
        {
            if( !this.Has_Setting(setting_id) ) 
            {
                // Lookup order: this DUT's value, then default_dut's value, then 0.
                return this.default_dut?.Has_Setting( setting_id ) ?? false ? this.default_dut.Settings[setting_id].Value : 0;
            }
            else
            {
                return this.Settings[setting_id].Value;
            }
        }
        #endregion Reg Byte Management /////////////////////////////////////////
    }
}
