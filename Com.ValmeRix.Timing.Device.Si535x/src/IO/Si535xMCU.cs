/*
 * Defines the Si535x evaluation-board classes: an MCU wrapper, a holder for a signal dictionary,
 * and the board class that measures rail voltages and currents. Regulator reads map a regulator ID
 * to signal IDs. Read_Signal_Voltage routes a signal through one of two I2C analog muxes, waits,
 * queries the MCU's ADC and scales the raw count to volts. Mux selection and measurement both set
 * the I2C slave address back to DUT_I2C_ADDR at the end, so later register traffic goes to the
 * device under test.
 */
using System;
using System.Threading;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using Free.Misc;
using static Com.ValmeRix.Timing.Device.Common1.IO.CommonLegacyEVB1<Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xMCU, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xCEVB.RegulatorID, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xCEVB.SignalID>;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	/// <summary>
	/// Holds a signal dictionary that outside code can read but only code in the same assembly can
	/// replace.
	/// </summary>
	public class Si535xInfoTablesBase
	{
		private Si535xDUTSignalDictionary dut_signals;
		public Si535xInfoTablesBase()
		{
		}
		public Si535xDUTSignalDictionary DUT_Signals
		{
			get
			{
				return dut_signals;
			}
			internal set
			{
				dut_signals = value;
			}
		}
	}

	[Serializable]
	public class Si535xMCU : CommonLegacyMCU1
	{
		public Si535xMCU(USBXpressDevice usb)
			: base(usb)
		{
		}

		public Si535xMCU(bool offline)
			: base(offline)
		{
		}
	}

	public class Si535xCEVB : CommonLegacyEVB1<Data.Si535xDesign, Si535xMCU, Si535xCEVB.RegulatorID, Si535xCEVB.SignalID>
	{
		[Serializable]
		public enum RegulatorID
		{
			VDD_DUT_CORE = 0,
			VDD_A = 1,
			VDD_B = 2,
			VDD_C = 3,
			VDD_D = 4
		}

		[Serializable]
		public enum SignalID
		{
			VDDOA = 0,
			VDDOB = 1,
			VDDOC = 2,
			VDDOD = 3,
			VDD = 4,
			VDD_PRG = 5,
			P3V3 = 6,
			P5V = 7,
			VDDOA_PIN = 8,
			VDDOB_PIN = 9,
			VDDOC_PIN = 10,
			VDDOD_PIN = 11,
			VDD_PIN = 12
		}

		public Si535xCEVB(Si535xMCU mcu)
			: base(mcu)
		{
			// The device sits at I2C address 96 (0x60), with A0 not connected and A1 at logic 1.
			DUT_I2C = new DUTI2CConfig
			{
				A0 = SignalState.NC,
				A1 = SignalState.Logic1,
				Address = 96
			};

			// The part ID and its fallback are both set to Si5350A until something else changes
			// them.
			Part_ID = Part_ID_Or_Fallback = PartID.Si5350A;

			Define_Built_In_Registers_And_EEPROMs();
		}

		public override double Read_Regulator_Current(RegulatorID regulator_id)
		{
			// With Fast_Mode above 0 the log text is empty, which skips formatting the string. The
			// measurement lambda runs either way.
			string text = (Fast_Mode > 0) ? "" : string.Format("Read_Regulator_Current({0})", regulator_id.ToString());
			return Run_And_Log_And_Return(text, () =>
			{
				SignalID signalID;
				SignalID signal_id;
				switch (regulator_id)
				{
					case RegulatorID.VDD_A:
						signalID = SignalID.VDDOA_PIN;
						signal_id = SignalID.VDDOA;
						break;
					case RegulatorID.VDD_B:
						signalID = SignalID.VDDOB_PIN;
						signal_id = SignalID.VDDOB;
						break;
					case RegulatorID.VDD_C:
						signalID = SignalID.VDDOC_PIN;
						signal_id = SignalID.VDDOC;
						break;
					case RegulatorID.VDD_D:
						signalID = SignalID.VDDOD_PIN;
						signal_id = SignalID.VDDOD;
						break;
					default:
					case RegulatorID.VDD_DUT_CORE:
						signalID = SignalID.VDD_PIN;
						signal_id = SignalID.VDD;
						break;
				}
				// A zero reading on the output side is returned as zero current, and the pin side
				// is not measured.
				double num = Read_Signal_Voltage(signal_id);
				if (num == 0.0)
				{
					return num;
				}
				// Current is the pin voltage minus the output voltage, divided by
				// REGULATOR_RESISTANCE. For example, a pin at 3.35 V and an output at 3.30 V give
				// 0.05 V / REGULATOR_RESISTANCE. A negative difference is returned as 0.
				double num2 = (Read_Signal_Voltage(signalID) - num) / (double)REGULATOR_RESISTANCE;
				if (num2 < 0.0)
				{
					return 0.0;
				}
				return num2;
			});
		}

		public override double Read_Regultator_Pin_Voltage(RegulatorID regulator_id)
		{
			string text = (Fast_Mode > 0) ? "" : string.Format("Read_Regultator_Pin_Voltage({0})", regulator_id.ToString());
			return Run_And_Log_And_Return(text, () =>
			{
				SignalID signalID;
				// Uses the same pin-side mapping as the current read, but returns that voltage
				// directly.
				switch (regulator_id)
				{
					case RegulatorID.VDD_A:
						signalID = SignalID.VDDOA_PIN;
						break;
					case RegulatorID.VDD_B:
						signalID = SignalID.VDDOB_PIN;
						break;
					case RegulatorID.VDD_C:
						signalID = SignalID.VDDOC_PIN;
						break;
					case RegulatorID.VDD_D:
						signalID = SignalID.VDDOD_PIN;
						break;
					default:
					case RegulatorID.VDD_DUT_CORE:
						signalID = SignalID.VDD_PIN;
						break;
				}
				return Read_Signal_Voltage(signalID);
			});
		}

		public override double Read_Regulator_Voltage(RegulatorID regulator_id)
		{
			string text = (Fast_Mode > 0) ? "" : string.Format("Read_Regulator_Voltage({0})", regulator_id.ToString());
			return Run_And_Log_And_Return(text, () =>
			{
				SignalID signalID;
				// Uses the regulated output side of each rail, not the pin side.
				switch (regulator_id)
				{
					case RegulatorID.VDD_A:
						signalID = SignalID.VDDOA;
						break;
					case RegulatorID.VDD_B:
						signalID = SignalID.VDDOB;
						break;
					case RegulatorID.VDD_C:
						signalID = SignalID.VDDOC;
						break;
					case RegulatorID.VDD_D:
						signalID = SignalID.VDDOD;
						break;
					default:
					case RegulatorID.VDD_DUT_CORE:
						signalID = SignalID.VDD;
						break;
				}
				return Read_Signal_Voltage(signalID);
			});
		}

		public override double Read_Signal_Voltage(SignalID signal_id)
		{
			string text = (Fast_Mode > 0) ? "" : string.Format("Read_Signal_Voltage({0})", signal_id.ToString());
			return Run_And_Log_And_Return(text, () =>
			{
				Select_Signal_To_Measure(signal_id);
				// A 20 ms pause separates switching the mux from querying the ADC.
				Thread.Sleep(20);
				byte[] array = MCU2.Query_Analog_Voltage();
				// Bytes 1 and 2 form a big-endian count, which is scaled as count / 1024 * 2.5 *
				// 2. A count of 512 gives 2.5 V, and 1024 gives 5.0 V.
				double num = (double)((array[1] << 8) + array[2]) / 1024.0 * 2.5 * 2.0;
				// Points the I2C slave address back at the DUT after the MCU query.
				Set_I2C_Slave_Address(DUT_I2C_ADDR);
				if (num < 0.0)
				{
					return 0.0;
				}
				return num;
			});
		}

		public override void Select_Signal_To_Measure(SignalID signal_id)
		{
			string text = (Fast_Mode > 0) ? "" : string.Format("Select_Signal_To_Measure({0})", signal_id.ToString());
			Run_And_Log_Void(text, () =>
			{
				byte b = 0;
				byte b2 = 0;
				// Both bytes start at 0, so a signal with no case here leaves mux address 0 and
				// channel 0.
				switch (signal_id)
				{
					case SignalID.VDDOA:
						b = MUX_I2C_ADDR_U6;
						b2 = 0;
						break;
					case SignalID.VDDOB:
						b = MUX_I2C_ADDR_U6;
						b2 = 1;
						break;
					case SignalID.VDDOC:
						b = MUX_I2C_ADDR_U6;
						b2 = 2;
						break;
					case SignalID.VDDOD:
						b = MUX_I2C_ADDR_U6;
						b2 = 3;
						break;
					case SignalID.VDD:
						b = MUX_I2C_ADDR_U6;
						b2 = 4;
						break;
					case SignalID.VDD_PRG:
						b = MUX_I2C_ADDR_U6;
						b2 = 5;
						break;
					case SignalID.P5V:
						b = MUX_I2C_ADDR_U6;
						b2 = 6;
						break;
					case SignalID.P3V3:
						b = MUX_I2C_ADDR_U6;
						b2 = 7;
						break;
					case SignalID.VDDOA_PIN:
						b = MUX_I2C_ADDR_U7;
						b2 = 0;
						break;
					case SignalID.VDDOB_PIN:
						b = MUX_I2C_ADDR_U7;
						b2 = 1;
						break;
					case SignalID.VDDOC_PIN:
						b = MUX_I2C_ADDR_U7;
						b2 = 2;
						break;
					case SignalID.VDDOD_PIN:
						b = MUX_I2C_ADDR_U7;
						b2 = 3;
						break;
					case SignalID.VDD_PIN:
						b = MUX_I2C_ADDR_U7;
						b2 = 4;
						break;
				}
				// Turns the channel index into a one-bit mask. For example, channel 4 becomes 16
				// and channel 0 becomes 1.
				byte b3 = (byte)Math.Pow(2.0, b2);
				// Both muxes are written a zero mask first, and only then does the chosen mux get
				// its one-bit mask. This leaves only the selected channel set across U6 and U7.
				MCU2.Communicate_With_Slave_Device(MUX_I2C_ADDR_U6, new byte[2]
				{
					MUX_WR_CMD,
					0
				}, 2u, 0);
				MCU2.Communicate_With_Slave_Device(MUX_I2C_ADDR_U7, new byte[2]
				{
					MUX_WR_CMD,
					0
				}, 2u, 0);
				MCU2.Communicate_With_Slave_Device(b, new byte[2]
				{
					MUX_WR_CMD,
					b3
				}, 2u, 0);
				Set_I2C_Slave_Address(DUT_I2C_ADDR);
			});
		}

		private void Define_Built_In_Registers_And_EEPROMs()
		{
			// Uses the same address 96 that the constructor put in DUT_I2C.
			Set_I2C_Slave_Address(96);
		}

		/// <summary>True when the board is the 16-pin QFN board.</summary>
		public bool Is_16_QFN
		{
			get { return Board_Type == BoardType.QFN_16; }
		}
	}

}
