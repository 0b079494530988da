using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;

using Misc2 = Com.ValmeRix.Timing.Misc.Misc2;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.QA;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1;


namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// This class encapsulates the hardware (code) interface to the Customer
	/// Evaluaion Board Rev 1.2, A.K.A. Customer EVB (CEVB) 1.2.
	/// </summary>
	/// <remarks></remarks>
	public abstract partial class CommonEEVB1<
		TDesign,
		TRegulatorID,
		TDUTSignalID, 
		TDUTSignal,
		TDUTSignalDictionary,
		TDUTBoardInfo,
		TDUTBoardList,
		TDUTBoardActualInfo> : CommonEVB1WithTables
		<
			TDesign,
			CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.InfoTables,
			CommonEEVB1.I2CDevice,
			CommonEEVB1.RegulatorID,
			CommonEEVB1.RegulatorVoltageID,
			TDUTSignalID,
			TDUTSignal,
			TDUTSignalDictionary
		>, ICommonEEVB1
		where TDesign : ISingleDeviceDesign
		where TRegulatorID : struct
		where TDUTSignalID : struct
		where TDUTSignal : DUTSignal<TDUTSignalID>, new()
		where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
		where TDUTBoardInfo : CommonEEVB1.DUTBoardInfo
		where TDUTBoardList : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
		where TDUTBoardActualInfo : CommonEEVB1.DUTBoardActualInfo
	{
		//====================================================================
		#region
		//#File: Com.ValmeRix.Timing.Device.Common1\IO\CommonEEVB1.Common.cs

		/// <summary>
		/// Indicates how the EVB can identify DUT boards of different types.
		/// </summary>
		/// <value>Board identification type.</value>
		public virtual CommonEEVBBoardIdentificationType Board_Identification_Type
		{
			get
			{
				return CommonEEVBBoardIdentificationType.Voltage;
			}
		}

		public int Board_Revision
		{
			get
			{
				return _Board_Revision;
			}
			private set
			{
				_Board_Revision = value;
			}
		}

		///<summary>
		/// Indicates whether the EVB has a MAX14661 multiplexer.
		///</summary> 
		public virtual bool Has_MAX14661_Mux
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The type of DUT board installed.
		/// </summary>
		/// <value>The daughterboard format as determined when init_api was called.</value>
		/// <remarks></remarks>
		// This is set programmatically on initialization, so it will not change during the session.
		public TDUTBoardActualInfo DUT_Board
		{
			get
			{
				return _DUT_Board;
			}
			protected set
			{
				_DUT_Board = value;
			}
		}
		/// <summary>
		/// This explicit implementation exposes the typed DUT_Board through the non-generic
		/// interface.
		/// </summary>
		CommonEEVB1.DUTBoardActualInfo ICommonEEVB1.DUT_Board { get { return DUT_Board; } }

		public override int Regulator_Settle_Time(bool turned_on)
		{
			// The same 200 ms is returned for both turning on and turning off.
			return 200; //ms
		}

		// Used when power supplies are turned on and the EVB must intelligently determine is properly working
		// This order shouldbe designed to minimize the possibility of damage to the device under test.
		public override RegulatorID[] Regulator_Power_On_Order
		{
			get
			{
				// The DUT 3.3 V and core rails come first, then VDD_0 to VDD_9, then AUX and
				// REFCLK.
				return new RegulatorID[]
				{
					RegulatorID.VDD_DUT_3P3V, RegulatorID.VDD_DUT_CORE,
					RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3, RegulatorID.VDD_4,
					RegulatorID.VDD_5, RegulatorID.VDD_6, RegulatorID.VDD_7, RegulatorID.VDD_8, RegulatorID.VDD_9,
					RegulatorID.VDD_AUX, RegulatorID.VDD_REFCLK
				};
			}
		}

		// Used when power supplies are turned off.  This is the inverse of power on because earlier regulators may
		// supply devices downstream
		public override RegulatorID[] Regulator_Power_Off_Order
		{
			get
			{
				// VDD_0 to VDD_9 are dropped before the DUT core and 3.3 V rails, and AUX and
				// REFCLK go last. Callers depend on this sequence, so changing it changes the
				// power-down behaviour.
				return new RegulatorID[]
				{
					RegulatorID.VDD_0, RegulatorID.VDD_1, RegulatorID.VDD_2, RegulatorID.VDD_3, RegulatorID.VDD_4,
					RegulatorID.VDD_5, RegulatorID.VDD_6, RegulatorID.VDD_7, RegulatorID.VDD_8, RegulatorID.VDD_9,
					RegulatorID.VDD_DUT_CORE, RegulatorID.VDD_DUT_3P3V,
					RegulatorID.VDD_AUX, RegulatorID.VDD_REFCLK
				};
			}
		}

		public FGTMController FGTM
		{
			get
			{
				// The controller is built on first access and the same instance is returned
				// afterwards. Its I2C addresses are taken from the device table at that moment.
				if (_FGTM == null)
				{
					Init_objFGTM_Controller();
					FGTMController.DeviceAddresses dev_addr = new FGTMController.DeviceAddresses()
					{
						Counter = Tables.Devices[I2CDevice.FGTM_Counter].Address,
						FPGA = Tables.Devices[I2CDevice.FGTMT_FPGA].Address,
						Si5338 = Tables.Devices[I2CDevice.FGTM_5338].Address,
						Threshold_DAC = Tables.Devices[I2CDevice.FGTM_Threshold_DAC].Address,
						Hysteresis_DAC = Tables.Devices[I2CDevice.FGTM_Hysteresis_DAC].Address
					};
					_FGTM = new FGTMController(this.MCU.USB, this.MCU, I2CBus.FX2_EVB, dev_addr);
				}
				return _FGTM;
			}//get
		}//FGTM

		/// <summary>
		/// Serial number on the read-only DUT board EEPROM.
		/// </summary>
		public string DUT_Board_Serial_Number
		{
			get
			{
				return this.MCU.Read_Daughterboard_Serial_Number();
			}
		}//DUT_Board_Serial_Number

		ICommonEEVB1Tables ICommonEEVB1.Tables
		{
			get
			{
				return Tables;
			}
		}
		#endregion

		//====================================================================
		#region
		//#File: Com.ValmeRix.Timing.Device.Common1\IO\CommonEEVB1.Regulators.cs

		/// <summary>
		/// This read only list of regulators only includes the ones whose voltage are programmable.
		/// This is used by properties that must be looped over.  It is a subset
		/// of Regulator, and it is existing in order to prevent code duplication.
		/// </summary>
		/// <value></value>
		/// <returns></returns>
		/// <remarks>Log-worthy function.</remarks>
		public override IEnumerable<RegulatorID> VDDO_Regulators
		{
			get
			{
				// Both bounds are inclusive and compare the enum values, so which regulators count
				// as programmable depends on how RegulatorID is ordered.
				return Tables.Regulators.Keys.Where(r => r >= DDO_VDD_PROGRAMMABLE_REGULATOR_MIN && r <= DDO_VDD_PROGRAMMABLE_REGULATOR_MAX);
			}
		}
		#endregion

		/// <summary>
		/// A method to get the derived class type of DUT board connected with the appropriate events.
		/// </summary>
		/// <returns></returns>
		/// <remarks></remarks>
		// Log-worthy function
		public virtual TDUTBoardActualInfo Read_DUT_Board_Type()
		{
			return Run_And_Log_And_Return<TDUTBoardActualInfo>(
				LS.T("Determine Type of Daughterboard Connected to EVB"),
				() => { return Get_Designed_For_Board_Actual_Information(); });
		}

		/// <summary>
		/// Refresh of the properties that contain the DUT board config
		/// </summary>
		public void Refresh_DUT_Board_Info()
		{
			try
			{
				//Read the DUT board and do the automatic detection first
				DUT_Board = Read_DUT_Board_Type();
			}
			catch (Exception ex)
			{
				A.EPK.YZ(LS.T("Exception reading Daughterboard from Firmware") + ": {0}", A.IBL.XZ(ex));

				// When detection fails, the session still gets a board object. Its null board info
				// marks the configuration as unknown. The type of the second argument, double for
				// voltage identification and int otherwise, selects the matching
				// Create_Actual_DUT_Board_Info overload.
				if (Board_Identification_Type == CommonEEVBBoardIdentificationType.Voltage)
				{
					DUT_Board = Create_Actual_DUT_Board_Info((TDUTBoardInfo)null, default(Double)); //null indicates unknown config
				}
				else
				{
					DUT_Board = Create_Actual_DUT_Board_Info((TDUTBoardInfo)null, default(int)); //null indicates unknown config
				}
			}//catch
		}//Refresh_DUT_Board_Info
		/// <summary>
		/// The typed result is cast up to the base board info type for interface callers.
		/// </summary>
		CommonEEVB1.DUTBoardActualInfo ICommonEEVB1.Read_DUT_Board_Type()
		{
			return (CommonEEVB1.DUTBoardActualInfo)Read_DUT_Board_Type();
		}

		public Double Read_Temperature()
		{
			const string LOG_MSG_CHARDACTER_SEP = LS.SP0;
			// The separator is appended to the message before it is passed to the logging wrapper.
			string log_msg = LS.T("Read Temperature") + LOG_MSG_CHARDACTER_SEP;
			return this.Run_And_Log_And_Return(log_msg, () => Read_Temperature_Sensor());
		}//Read_Temperature

		public void Write_Eeprom(UInt16 address, Byte[] data)
		{
			//Copy the current argument values for limiting scope.
			WriteEepromArgs vars = new WriteEepromArgs();
			// The arguments are copied into a holder object and its delegate is handed to the
			// logging wrapper. The work then runs inside Run_And_Log_Void on those copied values.
			vars.Address = address;
			vars.Data = data;
			vars.Board = this;

			// In fast mode the message is left empty, so the hex dump of the data is never built.
			string log_msg = Fast_Mode > 0 ? LS.EmptyString : LS.F(LS.T("Write to EEPROM location 0x{0,4:X4}: {1}"),
				vars.Address, vars.Data.ToHexString()); //Don't bother constructing the detailed message if not logging

			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Write_Eeprom

		public byte[] Read_Eeprom_Raw(UInt16 address, int num_bytes)
		{
			//Copy the current argument values for limiting scope.
			ReadEepromArgs vars = new ReadEepromArgs();
			vars.Address = address;
			vars.Count = num_bytes;
			vars.Board = this;

			// The cache is only consulted when Enable_Eeprom_Cache is set. Otherwise every call
			// goes to the device.
			if (this.Enable_Eeprom_Cache)
			{
				//First step: try skipping the actual read by checking if we've recently read the exact same bytes.
				CachedEepromBytes vars_try_cache = new CachedEepromBytes();

				bool all_cache_hits = true;
				vars_try_cache.Bytes = new Byte[vars.Count];
				// A cached read needs every byte of the range in the cache. The first missing
				// address stops the scan, and the whole range is then read from the device again,
				// not just the missing part.
				for (int i = 0; i < vars.Count; i++)
				{
					// The address is cast back to UInt16, so a range running past 0xFFFF wraps to
					// low addresses. For example, a start of 0xFFFE with 4 bytes checks 0xFFFE,
					// 0xFFFF, 0x0000 and 0x0001.
					UInt16 addr_i = (UInt16)(vars.Address + i);
					if (!_Measurement_Cache.EEPROM_Lookup_List.ContainsKey(addr_i))
					{
						all_cache_hits = false;
						break;
					}
					vars_try_cache.Bytes[i] = _Measurement_Cache.EEPROM_Lookup_List[addr_i];
				}//for

				if (all_cache_hits)
				{
					string log_msg_try_cache = string.Format
					("Read {1} EEPROM bytes starting at location 0x{0:X4}, copying from memory",
						vars.Address, vars.Count);
					// Cache hits still go through Run_And_Log_And_Return, so they are logged the
					// same way as device reads.
					return this.Run_And_Log_And_Return(log_msg_try_cache, vars_try_cache.Get);
				}
			}

			//Otherwise, just read the requested bytes.
			string log_msg = string.Format(LS.T("Read {1} EEPROM bytes starting at location 0x{0:X4}"),
				vars.Address, vars.Count);
			return this.Run_And_Log_And_Return(log_msg, vars.Run);
		}//Read_Eeprom_Raw

		/// <summary>
		/// Read a gain and offset calibration from the EEPROM.
		/// </summary>
		/// <param name="start_address"></param>
		/// <returns></returns>
		protected Int16GainOffsetCalibration Read_Eeprom_Gain_Offset(UInt16 start_address)
		{
			//copy the current argument values for limiting scope
			ReadEepromGainOffsetArgs vars = new ReadEepromGainOffsetArgs();
			vars.Board = this;
			vars.Address = start_address;

			string log_msg = Fast_Mode > 0 ? string.Empty : string.Format(LS.T("Read gain and offset calibration from EEPROM at address 0x{0:X4}"), vars.Address);
			return this.Run_And_Log_And_Return(log_msg, vars.Run);
		}

		/// <summary>
		/// Read raw bytes from non-volatile memory.  This method will theoretically allow
		/// any bytes to be read as long as the requested bytes do not extend beyond the
		/// size of EEPROM (32kB).
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="num_bytes"></param>
		/// <returns></returns>
		public byte[] Read_Eeprom_Raw(EepromLoc loc, int num_bytes = -1)
		{
			// -1 is the marker for reading the whole block, whose length comes from the EEPROM
			// table. Any other value is read as given, starting at the block's start address.
			if (num_bytes == -1)
			{
				//Default read length for the eeprom block
				num_bytes = Tables.Eeprom[loc].Count;
			}

			UInt16 start_address = Tables.Eeprom[loc].StartAddress;

			return Read_Eeprom_Raw(start_address, num_bytes);
		}

		/// <summary>
		/// Obtains the digipot offset values corresponding to a calibration measurement performed once with zero offset.
		/// </summary>
		/// <param name="regulator">ID of listed regulator.</param>
		/// <param name="voltage">ID of listed voltage connection.</param>
		/// <returns></returns>
		/// <remarks></remarks>
		public DigipotOffsets Read_Eeprom_Digipot_Offset(
			RegulatorID regulator, RegulatorVoltageID voltage)
		{
			UInt16 eeprom_addr = Tables.Regulators[regulator].R1R2_Offset_Eeprom_Address(this, voltage);
			// Each regulator and voltage pair has one byte of EEPROM holding both offsets, at the
			// address its regulator table entry gives.
			Byte[] bytes = Read_Eeprom_Raw(eeprom_addr, 1);
			DigipotOffsets r1r2_offsets = new DigipotOffsets()
			{
				R1 = (SByte)Misc2.Get_Bit_Field(bytes, 3, 0),
				R2 = (SByte)Misc2.Get_Bit_Field(bytes, 7, 4) //Sign extension happens automatically!
			};

			return r1r2_offsets;
		}//Read_Eeprom_Digipot_Offset

		/// <summary>
		/// Store the FW digipot correction factors in the EEPROM.  This function is mainly for
		/// factory use to restore the correction factors in the EEPROM after some number of them are corrupted.
		/// </summary>
		/// <param name="regulator"></param>
		/// <param name="voltage"></param>
		/// <param name="r1_offset"></param>
		/// <param name="r2_offset"></param>
		/// <remarks></remarks>
		public void Write_Eeprom_Digipot_Offsets(
			RegulatorID regulator,
			RegulatorVoltageID voltage,
			SByte r1_offset,
			SByte r2_offset)
		{
			//copy the current argument values for limiting scope
			WriteEepromDigipotOffsetsArgs vars = new WriteEepromDigipotOffsetsArgs();
			vars.Board = this;
			vars.Regulator = regulator;
			vars.Voltage = voltage;
			vars.R1_Offset = r1_offset;
			vars.R2_Offset = r2_offset;

			// Both offsets are range-checked before the log message is built or anything is
			// written. An out-of-range value therefore leaves the EEPROM untouched.
			Assert_Si532x_Source_Single_Ended("r1_offset", vars.R1_Offset);
			Assert_Si532x_Source_Single_Ended("r2_offset", vars.R2_Offset);

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(
				LS.T("Set {0} R1R2 Digipot offset for voltage {1} with R1 offset {2}, R2 offset {3}"),
					Regulator_Label(vars.Regulator), vars.Voltage,
					vars.R1_Offset, vars.R2_Offset);

			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Write_Eeprom_Digipot_Offsets

		/// <summary>
		/// Stores the default application EEPROM configuration into
		/// non-volatile memory.
		/// (CAUTION CHANGES TO DEFAULTS WILL OVERWRITE PREVOUS FACTORY CALIBRATIONS)
		/// </summary>
		/// <remarks></remarks>
		public void Write_Eeprom_Defaults()
		{
			// Writing the defaults overwrites any calibration already held in those EEPROM
			// locations.
			this.Run_And_Log_Void(LS.T("Writing defaults to EEPROM"), WriteDefaultEeprom__MethodBody);
		}

		/// <summary>
		/// Writes the same byte to every EEPROM location from start_addr to end_addr.
		/// </summary>
		/// <param name="byte_to_write_repeatibly"></param>
		/// <param name="start_addr"></param>
		/// <param name="end_addr"></param>
		/// <remarks></remarks>
		public void Write_Repeating_To_Eeprom(
			byte byte_to_write_repeatibly, // Used to place non-native bytes into repeating-byte EEPROM fields
			UInt16 start_addr, UInt16 end_addr)
		{
			// The length is end_addr - start_addr + 1, so both ends are included. For example,
			// 0x0010 to 0x0013 gives 4 bytes. When end_addr is one below start_addr the array is
			// empty. When end_addr is lower still the length is negative and the array allocation
			// throws.
			Byte[] bytes_to_write = new byte[end_addr - start_addr + 1];
			for (int i = 0; i < bytes_to_write.Length; i++)
			{
				bytes_to_write[i] = byte_to_write_repeatibly;
			}
			// All the bytes go out in a single Write_Eeprom call, so the range is logged and
			// written as one block.
			Write_Eeprom(start_addr, bytes_to_write);
		}//Write_Repeating_To_Eeprom

		/// <summary>
		/// Returns the ADC gain and offset measurements stored in non-volatile
		/// memory on the EVB card.
		/// </summary>
		/// <param name="loc"></param>
		/// <returns></returns>
		public Int16GainOffsetCalibration Read_Eeprom_ADC_Gain_Offset(
						ADCGainOffsetEepromLoc loc)
		{
			// The enum value itself is used as the EEPROM start address of the gain and offset
			// pair.
			return Read_Eeprom_Gain_Offset((UInt16)loc);
		}

		/// <summary>
		/// Store the ADC gain and offset values in the EEPROM.
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="cal"></param>
		/// <remarks></remarks>
		public void Write_Eeprom_ADC_Gain_Offset(
					ADCGainOffsetEepromLoc loc, Int16GainOffsetCalibration cal)
		{
			Write_Eeprom((UInt16)loc, cal);
		}

		/// <summary>
		/// Store the ADC gain and offset values in the EEPROM.
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="gain"></param>
		/// <param name="offset"></param>
		public void Write_Eeprom_ADC_Gain_Offset(ADCGainOffsetEepromLoc loc,
			short gain, short offset)
		{
			Write_Eeprom((UInt16)loc, gain, offset);
		}

		/// <summary>
		/// Returns the positive post-divider present on the desired channel of the ADC or DAC.
		/// </summary>
		/// <param name="loc"></param>
		/// <returns></returns>
		public float Read_Eeprom_ADC_Divide(ADCVoltageDividerEepromLoc loc)
		{
			//copy the current argument values for limiting scope
			ReadEepromAdcDivideArgs vars = new ReadEepromAdcDivideArgs();
			vars.Board = this;
			vars.Location = loc;

			string log_msg = Fast_Mode > 0 ? string.Empty : string.Format(LS.T("Read positive ADC divide ratio from EEPROM for {0}"), vars.Location);
			return this.Run_And_Log_And_Return<float>(log_msg, vars.Run);
		}//Read_Eeprom_ADC_Divide

		/// <summary>
		/// Stores the positive post-divider present on the desired channel of the ADC or DAC.
		/// </summary>
		/// <param name="loc"></param>
		/// <param name="value"></param>
		public void Write_Eeprom_ADC_Divide(ADCVoltageDividerEepromLoc loc, float value)
		{
			//copy the current argument values for limiting scope
			WriteEepromAdcDivideArgs vars = new WriteEepromAdcDivideArgs();
			vars.Value = value;
			vars.Board = this;
			vars.Location = loc;

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(LS.T("Write positive ADC divide ratio {1} to EEPROM for {0}"), vars.Location, vars.Value);
			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Write_Eeprom_ADC_Divide

		/// <summary>
		/// Dumps all of the EEPROM values in a human readable report.
		/// </summary>
		/// <param name="outfile"></param>
		/// <param name="format"></param>
		/// <remarks></remarks>
		public void Save_Eeprom_Report(string outfile, LineOutputFormat format)
		{
			_Eeprom_Report = new Misc2.EasyPrintLine(outfile, format);
			_Eeprom_Report.Print(LS.T("EEPROM Report for "), "CommonEEVB1");
			_Eeprom_Report.Print(LS.T("==================="));

			//Global calibration values:
			_Eeprom_Report.Print(LS.T("Global ADC Gain and Offset Cals"));

			Trace_ADC_Gain_Offset(LS.T("INT_VOLT Gain and Offset"), ADCGainOffsetEepromLoc.InternalVoltage);
			Trace_ADC_Gain_Offset(LS.T("INT_CURRENT Gain and Offset"), ADCGainOffsetEepromLoc.InternalCurrent);
			Trace_ADC_Gain_Offset(LS.T("EXT_VOLT Gain and Offset"), ADCGainOffsetEepromLoc.ExternalVoltage);
			Trace_ADC_Gain_Offset(LS.T("EXT_CURR Gain and Offset"), ADCGainOffsetEepromLoc.ExternalCurrent);

			_Eeprom_Report.Print(LS.T("ADC Divide Factor Calibration"));
			Trace_ADC_Divide(LS.T("Int VBUS/2 Div Factor (MUX1)"), ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux1);
			Trace_ADC_Divide(LS.T("Int VBUS/2 Div Factor (MUX2)"), ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux2);
			Trace_ADC_Divide(LS.T("Int VBUS/2 Div Factor (MUX3)"), ADCVoltageDividerEepromLoc.InternalVoltageDivideByTwoMux3);
			Trace_ADC_Divide(LS.T("Int VBUS/3 Div Factor"), ADCVoltageDividerEepromLoc.InternalVoltageDivideByThree);
			Trace_ADC_Divide(LS.T("Ext VBUS/5 Div Factor"), ADCVoltageDividerEepromLoc.ExternalVoltageDivideByFive);

			//------------------------------------------------------------------------------------------------------
			//Board level calibration values:
			foreach (RegulatorID reg in this.Tables.Regulators.Keys)
			{
				_Eeprom_Report.Print(reg.ToString() + LS.T(" Regulator Digipot Correction Factors"));

				// One single-byte EEPROM read is made for every regulator and tabled voltage pair,
				// so the report grows with both table sizes.
				foreach (RegulatorVoltageInfo rsn in this.Tables.Regulator_Voltages.Values)
				{
					DigipotOffsets r1r2 = Read_Eeprom_Digipot_Offset(reg, rsn.ID);
					_Eeprom_Report.Print(rsn.Voltage.ToString("F2") + LS.T("V R1 corr"), r1r2.R1);
					_Eeprom_Report.Print(rsn.Voltage.ToString("F2") + LS.T("V R2 corr"), r1r2.R2);
				}
			}//foreach

			_Eeprom_Report.Flush();
			// The print helper only lives for one report and is dropped after the final flush.
			_Eeprom_Report = null;
		}//Save_Eeprom_Report

		/// <summary>
		/// Configure the voltage expander pin as a logic '1' or a logic '0'.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="state"></param>
		public void Set_Expander_Signal(ExpanderSignalID id, bool state)
		{
			Set_Expander_Signal(id, state.ToSignalState());
		}

		/// <summary>
		/// Configure the voltage expander pin as a logic '1' or a logic '0'.
		/// </summary>
		/// <param name="id"></param>
		/// <param name="state"></param>
		public void Set_Expander_Signal(ExpanderSignalID id, SignalState state)
		{
			//copy the current argument values for limiting scope
			SetExpanderSignalArgs vars = new SetExpanderSignalArgs();
			vars.Board = this;
			vars.Signal = id;
			vars.State = state;

			string log_msg = Fast_Mode > 0 ? string.Empty : string.Format(LS.T("Set {0} state in expander as {1}"), vars.Signal, vars.State);
			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Set_Expander_Signal

		/// <summary>
		/// Returns the logic level at the specified voltage expander pin.
		/// </summary>
		/// <param name="id"></param>
		/// <returns></returns>
		public SignalState Read_Expander_Signal(ExpanderSignalID id)
		{
			ExpanderSignalConnection signal = Tables.Expanders[id];

			//Notice. This must not call LogWatch because it slows down the monitor code and causes it to miss
			//short pulses.
			if (Misc2.Get_Bit((uint)Expander_Pull_Bit_Changer_With_Rev3_Support(signal.Device, signal.Port), (int)signal.Pin))
			{
				return SignalState.Logic1;
			}
			else
			{
				return SignalState.Logic0;
			}
		}//Read_Expander_Signal

		/// <summary>
		/// Turn the specified power regulator on or off
		/// </summary>
		/// <param name="regulator"></param>
		/// <param name="enabled"></param>
		public override void Set_Voltage_Regulator_Enable(RegulatorID regulator, bool enabled, bool pause_for_settle_time = false)
		{
			//copy the current argument values for limiting scope
			SetRegulatorEnableArgs vars = new SetRegulatorEnableArgs();
			vars.Board = this;
			vars.Regulator = regulator;
			vars.Enabled = enabled;
			vars.Pause_For_Settle = pause_for_settle_time;

			string log_msg = Fast_Mode > 0 ? string.Empty : string.Format(LS.T("Set {0} regulator enabled to {1}"), Regulator_Label(vars.Regulator), vars.Enabled);
			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Set_Voltage_Regulator_Enable

		/// <summary>
		/// Read the current state of the enable signal for the specified voltage regulator.
		/// </summary>
		/// <param name="regulator"></param>
		/// <returns></returns>
		public override bool Read_Voltage_Regulator_Enable(RegulatorID regulator)
		{
			//copy the current argument values for limiting scope
			ReadRegulatorEnableArgs vars = new ReadRegulatorEnableArgs();
			vars.Board = this;
			vars.Regulator = regulator;

			string log_msg = Fast_Mode > 0 ? string.Empty : string.Format(LS.T("Read {0} regulator enable status"), Regulator_Label(vars.Regulator));
			return this.Run_And_Log_And_Return(log_msg, vars.Run);
		}//Read_Voltage_Regulator_Enable

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (its body; RAZ, the closure this one logs through, is not in the code)
		public override void Set_Voltage_Regulator_Level(RegulatorID regulator, RegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
		{
			//copy the current argument values for limiting scope
			RAZ vars = new RAZ();
			vars.WZ = this;
			vars.ZZ = voltage;
			vars.AZ = regulator;
			vars.FZ = enable_after_set;
			vars.KZ = pause_for_settle_time;

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(LS.T("Set {0} regulator voltage level to {1}"),
				Regulator_Label(vars.AZ), vars.ZZ);
			this.Run_And_Log_Void(log_msg, vars.LZ);
		}
#endif

		/// <summary>
		/// Set a voltage regulator to a given voltage, setting the digipot
		/// for the precise voltage we need based on the table.
		/// </summary>
		/// <param name="regulator"></param>
		/// <param name="voltage"></param>
		public override void Set_Voltage_Regulator_Level(
			RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
		{
			// A voltage found in the table takes the tabled path, with its stored digipot
			// correction, and skips the range check below.
			RegulatorVoltageInfo rsn = Tables.Regulator_Voltages.Find(voltage);
			if (rsn != null)
			{
				Set_Voltage_Regulator_Level(regulator, rsn.ID, enable_after_set, pause_for_settle_time);
				return;
			}
			//...else it is not one of the tested values.  We need to calculate the digipot correction
			//for it explicitly:
			if (voltage < 1d || voltage > 4d)
			{
				throw new ArgumentException(LS.T("Charge pump voltage out of range."), string.Concat(LS.T("Argument voltage must be in the range "), 1, " to ", 4, "."));
			}

			DigipotSolution nominal_solution = Calculate_Nominal_Digipot_Resistors(voltage);
			// The order is: program the digipot, raise the level-changed event, then enable, then
			// wait. The regulator is therefore only enabled once its new resistor values are in
			// place.
			Set_Voltage_Regulator_Digipot(regulator, nominal_solution);
			//FW NOTE: This FW can control 400+ mV steps, EG, 1V--1.4V can use default digipot bits
			//and firmware corrections factors.

			OnRegulatorLevelChanged(new RegulatorLevelChangedEventArgs
				<RegulatorID, RegulatorVoltageID>()
			{
				Regulator_ID = regulator,
				Voltage = voltage
			});

			if (enable_after_set)
			{
				this.Set_Voltage_Regulator_Enable(regulator, true);
			}//if

			if (pause_for_settle_time)
			{
				// The wait is Regulator_Settle_Time(true), which is 200 ms here. It is skipped
				// unless the caller asks for it.
				Pause(Regulator_Settle_Time(true),
					LS.T("Waiting for regulator to reach new voltage..."));
			}//if
		}//Set_Voltage_Regulator_Level

		public void Set_Voltage_Regulator_Digipot(RegulatorID regulator, DigipotResistors r)
		{
			Set_Voltage_Regulator_Digipot(regulator, r.R1, r.R2);
		}

		/// <summary>
		/// Set Voltage using the digipot. Alternative way to set Vreg instead of using tables.
		/// </summary>
		/// <param name="regulator"></param>
		/// <param name="r1"></param>
		/// <param name="r2"></param>
		/// <param name="delay_after_write">Not used</param>
		/// <remarks></remarks>
		public void Set_Voltage_Regulator_Digipot(RegulatorID regulator, byte r1, byte r2,
			int delay_after_write = 0)
		{
			//copy the current argument values for limiting scope
			SetRegulatorDigipotArgs vars = new SetRegulatorDigipotArgs();
			vars.Board = this;
			vars.Regulator = regulator;
			vars.R1 = r1;
			vars.R2 = r2;

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(LS.T("Write {0} regulator R1 as 0x{1:X} and R2 as 0x{2:X}"), Regulator_Label(vars.Regulator), vars.R1, vars.R2);
			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Set_Voltage_Regulator_Digipot

#if false // repeated: built from CommonEEVB1.DigipotsMuxesAndCalibration.cs (its body; IAZ, the closure this one logs through, is not in the code)
		/// <summary>
		/// Reads the two bytes inside the digipot latch for the desired regulator.
		/// </summary>
		/// <param name="regulator"></param>
		/// <returns></returns>
		public DigipotResistors Read_Voltage_Regulator_Digipot(RegulatorID regulator)
		{
			//copy the current argument values for limiting scope
			IAZ vars = new IAZ();
			vars.WZ = this;
			vars.ZZ = regulator;

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(LS.T("Read the set R1, R2 values for regulator {0}"), Regulator_Label(vars.ZZ));
			return this.Run_And_Log_And_Return(log_msg, vars.AZ);
		}//Read_Voltage_Regulator_Digipot
#endif

		/// <summary>
		/// Perform a write command on all 14 regulators in the DUT/EVB system.
		/// This is important because it will restore defaults in case of misconfiguration.
		/// Does not turn on or off regulators.
		/// </summary>
		public void Write_Regulator_Levels_And_Enables_To_Non_Volatile_Memory()
		{
			string log_msg = LS.T("Stored regulator levels and enables in non-volatile memory");
			// The method body is handed to the logging wrapper, so one log entry covers the store
			// for every regulator.
			this.Run_And_Log_Void(log_msg, Write_All_Regulator_Levels_To_Non_Volatile_Memory);
		}

		/// <summary>
		/// Store one regulator's level and enable setting in non-volatile memory.
		/// </summary>
		/// <param name="regulator_id"></param>
		public void Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory(RegulatorID regulator_id)
		{
			//copy the current argument values for limiting scope
			WriteRegulatorToNvmArgs vars = new WriteRegulatorToNvmArgs();
			vars.Board = this;
			vars.Regulator = regulator_id;

			string log_msg = Fast_Mode > 0 ? LS.EmptyString : string.Format(LS.T("Store {0} regulator level and enable in non-volatile memory"), Regulator_Label(vars.Regulator));
			// This stores a single regulator. The method above stores them all.
			this.Run_And_Log_Void(log_msg, vars.Run);
		}//Write_Regulator_Level_And_Enable_To_Non_Volatile_Memory
	}//CommonEEVB1
}//namespace
