/*
 * Implements the board-revision-3 embedded parts (an Si5346 reference clock, an Si5338 and an
 * MCU-side SRAM helper), board start-up, analog measurement and EEPROM access for this evaluation
 * board class. Start-up in Construct2 reads the board revision from EEPROM, identifies the DUT
 * board, initializes the expanders and digipots, and removes the muxes the revision lacks from
 * Tables before DUT communication and signals are set up. Measurements flow from mux selection
 * through Read_ADC to Adc_Convert, scaled by EEPROM gain, offset and divider values.
 * _Measurement_Cache holds the last ADC and voltage mux channels so repeated reads skip switch
 * writes and settle pauses.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Threading;

using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	public abstract partial class CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList,
		                                 TDUTBoardActualInfo> :
		CommonEVB1WithTables<TDesign, CommonEEVB1<TDesign, TRegulatorID, TDUTSignalID, TDUTSignal, TDUTSignalDictionary, TDUTBoardInfo, TDUTBoardList, TDUTBoardActualInfo>.
			InfoTables, CommonEEVB1.I2CDevice, CommonEEVB1.RegulatorID, CommonEEVB1.RegulatorVoltageID, TDUTSignalID, TDUTSignal,
		TDUTSignalDictionary>, ICommonEEVB1
		where TDesign                            : ISingleDeviceDesign
		where TRegulatorID                       : struct
		where TDUTSignalID                       : struct
		where TDUTSignal                         : DUTSignal<TDUTSignalID>, new()
		where TDUTSignalDictionary : DUTSignalDictionary<TDUTSignalID, TDUTSignal>, new()
		where TDUTBoardInfo                      : CommonEEVB1.DUTBoardInfo
		where TDUTBoardList                      : CommonEEVB1.DUTBoardList<TDUTBoardInfo>, new()
		where TDUTBoardActualInfo                : CommonEEVB1.DUTBoardActualInfo
	{
		// +Program_Ref_Clock_5346
		public void Program_Ref_Clock_5346(string project_path)
    		{
			// The revision check runs before any logging or driver work, so a board below revision
			// 3 throws NotSupportedException and nothing is written to the clock. With Fast_Mode
			// above 0 the formatted log text is not built.
			Assert_Rev3();
			var temp__AEZ = Fast_Mode > 0 ? "" : A.HYL.GZ(A.GRZ.ZZ(60815), project_path);
			Run_And_Log_Void(temp__AEZ, () => 
				{
					// Embedded_DUT_Driver creates the Si5346 driver on first use and returns the
					// same instance on later calls.
					Embedded_DUT_Driver(CommonEEVB1.EmbeddedDUT.Si5346).Write_Project(project_path);
				});
    		}
		// -Program_Ref_Clock_5346
		public void Program_Ref_Clock_5346(ISingleDeviceDesign design)
    		{
			Assert_Rev3();
			// Unlike the path overload, this label is built the same way whatever Fast_Mode holds.
			var temp__AEZ = A.GRZ.ZZ(60898);
			Run_And_Log_Void(temp__AEZ, () => 
				{
					Embedded_DUT_Driver(CommonEEVB1.EmbeddedDUT.Si5346).Write_Design(design);
				});
    		}


           	/// <summary>
           	/// Each SRAM method here follows one pattern: Assert_Rev3 first, then the same
           	/// arguments passed unchanged to the matching MCU method, so on an older board the MCU
           	/// is never called.
           	/// </summary>
           	public void SRAM_Write_Address_Look_Up_Table( byte table_address_msb,  byte table_address_lsb,  byte sram_page,  byte sram_register)
           	{
             	Assert_Rev3();
             	MCU.SRAM_Write_Address_Look_Up_Table(table_address_msb, table_address_lsb, sram_page, sram_register);
           	}
           	public void SRAM_Write_DUT_To_Memory( byte dut_address_start_msb,  byte dut_address_start_lsb,  byte number_of_registers,  byte sram_address_start_msb,  byte sram_address_start_lsb)
           	{
             	Assert_Rev3();
             	MCU.SRAM_Write_DUT_To_Memory(dut_address_start_msb, dut_address_start_lsb, number_of_registers, sram_address_start_msb, sram_address_start_lsb);
           	}
           	public byte SRAM_Read_From_Memory( byte sram_address_msb,  byte sram_address_lsb)
           	{
             	Assert_Rev3();
             	return MCU.SRAM_Read_From_Memory(sram_address_msb, sram_address_lsb);
           	}
           	public void SRAM_Monitor_DUT_Register( byte sram_address_msb,  byte sram_address_lsb,  byte dut_address_msb,  byte dut_address_lsb,  byte number_of_reads)
           	{
             	Assert_Rev3();
             	MCU.SRAM_Monitor_DUT_Register(sram_address_msb, sram_address_lsb, dut_address_msb, dut_address_lsb, number_of_reads);
           	}
           	public void SRAM_Flush_Memory()
           	{
             	Assert_Rev3();
             	MCU.SRAM_Flush_Memory();
           	}
           	public void SRAM_Test_Memory()
           	{
             	Assert_Rev3();
             	MCU.SRAM_Test_Memory();
           	}
           	public void SRAM_Write_To_Memory( byte sram_address_msb,  byte sram_address_lsb,  byte data)
           	{
             	Assert_Rev3();
             	MCU.SRAM_Write_To_Memory(sram_address_msb, sram_address_lsb, data);
           	}
           	public void SRAM_Instruction_Loop( int function_number,  byte instruction_address_start,  byte number_of_loops)
           	{
             	Assert_Rev3();
             	MCU.SRAM_Instruction_Loop(function_number, instruction_address_start, number_of_loops);
           	}


		// +Embedded_DUT_Driver
		public IEmbeddedDUTDriver Embedded_DUT_Driver( CommonEEVB1.EmbeddedDUT dut_id)
		{
			// Drivers are created lazily and cached in Embedded_DUT_Drivers. The I2C address is
			// copied from Tables.Devices only at creation, so a later change to that table entry
			// does not reach an already cached driver.
			if (!Embedded_DUT_Drivers.ContainsKey(dut_id))
			{
				switch (dut_id)
				{
					case CommonEEVB1.EmbeddedDUT.Si5346:
						var service = PartFamilyServices.Service(PartID.Si5346);
						// Both embedded parts are reached through the MCU as I2C driver on DUT bus
						// 1. Only the part ID and the Tables.Devices entry differ between the two
						// cases.
						var options = new EmbeddedDUTDriverOptions(){ Part_ID = PartID.Si5346, USB = USB, I2C_Driver = MCU, DUT_Bus = 1, DUT_I2C_Address = Tables.Devices[ CommonEEVB1.I2CDevice.Si5346].Address };
						Embedded_DUT_Drivers[dut_id] = service.Create_I2C_DUT_Driver(options);
						break;
					case CommonEEVB1.EmbeddedDUT.Si5338:
						service = PartFamilyServices.Service(PartID.Si5338);
						options = new EmbeddedDUTDriverOptions(){ Part_ID = PartID.Si5338, USB = USB, I2C_Driver = MCU, DUT_Bus = 1, DUT_I2C_Address = Tables.Devices[ CommonEEVB1.I2CDevice.Si5338].Address };
						Embedded_DUT_Drivers[dut_id] = service.Create_I2C_DUT_Driver(options);
						break;
					default:
						// An unknown ID throws before anything is cached, so a later call with the
						// same ID throws again.
						throw new  A.AGL(A.GRZ.ZZ(60959), dut_id);
				}
			}
			return Embedded_DUT_Drivers[dut_id];
		}
		private void Assert_Rev3()
		{
			// Boards whose EEPROM revision byte held 255 were set to revision 0 by Construct2, so
			// they fail this check too.
			if (Board_Revision < 3)
			{
				// Frame 0 is Assert_Rev3 itself, so frame 1 names the public method that called
				// it, and that name is used in the exception message.
				string method_name = new StackTrace().GetFrame(1).GetMethod().Name;
				throw new  NotSupportedException(A.HYL.GZ(A.GRZ.ZZ(61012), method_name));
			}
		}
		// -Embedded_DUT_Driver
		private void Si5338_Write_Register(uint address, byte value)
		{
			// Addresses above 255 go to page 1 at address minus 256. Example: 300 selects page 1
			// and register 44, while 200 stays on page 0 at register 200.
			int page = address <= 255u ? 0 : 1;
			uint register_address = address <= 255u ? address : address - 256u;
			// The page is written to register 255 before the data write, so the following register
			// address is taken within the selected page.
			I2C_Write(CommonEEVB1.I2CDevice.Si5338, 255, (byte)page);
			I2C_Write(CommonEEVB1.I2CDevice.Si5338, (byte)register_address, value);
		}
		private void Si5346_Write_Register(int address, byte value)
		{
			int page = address <= 255 ? 0 : 1;
			int register_address = address <= 255 ? address : address - 256;
			I2C_Write(CommonEEVB1.I2CDevice.Si5346, 255, (byte)page);
			I2C_Write(CommonEEVB1.I2CDevice.Si5346, (byte)register_address, value);
		}
		private void Set_MAX14661_Channel(int channel, bool wait_to_settle = false)
		{
			// Channels are numbered 1 to 16 here and stored 0 to 15. Example: channel 16 writes
			// 15.
			if (channel < 1 || channel > 16)
			{
				throw new ArgumentOutOfRangeException(A.GRZ.ZZ(60321));
			}
			// The same zero-based value goes to registers 20 and 21.
			I2C_Write(CommonEEVB1.I2CDevice.AnalogMux_MAX14661, 20, (byte)(channel - 1));
			I2C_Write(CommonEEVB1.I2CDevice.AnalogMux_MAX14661, 21, (byte)(channel - 1));
			if (wait_to_settle)
			{
				// The 150 ms wait is optional. Callers that read straight after switching pass
				// true.
				Thread.Sleep(150);
			}
		}
		private byte[] Read_ADC_Raw(CommonEEVB1.ADCChannel channel)
		{
			// The cached ADC_Channel is the last ADC channel written. The channel select write and its 70 ms
			// pause happen only when the channel changes, so back-to-back reads on one channel
			// skip the delay.
			if (_Measurement_Cache.ADC_Channel != channel)
			{
				I2C_Write(CommonEEVB1.I2CDevice.ADC, (byte)channel);
				Pause(70, A.GRZ.ZZ(61264));
				_Measurement_Cache.ADC_Channel = channel;
			}
			// Two raw bytes are returned. Read_ADC turns them into the integer reading used below.
			return I2C_Read(CommonEEVB1.I2CDevice.ADC, 2);
		}
		private double Read_Internal_Voltage(CommonEEVB1.VoltageMuxChannel mux_channel, CommonEEVB1.ADCChannel adc_channel,
		                                     CommonEEVB1.ADCGainOffsetEepromLoc cal_location, CommonEEVB1.ADCVoltageDividerEepromLoc divider_location)
		{
			// An external voltage reading does not go through the internal voltage mux. The mux is
			// only switched, with a 150 ms settle, when a different channel from the cached Mux_Channel
			// is needed.
			if (adc_channel != CommonEEVB1.ADCChannel.ExternalVoltage && _Measurement_Cache.Mux_Channel != mux_channel)
			{
				Set_Voltage_Mux(mux_channel);
				Pause(150, A.GRZ.ZZ(61347));
			}
			// The mux is not changed between the switch above and this read, so the 150 ms settle
			// still applies.
			int raw_reading = Read_ADC(adc_channel);
			if (adc_channel != CommonEEVB1.ADCChannel.ExternalVoltage)
			{
				// When the mux is opened after each read, the cache is cleared to null. The next
				// internal read then always switches the mux and pauses again.
				if (Always_Open_Voltage_Mux_After_Reading_Completed)
				{
					Set_Voltage_Mux(CommonEEVB1.VoltageMuxChannel.Off);
					_Measurement_Cache.Mux_Channel = null;
				}
				else
				{
					_Measurement_Cache.Mux_Channel = mux_channel;
				}
			}
			Int16GainOffsetCalibration cal = Read_Eeprom_ADC_Gain_Offset(cal_location);
			float divider = Read_Eeprom_ADC_Divide(divider_location);
			// Adc_Convert gets divider 1, and the EEPROM divider is applied here by multiplying.
			// Example: 1.024 V at the ADC with divider 2.0 gives 2.048. The result is rounded to
			// three decimals.
			return Math.Round(Adc_Convert(raw_reading, cal.Offset, cal.Gain, 1d) * divider, 3);
		}
		private double Read_ADC_Measurement(InternalCurrentMeasurementInfo measurement)
		{
			// Channels other than InternalCurrent keep these defaults: gain 2 and no offset
			// reading. Their converted value is still divided by 2 and by Scale in the return.
			double amp_gain = 2d;
			CommonEEVB1.InstrumentAmplifierMuxChannel amp_channel = CommonEEVB1.InstrumentAmplifierMuxChannel.Off;
			int offset_reading = 0;
			if (measurement.ADC_Channel == CommonEEVB1.ADCChannel.InternalCurrent)
			{
				// A missing gain is written back into the caller's measurement object, so later
				// reads with the same object reuse it without asking the virtual method again.
				if (!measurement.Amplifier_Gain.HasValue)
				{
					measurement.Amplifier_Gain = Amp_Gain_For_Internal_Current_Measurement(measurement.Mux_Channel);
				}
				switch (measurement.Amplifier_Gain.Value)
				{
					case CommonEEVB1.InstrumentAmplifierGain.Gain2:
						amp_channel = CommonEEVB1.InstrumentAmplifierMuxChannel.Gain2;
						amp_gain = 2d;
						break;
					case CommonEEVB1.InstrumentAmplifierGain.Gain5:
						amp_channel = CommonEEVB1.InstrumentAmplifierMuxChannel.Gain5;
						amp_gain = 5d;
						break;
					case CommonEEVB1.InstrumentAmplifierGain.Gain10:
						amp_channel = CommonEEVB1.InstrumentAmplifierMuxChannel.Gain10;
						amp_gain = 10d;
						break;
					case CommonEEVB1.InstrumentAmplifierGain.Gain50:
						amp_channel = CommonEEVB1.InstrumentAmplifierMuxChannel.Gain50;
						amp_gain = 50d;
						break;
					default:
						throw new Exception(A.GRZ.ZZ(61380));
				}

				// Offset step: output muxes off, amplifier inputs shorted, a 150 ms settle, then
				// one read. The sign is flipped so it can be added to the real reading.
				Turn_All_Output_Muxes_Off();
				Set_Instrument_Amplifier_Mux(CommonEEVB1.InstrumentAmplifierMuxChannel.ShortPlusMinus);
				Pause(150, A.GRZ.ZZ(61473));
				offset_reading = -Read_ADC(CommonEEVB1.ADCChannel.InternalCurrent);
				// The chosen gain path and the measured rail are switched in only after the offset
				// read, and another 150 ms settle follows before the real read.
				Set_Instrument_Amplifier_Mux(amp_channel);
				Set_Internal_Measurement_To_Switch_Mux(measurement.Mux_Channel);
				Pause(150, A.GRZ.ZZ(61473));
			}
			int raw_reading = Read_ADC(measurement.ADC_Channel);
			if (measurement.ADC_Channel == CommonEEVB1.ADCChannel.InternalCurrent)
			{
				// The current mux is opened again after the read, so the rail stays connected only
				// for this measurement.
				Set_Current_Mux(CommonEEVB1.CurrentMuxChannel.Off);
			}
			Int16GainOffsetCalibration cal = Read_Eeprom_ADC_Gain_Offset(measurement.Gain_Offset_Eeprom_Location);
			// The offset reading is stored negated at the offset step, so this sum subtracts the
			// shorted-input zero error. Dividing by amp_gain undoes the amplifier, and dividing by
			// Scale turns the voltage into the measured quantity. Example: 0.5 V after conversion at
			// Gain5 with Scale 0.1 gives 1.0.
			return Adc_Convert(raw_reading + offset_reading, cal.Offset, cal.Gain, 1d) / amp_gain / measurement.Scale;
		}
		protected virtual CommonEEVB1.InstrumentAmplifierGain Amp_Gain_For_Internal_Current_Measurement(CommonEEVB1.CurrentMuxChannel current_mux_channel)
		{
			// VDD_DUT_CORE uses gain 2 and VDDA and VDDS use gain 5. Any other channel goes to the
			// second virtual method, which also gives 5 unless a subclass overrides it.
			switch (current_mux_channel)
			{
				case CommonEEVB1.CurrentMuxChannel.VDD_DUT_CORE:
					return CommonEEVB1.InstrumentAmplifierGain.Gain2;
				case CommonEEVB1.CurrentMuxChannel.VDDA:
				case CommonEEVB1.CurrentMuxChannel.VDDS:
					return CommonEEVB1.InstrumentAmplifierGain.Gain5;
				default:
					return Amp_Gain_For_Internal_VDDx_Current_Measurement();
			}
		}
		protected virtual CommonEEVB1.InstrumentAmplifierGain Amp_Gain_For_Internal_VDDx_Current_Measurement()
		{
			return CommonEEVB1.InstrumentAmplifierGain.Gain5;
		}
		// +DUT_Board_Temperature_Sensor
		private byte[] DUT_Board_Temperature_Sensor()
		{
			// Register 0x00 is selected before the two-byte read, so the read comes from that
			// register.
			I2C_Write(CommonEEVB1.I2CDevice.DUTBoardTemperatureSensor, 0x00);
			return I2C_Read(CommonEEVB1.I2CDevice.DUTBoardTemperatureSensor, 2);
		}
		// -DUT_Board_Temperature_Sensor
		private ushort Read_Eeprom_Start_Address(CommonEEVB1.EepromLoc location)
		{
			return Tables.Eeprom[location].StartAddress;
		}

		private byte Expander_Pull_Bit_Changer_With_Rev3_Support(CommonEEVB1.I2CDevice device,  byte bit_changer_id)
		{
			switch (device)
			{
				case CommonEEVB1.I2CDevice.Expander:
				case CommonEEVB1.I2CDevice.Expander2:
					// The register read is bit_changer_id plus 2. Example: id 0 reads register 2.
					// Only the two expanders are accepted, and any other device throws.
					return I2C_Read_Register(device, (byte)(bit_changer_id + 2), 1) [0];
				default:
					throw new  InvalidEnumArgumentException(A.GRZ.ZZ(61506));
			}
		}

		protected virtual void  Construct2(double? dut_id_voltage = null)
		{
                  // Runs before any hardware access.
                  Assert_Safe_For_Direct_Construction();
              
			// The revision read here drives later steps: the Expander2 setup, mux pruning and
			// every Assert_Rev3 check.
			Board_Revision = Read_Eeprom_Raw(CommonEEVB1.EepromLoc.Board_Revision)[0];
			if (Board_Revision == 255)     	// Unassigned
			{
				Board_Revision = 0;
			}
			
			// Without a supplied voltage, the board info comes from the board's own ID, read by
			// Refresh_DUT_Board_Info.
			if (!dut_id_voltage.HasValue)		// Normal case.	
			{
				Refresh_DUT_Board_Info();
			}
			else												// The target has no ID resistor, so the voltage is supplied by the caller. 
			{
				DUT_Board = Decode_DUT_Board_ID_Value(dut_id_voltage.Value);
			}
			
			// Registers 6 and 7 of the first expander are zeroed on every revision. Expander2 gets
			// the same writes plus 0x02 in register 2, but only from revision 3.
			I2C_Write(CommonEEVB1.I2CDevice.Expander, 6, 0);
			I2C_Write(CommonEEVB1.I2CDevice.Expander, 7, 0);
			
			if (Board_Revision >= 3)
			{
				CommonEEVB1.I2CDevice device = CommonEEVB1.I2CDevice.Expander2;
				
				I2C_Write(device, 6, 0);
				I2C_Write(device, 7, 0);
				I2C_Write(device, 2, 0x02);
			}

			// A failing temperature sensor write is logged and start-up continues, so a board
			// without a reachable sensor still constructs.
			try
			{
				I2C_Write(CommonEEVB1.I2CDevice.DUTBoardTemperatureSensor, 0xC0);
			}
			catch (Exception ex)
			{
				A.EPK.IZ(A.GRZ.ZZ(61519),
				       A.IBL.XZ(ex));
			}

			// Check if the EEPROM Has Default Values in it. 
			if (Read_Eeprom_Raw(CommonEEVB1.EepromLoc.EEPROM_Defaults_Were_Written, 1) [0] == 255)
			{
				// The flag byte still holding 255 triggers both the base and the extended default
				// writes in this order.
				TimingLogger.OnMiscMessage(USB, A.GRZ.ZZ(61626));
				Write_Eeprom_Defaults();
				Run_And_Log_Void(A.GRZ.ZZ(61709),() => { Write_Extended_Eeprom_Defaults_Supporting_MANY_DEFINITIONS(); });
			}

			// The digipots are put in volatile mode at every start-up, whatever mode they were
			// left in.
			Set_Digipots_Memory_Mode(MemoryType.Volatile);

                  // The loop walks a ToList copy, so removing entries from Tables.Voltage_Muxes
                  // does not break the enumeration. Muxes not supported by this revision disappear
                  // from the table.
                  using(var mux_enumerator = Tables.Voltage_Muxes.Values.ToList().GetEnumerator())
                  {
                    while(mux_enumerator.MoveNext())
                    {
				CommonEEVB1.VoltageMuxInfo current_mux = mux_enumerator.Current;
                        
					if (!current_mux.Supported(Board_Revision))
					{
						Tables.Voltage_Muxes.Remove(current_mux.ID);
					}
			      }
		      }
                  // Same copy-then-remove pruning for current muxes. Later lookups in
                  // Tables.Current_Muxes then only find channels this revision has.
                  using(var mux_enumerator = Tables.Current_Muxes.Values.ToList().GetEnumerator())
                  {
                    while(mux_enumerator.MoveNext())
                    {
				CommonEEVB1.CurrentMuxInfo current_mux = mux_enumerator.Current;
                        
			           if (!current_mux.Supported(Board_Revision))
				     {
				      	Tables.Current_Muxes.Remove(current_mux.ID);
				     }
			     }
		     }
		
			// Order matters: communication is set up first, signals are defined after it, and
			// signals are configured last, and only for a known part that is online.
			Detect_DUT_And_Configure_Comms();

			// Must Delay Calling After Actual DUT Comms Setup
			Define_DUT_Signals();

			// Must call after base class members set
			if (Part_ID_Or_Fallback != PartID.Undefined && Is_Online)
			{
				Configure_DUT_Signals();
			}
		}
	

		protected TDUTBoardActualInfo Decode_DUT_Board_ID_Code( int board_id)
        	{
            	TDUTBoardInfo dut_board;
            	// The first board with a matching ID wins, so a duplicate ID in the table never
            	// matches its later entry.
            	dut_board = Enumerable.FirstOrDefault(Tables.DUT_Boards, board => board.ID == board_id);
            	if (dut_board != null)
            	{
                  	return Create_Actual_DUT_Board_Info(dut_board, board_id);
            	}
            	// An unknown ID is logged but not thrown. The result carries null board info with
            	// the raw ID.
            	A.EPK.YZ(A.GRZ.ZZ(61901), board_id);
            	return Create_Actual_DUT_Board_Info(null, board_id);
        	}
		// +Private_Methods
		private TDUTBoardActualInfo  Decode_DUT_Board_ID_Value(double measured_voltage)
		{
			foreach (TDUTBoardInfo info in Tables.DUT_Boards)
			{
				var dut_board_info = info;
				// The test is strict. Example: nominal 2.0 V with margin 0.25 rejects a reading of
				// 2.25 V and accepts 2.2 V. The first matching board is returned.
				if (Math.Abs(dut_board_info.ID_Voltage_Nominal - measured_voltage) < dut_board_info.ID_Voltage_Margin)
				{
					return Create_Actual_DUT_Board_Info(dut_board_info, measured_voltage);
				}
			}
			A.EPK.YZ(A.GRZ.ZZ(61998),
			       measured_voltage);
			return Create_Actual_DUT_Board_Info(null, measured_voltage);
		}
		
		protected virtual TDUTBoardActualInfo  Create_Actual_DUT_Board_Info( TDUTBoardInfo info,  double actual_id_voltage)
		{
			// The base only builds the base actual-info type. Any other TDUTBoardActualInfo needs
			// an override, or this throws.
			if (typeof(TDUTBoardActualInfo) == typeof(CommonEEVB1.DUTBoardActualInfo))
			{
				// Boards found by voltage store -1 as board ID.
				return (TDUTBoardActualInfo)(object) new CommonEEVB1.DUTBoardActualInfo(info, actual_id_voltage, -1);
			}
			throw new  Exception(A.GRZ.ZZ(62128));
		}
		protected virtual TDUTBoardActualInfo  Create_Actual_DUT_Board_Info( TDUTBoardInfo info,  int board_id)
		{
			if (typeof(TDUTBoardActualInfo) == typeof(CommonEEVB1.DUTBoardActualInfo))
			{
				// Boards found by ID store NaN as voltage.
				return (TDUTBoardActualInfo)(object) new CommonEEVB1.DUTBoardActualInfo(info, double.NaN, board_id);
			}
			throw new  Exception(A.GRZ.ZZ(62128));
		}

		protected virtual void  Configure_Board_ID_DUT_Signals()
		{
			// Port 0 pins 0 to 3 become inputs for the four-bit board ID read by
			// Read_DUT_Board_ID_Signals.
			MCU.Configure_GPIO(0, 3, F32xGPIOMode.InputOrOpenDrainOutput);
			MCU.Configure_GPIO(0, 2, F32xGPIOMode.InputOrOpenDrainOutput);
			MCU.Configure_GPIO(0, 1, F32xGPIOMode.InputOrOpenDrainOutput);
			MCU.Configure_GPIO(0, 0, F32xGPIOMode.InputOrOpenDrainOutput);
		}
		protected virtual int  Read_DUT_Board_ID_Signals()
		{
			int b0 = MCU.Read_GPI(0, 3) == SignalState.Logic0 ? 0 : 1;
			int b1 = MCU.Read_GPI(0, 2) == SignalState.Logic0 ? 0 : 1;
			int b2 = MCU.Read_GPI(0, 1) == SignalState.Logic0 ? 0 : 1;
			int b3 = MCU.Read_GPI(0, 0) == SignalState.Logic0 ? 0 : 1;
			// Pin 3 gives bit 0 and pin 0 gives bit 3. Example: pins 3, 2, 1, 0 reading high, low,
			// low, high give 1 + 0 + 0 + 8 = 9.
			return b0 + (b1 << 1) + (b2 << 2) + (b3 << 3);
		}
	

		private void Assert_Si532x_Source_Single_Ended(string member_name, sbyte value)
    		{
     			string temp__FGZ = A.GRZ.ZZ(62318) + (-8).ToString() + A.GRZ.ZZ(62361) + 7.ToString();
     			var arg_exception_msg = temp__FGZ;
			// The range is -8 to 7 inclusive. Example: -9 or 8 throws, naming member_name as the
			// parameter.
			if ((value < -8) || (value > 7))
			{
				throw new ArgumentException(arg_exception_msg, member_name);
			}
    		}
    		private byte Si532x_Si522x_I2C_7bit_Addressing(int digipot_num)
    		{
     			// Digipots use consecutive addresses from Digipot1. Example: digipot 3 gets
     			// Digipot1's address plus 2.
     			return (byte) (Tables.Devices[CommonEEVB1.I2CDevice.Digipot1].Address + digipot_num - 1);
    		}
		
		protected void  Set_Digipots_Memory_Mode(MemoryType mode)
		{
			var temp__AEZ = Fast_Mode > 0 ? "" : A.HYL.GZ(A.GRZ.ZZ(62370), mode);
			Run_And_Log_Void(temp__AEZ, () => 
				{
					// All four digipots are switched, in order 1 to 4.
					Set_Digipot_Memory_Mode(1, mode);
					Set_Digipot_Memory_Mode(2, mode);
					Set_Digipot_Memory_Mode(3, mode);
					Set_Digipot_Memory_Mode(4, mode);
				});
		}
		protected void  Set_Digipot_Memory_Mode(int digipot_num, MemoryType mode)
		{
			var temp__AEZ = Fast_Mode > 0 ? "" : A.HYL.GZ(A.GRZ.ZZ(62437), digipot_num, mode);
			Run_And_Log_Void(temp__AEZ, () => 
				{
					// Relies on Digipot1 to Digipot4 being consecutive enum values. Example:
					// digipot 2 maps to the value after Digipot1.
					var device = (CommonEEVB1.I2CDevice)((int)CommonEEVB1.I2CDevice.Digipot1 + digipot_num - 1);
					var offset = (int)MCP4161_Options.Non_Volatile_W0_Address_MSB;
					// Non-volatile mode uses offset 0. Every other mode uses the
					// Non_Volatile_W0_Address_MSB value. The offset fills the low bits under the
					// write command shifted left by 4.
					if (mode == MemoryType.NonVolatile)
					{
						offset = 0;
					}
					I2C_Write(device, (byte)(((int)MCP4261_4162_Read_Write.Write << 4) | offset));
					// The requested mode is recorded per digipot after the write.
					// Read_Digipot_Memory_Mode does not consult this record.
					Digipot_Memory_Mode[digipot_num] = mode;
					string commit_or_not = mode == MemoryType.NonVolatile ? A.GRZ.ZZ(61360) : A.GRZ.ZZ(19576);
					TimingLogger.OnMiscMessage(USB, A.GRZ.ZZ(61368), digipot_num, commit_or_not);
				});
		}
    		protected MemoryType  Read_Digipot_Memory_Mode(int digipot_num)
    		{
    			var temp__AEZ = Fast_Mode > 0 ? "" : A.HYL.GZ(A.GRZ.ZZ(62534), digipot_num);
  			return Run_And_Log_And_Return(temp__AEZ, () => 
			{
				byte read_register = Digipot_Read_One_Register((Variables.Digipot)digipot_num, MCP4161_Registers.NV_Wiper_0);
				// A value of 255 in the non-volatile wiper 0 register counts as volatile. Any
				// other value counts as non-volatile.
				return read_register == 255 ? MemoryType.Volatile : MemoryType.NonVolatile;
			});
    		}


		// +Level2_Helpers
		private void Turn_All_Output_Muxes_Off()
		{
			// All three 2x4-to-1 output muxes get 0, so no output path stays connected during the
			// offset reading.
			I2C_Write(CommonEEVB1.I2CDevice.AnalogMux2x4To1_1, 0x00);
			I2C_Write(CommonEEVB1.I2CDevice.AnalogMux2x4To1_2, 0x00);
			I2C_Write(CommonEEVB1.I2CDevice.AnalogMux2x4To1_3, 0x00);
		}
		private void Set_Internal_Measurement_To_Switch_Mux(CommonEEVB1.CurrentMuxChannel switch_current_mux_num)
		{
			CommonEEVB1.CurrentMuxInfo switch_info = Tables.Current_Muxes[switch_current_mux_num];
			byte ea;

			// The written byte ORs two values, one from Channel_Number minus 1 and one from 4 plus
			// that, and sends them to the mux device listed in Tables for this channel.
			ea = (byte)(A.VXK.IA(4 + switch_info.Channel_Number - 1) | A.VXK.IA(switch_info.Channel_Number - 1));
			I2C_Write(switch_info.Device, ea);
		}
		private double Adc_Convert(int raw_reading, int actual_offset, int gain_adjust, double divider)
		{
			double positive_vref = 2.048; // in volts
			double max_reading = 32767.0;

			// Offset is added before the gain factor (1 + gain/32767), then the result is scaled
			// to the 2.048 V reference. Example: raw 16384, offset 0, gain 0, divider 1 gives
			// about 1.024 V.
			return ((raw_reading + actual_offset) * (1 + (gain_adjust / max_reading)) / max_reading) * positive_vref / divider;
		}

		// +Eeprom_Explicit
		private void Write_Eeprom(CommonEEVB1.EepromLoc location,  short setting)
		{
			Write_Eeprom(location, A.VXK.PZ(setting));
		}
		private void Write_Eeprom(ushort EE_addr,  short setting)
		{
			Write_Eeprom(EE_addr, A.VXK.PZ(setting));
		}

		private void Write_Eeprom(CommonEEVB1.EepromLoc location,  byte[] data)
		{
			// The named location resolves to its start address in Tables.Eeprom.
			Write_Eeprom(Tables.Eeprom[location].StartAddress, data);
		}
		private void Write_Eeprom(ushort EE_addr,  Int16GainOffsetCalibration new_cal)
		{
			// Gain and offset are passed in that order, but the next overload stores offset first.
			Write_Eeprom(EE_addr, new_cal.Gain, new_cal.Offset);
		}
		private void Write_Eeprom(ushort EE_addr,  short gain,  short offset)
		{
			// Layout: offset at EE_addr and gain at EE_addr + 2. Example: address 0x40 holds
			// offset in 0x40 to 0x41 and gain in 0x42 to 0x43.
			var temp__AEZ = Fast_Mode > 0 ? "" : A.HYL.GZ(A.GRZ.ZZ(62615), EE_addr, gain, offset);
			Run_And_Log_Void(temp__AEZ, () => 
				{
					Write_Eeprom(EE_addr, A.VXK.PZ(offset));
					// An EEPROM read after each two-byte write lets the write finish before the
					// next address is written. Gain is stored 2 bytes after offset (the EEPROM map).
					Read_Eeprom_Raw(EE_addr, 2);
					Write_Eeprom((ushort)(EE_addr + 2), A.VXK.PZ(gain));
					Read_Eeprom_Raw((ushort)(EE_addr + 2), 2);
				});
		}
		private short Read_Eeprom_Short(CommonEEVB1.EepromLoc location)
		{
			return Read_Eeprom_Short(Tables.Eeprom[location].StartAddress);
		}
		private short  Read_Eeprom_Short( ushort EE_addr)
		{
			// A short takes two bytes starting at EE_addr.
			byte[] raw = Read_Eeprom_Raw(EE_addr, 2);
			return A.VXK.CZ(raw);
		}
		private void Write_Eeprom_ADC_Divide(string log_name,  CommonEEVB1.ADCVoltageDividerEepromLoc location)
		{
			// Reads the divider from EEPROM and records it in _Eeprom_Report under log_name.
			// Nothing is written to the EEPROM.
			double divider = Read_Eeprom_ADC_Divide(location);
			_Eeprom_Report.XZ(log_name, divider);
		}

		private void Write_Eeprom_Cal(string log_name,  CommonEEVB1.ADCGainOffsetEepromLoc location)
		{
			// Adds two report entries, gain and then offset, each with its own suffix on log_name.
			// The EEPROM is only read.
			var cal = Read_Eeprom_ADC_Gain_Offset(location);
			_Eeprom_Report.XZ(log_name + A.GRZ.ZZ(62736), cal.Gain);
			_Eeprom_Report.XZ(log_name + A.GRZ.ZZ(62747), cal.Offset);
		}
		// -Eeprom_Explicit
		// +Private_Helpers
		private void  Si4010_Wait_Sampling_Stabilize()
		{
			// A fixed 50 ms pause.
			Pause(50, A.GRZ.ZZ(62762));
		}
		// -Private_Helpers
		// -Level2_Helpers
		// +DUT_Implementation_Close_Dependent
		protected override void DUT_I2C_Address_Changed(byte address)
		{
			// Only the address stored in Tables.Devices for the DUT entry changes.
			Tables.Devices[CommonEEVB1.I2CDevice.DUT].Address = address;
		}
		protected override void DUT_I2C_Write(params byte[] data)
		{
			I2C_Write(CommonEEVB1.I2CDevice.DUT, data);
		}
		protected override byte[] DUT_I2C_Read(byte num_bytes)
		{
			return I2C_Read(CommonEEVB1.I2CDevice.DUT, num_bytes);
		}
		// -DUT_Implementation_Close_Dependent
		// -Private_Methods
		// +Private_Routines
		private void Define_DUT_Signals()
		{
			// The signal table from Tables is filled by Do_Define_DUT_Signals. Construct2 calls
			// this only after DUT communication is set up.
			TDUTSignalDictionary tables = Tables.DUT_Signals;
			Do_Define_DUT_Signals(tables);
		}
      
		// -Private_Routines
	}
}
