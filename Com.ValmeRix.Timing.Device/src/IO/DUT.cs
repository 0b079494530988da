/*
 * Drives one device's registers and named bit-field settings, either through a register programmer
 * or, when offline, through an in-memory image of register bytes. Name-based setting calls look
 * the field up in Reg_Map, build a log line unless Fast_Mode is above zero, and hand a lambda to
 * the base class's logging runners. The Do_* methods then split a value across the field's
 * registers or assemble it from them. Byte traffic ends in Read_DUT_Byte and Write_DUT_Byte, or in
 * a multi-byte programmer burst, and Is_Offline chooses between the programmer and
 * m_offline_reg_map. Batch writers walk settings or register scripts with progress logging,
 * optional read-back checks and an optional soft reset at the end.
 */
using RegisterScriptItem = A.RegisterScriptItem;
using Register = A.RegisterScriptWrite;
using RegisterList = A.RegisterScript;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Logging;

namespace Com.ValmeRix.Timing.Device.IO
{
	#region -- ICommunicationAPI --

	/// <summary>
	/// Generic over the register map type and its setting and register types, so the Do_* methods
	/// can reach Registers, Mask, Start_Bit and LSB without casts.
	/// </summary>
	public abstract class DUT<TDUTRegisterMap, TRegmapRevision, TDeviceRevision, TSetting, TRegmapSetting, TRegmapRegister> : RequestAPIBase, IDUT
		where TDUTRegisterMap	: DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
		where TRegmapRevision	: struct
		where TDeviceRevision   : struct
		where TSetting	        : struct
        where TRegmapSetting    : RegmapSetting<TRegmapRegister>, new()
		where TRegmapRegister	: RegmapRegister, new()
	{

		#region -- Events --

        /// <summary>
        /// Raised from OnRegisterRead for each byte read through Read_DUT_Byte, offline or not;
        /// multi-byte burst reads do not raise it.
        /// </summary>
        public event EventHandler<DUTRegisterReadEventArgs> RegisterRead;
        public event EventHandler<DUTSettingEventArgs> SettingRead;
        public event EventHandler<DUTSettingEventArgs> SettingWritten;

		#endregion

        public abstract TDUTRegisterMap Reg_Map { get; }
        public abstract string Chip_Type { get; }
        public abstract TDeviceRevision Device_Revision { get; }

		public abstract void Soft_Reset();

        public IRegisterProgrammer Programmer
        {
            get { return m_programmer; }
            private set { m_programmer = value; }
        }

        /// <summary>
        /// Null when the programmer does not implement the multi-byte interface; every burst path
        /// checks for this and falls back to one byte at a time.
        /// </summary>
        public IRegisterProgrammerMultiByte Programmer_Multibyte
        {
            get
            {
                return Programmer as IRegisterProgrammerMultiByte;
            }
        }

        public virtual int Burst_Read_Address_Breakup_Gap
        {
            get { return 128; }
        }

        // ICommunication API --

        IDUTRegisterMap IDUT.Reg_Map { get { return Reg_Map; } }

        // -- virtual

        public virtual IStatusMap Status_Map { get { return null; } }

        public PartFamily Part_Family
        {
            get { return m_cached_part_fam; }
            private set { m_cached_part_fam = value; }
        }

        public PartID Part_ID
        {
            get { return m_cached_part; }
            protected set { m_cached_part = value; }
        }

        public string Device_Grade
        {
            get { return m_cached_grade; }
            protected set { m_cached_grade = value; }
        }

		#region -- Construction --

        /// <summary>
        /// A DUT reached through the programmer (an EVB or field programmer). Without a programmer,
        /// or on a simulated board, it is offline: reads and writes go to the register image.
        /// </summary>
        protected DUT(PartFamilyID part_family_id, IRegisterProgrammer programmer)
            : base(programmer == null ? new USBXpressSimulatedDevice() : programmer.USB)
        {
            Programmer = programmer;
            // Part_Family has a private setter, so the family looked up here stays fixed for the
            // object's lifetime.
            Part_Family = TimingDeviceGlobals.Families[part_family_id];
            // The offline register image is created for every instance, and offline reads of an
            // address never written return 0x00.
            m_offline_reg_map = new DefaultDictionary<uint, byte>();
        }

		#endregion

		#region -- Public API --

        public virtual int Status_Register_Polling_Interval { get { return 500; } }
        public virtual bool Supports_Easy_Muti_Byte_Programming { get { return false; } }
        public virtual bool Treat_Dont_Care_Bits_As_Zero_On_Write { get { return false; } }

        protected override LogSource Log_Source { get { return LogSource.DUT; } }

        /// <summary>
        /// Parsing uses the current Part_ID and Reg_Map, so the part should be identified before a
        /// settings file is loaded.
        /// </summary>
        public void Write_Settings_File(string script_file_name, bool soft_reset_on_success, bool validate = false)
        {
            var cust_settings = TimingUtils.Parse_Settings_File(Part_ID, Reg_Map, script_file_name);
            Write_Settings(cust_settings, soft_reset_on_success, validate);
        }

        public void Write_Settings(SettingsScript script, bool soft_reset_on_success, bool validate = false)
        {
			// The finally block closes the batch even when a write or a validation throws; the
			// progress bar is only ended on success.
			try
			{
                bool quiet = false;
                TimingLogger.OnStartBatchProcess(LogSource.DUT, USB, quiet, "Writing Settings to EEPROM");
                TimingLogger.OnProgressBarStart(LogSource.DUT, USB, 1, script.Settings.Count);

                foreach (DUTSetting s in script.Settings)
                {
                    var setting = s;
                    TimingLogger.OnProgressBarStep(USB, 1, setting.Customer_Or_Engineering_Name);
                    Write_Setting(setting.Name, setting.Value);
                    if (validate)
                    {
                        // Self-clearing settings are not read back, since the device clears them
                        // after the write and the read would not match.
                        if (!Reg_Map[setting.Name].Is_Self_Clearing)
                        {
                            // This is a second, full setting read after the write, so validation
                            // roughly doubles the bus traffic per setting.
                            ulong dutValue = Read_Setting(setting.Name);
                            if (dutValue != setting.Value)
                            {
                                throw new TimingException("\nValidation failed while setting {0} to {1}\nValue read was {2}", setting.Value, setting.Name, dutValue);
                            }
                        }
                    }
                }

                // The soft reset runs only after every setting was written and, if asked, checked;
                // any exception skips it.
                if (soft_reset_on_success)
                {
                    TimingLogger.OnMiscMessage(USB, "Soft Resetting Devicing");
                    Soft_Reset();
                }
                TimingLogger.OnProgressBarEnd(USB);
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(USB);
            }
        }

        #region -- Write_Registers_File --

        public void Write_Registers_File(string filename, bool soft_reset_on_success, bool validate = false)
        {
            var registers = TimingUtils.Parse_Registers_File(Part_Family.ID, filename, strict: true);
            Write_Registers(registers, soft_reset_on_success, validate);
        }

        #endregion

        #region -- Write_Registers --

        /// <param name="soft_reset_on_success">default = false</param>
        /// <param name="validate">default = false</param>
        public void Write_Registers(IEnumerable<Register> registers, bool soft_reset_on_success = false, bool validate = false)
        {
            // The registers are wrapped in a register script so that plain writes share the script
            // path, with its logging and validation.
            var regs = new RegisterList(registers);
            Write_Script(regs, soft_reset_on_success, validate);
        }

        #endregion

        #region -- Write_Script --

        public void Write_Script(IEnumerable<RegisterScriptItem> script, bool soft_reset_on_success = false, bool validate = false)
        {
            try
            {
                bool quiet = false;
                TimingLogger.OnStartBatchProcess(LogSource.DUT, USB, quiet, "Writing Register Script");
                // Count() walks the script once before the loop walks it again, so the sequence
                // passed in must be safe to enumerate twice.
                TimingLogger.OnProgressBarStart(LogSource.DUT, USB, 1, script.Count());

                foreach (var item in script)
                {
                    Process_Register_Script_Item(item);
                    TimingLogger.OnProgressBarStep(USB, 1, item.ToString());

                    // Only register writes are checked; comments and waits have nothing to read
                    // back.
                    if (validate && item.Type == RegisterScriptItem.RegisterScriptItemType.WRITE_REG)
                    {
                        var settings = Reg_Map.Settings_For_Address(item.Address);
                        // A byte is skipped when any setting at that address is self-clearing,
                        // because the read-back could legitimately differ.
                        if (settings.All(s => !s.Is_Self_Clearing))
                        {
                            var dutByte = Read_DUT_Byte(item.Address);

                            if (dutByte != item.Value)
                            {
                                string sAddr = Format_Address(item.Address);
                                throw new TimingException("\nValidation failed while setting {0} to {1}\nValue read was {2}", item.Value, sAddr, dutByte);
                            }
                        }
                    }
                }

                if (soft_reset_on_success)
                {
                    TimingLogger.OnMiscMessage(USB, "Soft Resetting Devicing");
                    Soft_Reset();
                }
                TimingLogger.OnProgressBarEnd(USB);
            }
            finally
            {
                TimingLogger.OnEndBatchProcess(USB);
            }
        }

        #endregion

        /// <summary>
        /// The setting is found by bitfield.ToString(), so that text must match an engineering name
        /// in Reg_Map.
        /// </summary>
        public virtual void Write_Setting(TSetting bitfield, ulong new_value)
        {
            Write_Setting(bitfield.ToString(), new_value);
        }

        public void Write_Setting_Twos_Complement(TSetting bitfield, long setting_value)
        {
            Write_Setting_Twos_Complement(bitfield.ToString(), setting_value);
        }

        public Int64 Read_Setting_Twos_Complement(TSetting bitfield)
        {
            return Read_Setting_Twos_Complement(bitfield.ToString());
        }

        public virtual ulong Read_Setting(TSetting bitfield)
        {
            return Read_Setting(bitfield.ToString());
        }

        public byte[] Read_Setting_Bytes(TSetting bitfield)
        {
            return Read_Setting_Bytes(bitfield.ToString());
        }

        public void Write_Setting_Binary(TSetting bitfield, string binary_value)
        {
            Write_Setting_Binary(bitfield.ToString(), binary_value);
        }

        /// <summary>
        /// Wraps any failure, including an offline lookup, in DUTCommunicationException with the
        /// address in hex.
        /// </summary>
        public byte Read_Register(UInt32 address)
        {
            try
            {
                return Read_DUT_Byte(address);
            }
            catch (Exception ex)
            {
                throw new DUTCommunicationException(ex, "Failed to read register 0x{0:X2}", address);
            }
        }

        public void Write_Register(UInt32 address, byte data)
        {
            try
            {
                Write_DUT_Byte(address, data);
            }
            catch (Exception ex)
            {
                throw new DUTCommunicationException(ex, "Failed to write register 0x{0:X2}", address);
            }
        }

        public void Process_Register_Script_Item(RegisterScriptItem item)
        {
            switch (item.Type)
            {
                case RegisterScriptItem.RegisterScriptItemType.COMMENT:
                    // Blank or whitespace comments are dropped rather than logged.
                    if (!string.IsNullOrWhiteSpace(item.Comment))
                        TimingLogger.OnMiscMessage(LogSource.DUT, USB, "Comment: " + item.Comment);
                    break;
                case RegisterScriptItem.RegisterScriptItemType.WAIT:
                    TimingLogger.OnWait(LogSource.DUT, USB, item.WaitTime, "");
                    // Blocks the calling thread for the whole wait; there is no way to cancel it
                    // here.
                    Thread.Sleep(item.WaitTime);
                    break;
                case RegisterScriptItem.RegisterScriptItemType.WRITE_REG:
                    Write_Register(item);
                    break;
                default:
                    // Any item type other than comment, wait or register write is rejected.
                    throw new NotSupportedException();
            }
        }

		public ulong Read_Setting(string setting_eng_name)
		{
			// With Fast_Mode above zero the log text is left empty, which avoids the Display_Name
			// lookup on each call.
			string format = Fast_Mode > 0 ? "" : string.Format("Read {0}", Display_Name(setting_eng_name));
			return Run_And_Log_And_Return(format, () => Do_Read_Setting(setting_eng_name));
		}

        public byte[] Read_Setting_Bytes(string setting_eng_name)
		{
			string format = Fast_Mode > 0 ? "" : string.Format("Read Bytes for {0}", Display_Name(setting_eng_name));			
			return Run_And_Log_And_Return(format, () => Do_Read_Setting_Bytes(setting_eng_name));
		}

		public void Write_Setting(string setting_eng_name, ulong setting_value)
		{
			string format = Fast_Mode > 0 ? "" : string.Format("Write {0}:{1}(0x{1:X})", Display_Name(setting_eng_name), setting_value, setting_value);
			Run_And_Log_Void(format, () => Do_Write_Setting(setting_eng_name, setting_value));
		}

		public void Write_Setting_Twos_Complement(string setting_eng_name, long setting_value)
		{
			string format = Fast_Mode > 0 ? "" : string.Format("Write {0}:{1}(0x{1:X})", Display_Name(setting_eng_name), setting_value, setting_value);
			// The setting lookup and conversion run inside the lambda, so their failures are
			// logged and handled like the write itself.
			Run_And_Log_Void(format, () => 
			{
				int numbits = Setting(setting_eng_name).Num_Bits;
				// Turns the signed value into a Num_Bits-wide unsigned field; under two's
				// complement, -1 in a 4-bit setting becomes 0xF, which then passes the range check
				// in Do_Write_Setting.
				ulong twos_comp_setting_value = TimingUtils.Twos_Complement(setting_value, numbits);
				Do_Write_Setting(setting_eng_name, twos_comp_setting_value);
			});
		}

		public Int64 Read_Setting_Twos_Complement(string setting_eng_name)
		{
			string format = Fast_Mode > 0 ? "" : string.Format("Read {0}", Display_Name(setting_eng_name));
			return Run_And_Log_And_Return(format, () =>
			{
				int numbits = Setting(setting_eng_name).Num_Bits;
				// The raw field is read first and then sign-extended from Num_Bits; a 4-bit raw
				// value of 0xF comes back as -1.
				return TimingUtils.From_Twos_Complement(Do_Read_Setting(setting_eng_name), numbits);
			});
		}

		public void Write_Setting_Binary(string setting_eng_name, string binary_value)
		{
			string format = Fast_Mode > 0 ? "" : string.Format("Write {0}:{1}", Display_Name(setting_eng_name), binary_value);
			// The binary text is converted before the range check, so a string with more digits
			// than the field has bits fails in Do_Write_Setting.
			Run_And_Log_Void(format, () => Do_Write_Setting(setting_eng_name, TimingUtils.From_Binary_String(binary_value)) );
		}

        public string Format_Address(UInt32 address)
        {
            return TimingUtils.Format_Address(Part_Family, address);
        }

        /// <summary>
        /// The default throws; derived devices that can identify the part override it.
        /// </summary>
        public virtual PartAndGradeInfo Read_Part_And_Grade()
        {
            throw new NotSupportedException();
        }

        public virtual TDeviceRevision Read_Device_Revision()
        {
            throw new NotSupportedException();
        }

		public virtual void Clear_Flags()
		{
		}

		public virtual void Ready_For_Programming(BoardTypeID board_type)
		{
		}

        /// <summary>
        /// Only Part_ID is reset; the cached grade and the part family are left as they are.
        /// </summary>
        public virtual void Clear_ID()
        {
            Part_ID = PartID.Unknown;
        }

        public void Write_Register(RegisterScriptItem item)
        {
            switch (item.Op)
            {
                case RegisterScriptItem.RegWriteOperation.NO_OPERATION:
					// this operation is effecely "skipped"				
					break;
				case RegisterScriptItem.RegWriteOperation.MASKED_WRITE:
					// The bits outside the mask keep their current value and the bits inside take
					// item.Value. With register 0xA5, mask 0x0F and value 0x03: 0xA5 & 0xF0 =
					// 0xA0, 0x03 & 0x0F = 0x03, sum 0xA3. The two parts have no bits in common, so
					// adding them gives the same result as OR.
					byte masked_data = (byte)((Read_Register(item.Address) & ~item.Mask) + (item.Value & item.Mask));
					Write_Register(item.Address, masked_data);
					break;
				case RegisterScriptItem.RegWriteOperation.DIRECT_WRITE:
					Write_Register(item.Address, item.Value);
					break;
                default:
                    throw new NotSupportedException();
            }
        }

        public virtual IOfflineDUT Create_Offline_DUT()
        {
            return null;
        }

        #region -- Protected API --

        /// <summary>
        /// Reads settings named base_id followed by each index from start_i to end_i inclusive,
        /// takes the low byte of each as a character, and stops at the first zero. With bytes 'A',
        /// 'B', 0 the result is "AB" and the later indices are never read.
        /// </summary>
        protected virtual string Read_And_Decode_String(string base_id, int start_i, int end_i)
        {
            byte b;
            string s = "";

            for (int i = start_i; i <= end_i; ++i)
            {
                b = (byte)Read_Setting(base_id + i.ToString());
                if (0x00 == b)
                {
                    break;
                }
                else
                {
                    s += (char)b;
                }
            }
            return s;
        }

		/// <summary>
		/// Returns the name unchanged when there is no register map; otherwise the map's display
		/// name for the current part, in upper case.
		/// </summary>
		protected string Display_Name(string setting_eng_name)
		{
			if (Reg_Map == null)
				return setting_eng_name;

			string s = Reg_Map.Display_Name(Part_ID, setting_eng_name.ToUpper());
            
			return s.ToUpper();
		}

		/// <summary>Redirects into something that updates instead of flat writes. If this is NOT desired, override Do_Write_Setting(TRegmapSetting setting, ulong setting_value) to get flat writes</summary>
		protected void Do_Write_Setting(string setting_eng_name, ulong setting_value)
		{
			// The lookup sits outside the try, so an unknown name raises TimingException directly,
			// while read-only and range errors are wrapped in DUTCommunicationException.
			TRegmapSetting setting = Setting(setting_eng_name);
            try
            {
                if (setting.Is_Read_Only)
                    throw new TimingException("{0} is read-only", setting_eng_name);

                UInt64 max_value = TimingUtils.Max_Value_For_Bits(setting.Num_Bits);

                if (setting_value > max_value)
                    throw new TimingException("Value of Dec: {0} Hex: 0x{1:X} for setting {2} is too big, max value is Dec: {3} Hex: 0x{4:X}", setting_value, setting_value, setting_eng_name, max_value, max_value);

                Do_Write_Setting(setting, setting_value);
            }
            catch (Exception ex)
            {
                throw new DUTCommunicationException(ex, "Failed to write setting: " + setting_eng_name);
            }
		}

		/// <summary>
        /// Writes the DUT with the given setting and values. The caller has already verified that setting_value has the right number of bits.
        /// All register updates will be done via bit-blashing (by default).
        /// To use a custom implementation of register updating (e.g. a decoder or encoder) you must override this.
        /// </summary>
		protected virtual void Do_Write_Setting(TRegmapSetting setting, ulong setting_value)
		{
            int numregs = setting.Registers.Count;

			// The burst path is used only for multi-register settings, when the device opts in and
			// the programmer supports multi-byte writes.
			if (numregs > 1 && Supports_Easy_Muti_Byte_Programming && Programmer_Multibyte != null)
            {
                byte[] data = new byte[numregs];
                for (int i = 0; i < setting.Registers.Count; ++i)
				{
					// Each register's byte is written whole in this path: nothing is read back
					// first, so bits outside the field are set from Reg_Value's result.
					byte val = setting.Registers[i].Reg_Value(setting_value);
                    // Offline, each byte goes straight into the image by address and the data
                    // array is never sent.
                    if (Is_Offline)
                        m_offline_reg_map[setting.Registers[i].Addr] = val;
                    else
                        data[i] = val;
                }

                if (!Is_Offline)
                {
                    // data[i] is sent at offset i from Start_Addr, so this relies on the setting's
                    // registers following each other in list order from that address.
                    Programmer_Multibyte.Write_DUT_Bytes(setting.Start_Addr, data);
                }
            }
            else
			{

                for (int i = 0; i < numregs; ++i)
                {
                    var reg = setting.Registers[i];
                    var reg_value = reg.Reg_Value(setting_value);

                    // A full-byte register, or one owned by a single setting when don't-care bits
                    // may be zeroed, is written directly with no read first.
                    if (reg.Mask == 0xFF || (Treat_Dont_Care_Bits_As_Zero_On_Write && Reg_Map.Settings_For_Address(reg.Addr).Count() == 1))
                    {
                        Write_Register(reg.Addr, reg_value);
                    }
                    else
                    {
                        // have to RMW
                        byte original_reg = Read_Register(reg.Addr);
                        // Clears only the field's bits and keeps every other bit just read. Adding
                        // reg_value then sets the field, as long as reg_value has no bits outside
                        // reg.Mask.
                        byte cleared_reg = (byte)(~reg.Mask & original_reg);
                        byte new_reg = (byte)(cleared_reg + reg_value);
                        Write_Register(reg.Addr, new_reg);
                    }
                }
            }

			// Raised only after all registers were written; an exception above means no
			// SettingWritten event.
			OnSettingWritten(setting, setting_value);
        }


		protected virtual ulong Do_Read_Setting(string setting_eng_name)
		{
			ulong setting_value = 0;
			TRegmapSetting setting = Setting(setting_eng_name);
            try
            {
				int numregs = setting.Registers.Count;
                byte[] setting_data = null;
                // Offline reads come from the image, with 0x00 for addresses never written; no
                // programmer is involved.
                if (Is_Offline)
                {
                    setting_data = new byte[numregs];
					for (int i = 0; i < setting.Registers.Count; ++i)
					{
						uint addr = setting.Registers[i].Addr;
						setting_data[i] = m_offline_reg_map.Get_Value_Or_Default(addr, 0x00);
					}
                }
                else if(Supports_Easy_Muti_Byte_Programming && Programmer_Multibyte != null)
                {
                    // One burst read from Start_Addr, with the same ordered-address layout as the
                    // burst write.
                    setting_data = Programmer_Multibyte.Read_DUT_Bytes(setting.Start_Addr, numregs);
                }

				for (int i = 0; i < setting.Registers.Count; ++i)
				{
					TRegmapRegister reg = setting.Registers[i];
                    
                    int reg_value;
                    // A null buffer means neither offline nor burst applies, so each register is
                    // read on its own through Read_Register.
                    if (setting_data == null)
                        reg_value = (Read_Register(reg.Addr) & reg.Mask) >> reg.Start_Bit;
                    else
                        reg_value = (setting_data[i] & reg.Mask) >> reg.Start_Bit;

					// Each register holds its part of the field in the bits of Mask; it is shifted
					// down by Start_Bit and then up to LSB. With register 0 masked 0xF0, Start_Bit
					// 4, LSB 0 and byte 0xA0, the part is 0xA; with register 1 masked 0xFF, LSB 4
					// and byte 0x12, the part is 0x120; the value is 0x12A.
					setting_value += ((ulong)reg_value) << reg.LSB;
				}

                OnSettingRead(setting, setting_value);

				return setting_value;
			}
			catch (Exception ex)
			{
				throw new DUTCommunicationException(ex, "Failed to read setting: {0}", setting_eng_name);
			}
		}

		protected byte[] Do_Read_Setting_Bytes(string setting_eng_name)
		{
			TRegmapSetting setting = Setting(setting_eng_name);
			try
			{
                // Settings narrower than a byte are refused, since they cannot fill a byte array.
                if (setting.Num_Bits < 8)
                    throw new TimingException("Can't return a multi-byte value for the {0} bit wide {1}", setting.Num_Bits, setting_eng_name);
                // The bytes are returned raw and unshifted, so a field that does not start at bit
                // 0 of its first register would mix in unrelated low bits.
                if (setting.Registers[0].Start_Bit != 0)
                    throw new TimingException("Do_Read_Setting_Bytes() will not work well for {0}, which contains leading bits in the least-signifcant byte: {1} LSBs not used", setting_eng_name, setting.Registers[0].Start_Bit);

				int numregs = setting.Registers.Count;

                // Offline, each byte is read from the register image through Read_Register.
                if (!Is_Offline && Supports_Easy_Muti_Byte_Programming && Programmer_Multibyte != null)
                {
                    // Burst reads skip the per-byte logging and the RegisterRead event that
                    // Read_Register would give.
                    return Programmer_Multibyte.Read_DUT_Bytes(setting.Start_Addr, numregs);
                }
                else
                {
                    var data = new byte[numregs];
                    for (int i = 0; i < numregs; ++i)
                    {
                        TRegmapRegister reg = setting.Registers[i];
                        data[i] = Read_Register(reg.Addr);
                    }
                    return data;
                }
			}
			catch (Exception ex)
			{
				throw new DUTCommunicationException(ex, "Failed to read setting: {0}", setting_eng_name);
			}
		}

        protected virtual byte Read_DUT_Byte(UInt32 address)
        {
            string format = Fast_Mode > 0 ? "" : string.Format("Reading {0}", Format_Address(address));            
            // The event is raised inside the logged lambda for both offline and programmer reads,
            // so subscribers see image bytes too.
            return Run_And_Log_And_Return(format, () => {
                byte data;
                if (Is_Offline)
                    data = m_offline_reg_map.Get_Value_Or_Default(address, 0x00);
                else
                    data = Programmer.Read_DUT_Byte(address);
                this.OnRegisterRead(address, data);
                return data;
            });
        }

        /// <summary>
        /// Unlike reads, writes raise no per-byte event; setting-level writes report through
        /// SettingWritten instead.
        /// </summary>
        protected virtual void Write_DUT_Byte(UInt32 address, byte data)
        {
            string format = Fast_Mode > 0 ? "" : string.Format("Writing 0x{1:X2} -> {0}", Format_Address(address), data);
            Run_And_Log_Void(format, () =>
                {
                    if (Is_Offline)
                    {
                        m_offline_reg_map[address] = data;
                    }
                    else
                    {
                        Programmer.Write_DUT_Byte(address, data);
                    }
                } );
        }

		protected virtual void OnRegisterRead(UInt32 address, byte data)
		{
			EventHandler<DUTRegisterReadEventArgs> handler;
			// Copies the delegate to a local first, so an unsubscribe between the null check and
			// the call cannot leave a null handler.
			handler = RegisterRead;
			if (handler != null)
			{
				DUTRegisterReadEventArgs args = new DUTRegisterReadEventArgs();
				args.Address = address;
				args.Data = data;
				handler(this, args);
			}
		}

		protected virtual TRegmapSetting Setting(string setting_eng_name)
		{
			// Throws rather than returning null, so callers of Setting never need their own null
			// check.
			TRegmapSetting setting = Reg_Map.Find_By_Engineering_Name(setting_eng_name);

            if(setting == null)
                throw new TimingException("The setting [{0}] could not be located", setting_eng_name);

			return setting;
		}

		protected virtual void OnSettingRead(TRegmapSetting setting, ulong value)
		{
			EventHandler<DUTSettingEventArgs> handler;
			handler = SettingRead;
			if (handler != null)
			{
				DUTSettingEventArgs args = new DUTSettingEventArgs();
				args.Setting = setting;
                args.Value = value;
				handler(this, args);
			}
		}


		protected virtual void OnSettingWritten(TRegmapSetting setting, ulong value)
		{
			EventHandler<DUTSettingEventArgs> handler;
			handler = SettingWritten;
			if (handler != null)
			{
				DUTSettingEventArgs args = new DUTSettingEventArgs();
				args.Setting = setting;
                args.Value = value;
				handler(this, args);
			}
		}

		#endregion

		#endregion

		#region -- Private --

        /// <summary>
        /// The programmer passed to the constructor, which may be null; it is used only for online
        /// byte transfers.
        /// </summary>
        IRegisterProgrammer m_programmer;
        PartFamily m_cached_part_fam;
        PartID m_cached_part;
        string m_cached_grade;
        /// <summary>
        /// Offline register image keyed by address, written by Write_DUT_Byte and by the burst
        /// write path, and read by both read paths.
        /// </summary>
        DefaultDictionary<uint, byte> m_offline_reg_map;

		#endregion

    }

	#endregion

}
