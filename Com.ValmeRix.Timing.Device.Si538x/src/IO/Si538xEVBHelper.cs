/*
 * Wraps an EVB so callers can classify its board, check its firmware, set up DUT communication and
 * power its output supplies to match a design. Sync_To_Design walks the design's supply indexes
 * and passes each one to Configure_Supply, which sets the regulator level before enabling it.
 */
using System;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
	public class Si538xEVBHelper
	{
		public readonly ICommonEVB1 EVB;
		internal Si538xEVBHelper (ICommonEVB1 evb)
		{
			EVB = evb;
		}
		public bool Is_I2C_Indirect_Based
		{
			get
			{
				// Only the two listed board IDs count as I2C-indirect, and every other board
				// returns false.
				switch (EVB.Board_ID)
				{
					case PartID.Versatile_Timing_Stick_C8051F380:
					case PartID.Versatile_Timing_Stick_NG_F92x:
						return true;
				}
				return false;
			}
		}
		public bool Is_SPI_Indirect_Based
		{
			get
			{
				switch (EVB.Board_ID)
				{
					case PartID.Si533x_SPI_EVB:
					case PartID.Si533x_SPI_EVB_Rev_A:
						return true;
				}
				return false;
			}
		}
		/// <summary>
		/// A supply is powered in two cases: its first output is the 1 Hz fanout output and the
		/// design has a 1 Hz output, or any of its outputs is not read-only. The first output's IO
		/// voltage sets the level, and First() throws if a supply has no outputs.
		/// </summary>
		public void Sync_To_Design (Si538xDesign design)
		{
			foreach (var supply_index in design.Meta.Supply_Indexes ())
			{
				var clks = design.Meta.Supply_Outputs (supply_index);
				var typical_clk = clks.First ();
				if (typical_clk == design.Meta.One_Hertz_Fanout_Output)
				{
					if (design.Meta.Has_1Hz_Output)
					{
						Configure_Supply (supply_index, typical_clk.Format.IO_Voltage, true);
						continue;
					}
				}
				var all_read_only = clks.All (c => c.Mode == ClockConfigMode.Read_Only);
				Configure_Supply (supply_index, typical_clk.Format.IO_Voltage, !all_read_only);
			}
		}
		public void Validate_Firmware ()
		{
			// Offline EVBs and field programmers skip the check, while other EVBs with firmware
			// below 1.3, such as 1.2, throw.
			if (EVB.Is_Online)
			{
				if (!(EVB is FieldProgrammerEVB))
				{
					var firmware_version = EVB.MCU_Firmware_Version;
					var required_version = new Version (1, 3);
					if (firmware_version < required_version)
                        throw new A.AGL ("This program requires an order to properly controller the EVB. This version do not have those orders. Please update the EVB to at least {0}. EVB version is {1}", required_version, firmware_version);
				}
			}
		}
		public void Configure_Comms ()
		{
			// The EVB's own I2C flag is tested before its SPI flag, so a board that reports both
			// gets the I2C setup.
			if (EVB.Is_I2C_Indirect_Based)
			{
				EVB.Forced_DUT_I2C_Address = (byte)108; // Some MCUs are addressing the DUT and not the Output Buffer for Indirect. 
				EVB.Set_DUT_To_I2C_Mode(SignalState.Logic0, SignalState.Logic0);
				EVB.DUT_Command_Mode = DUTCommandMode.MCU;
			}
			else
			{
				if (EVB.Is_SPI_Indirect_Based)
				{
					EVB.Set_DUT_To_SPI_Bridged_Mode (); // Standard command on Bridged bases EVBs
					EVB.Set_SPI_Speed (500000.0);
				}
				else
				{
					EVB.Set_DUT_To_SPI_Mode (SPIMode.Supports_HIRZ); // An EVB customized to support Field Programming but also test using SPI as well.
				}
			}
		}
		private void Configure_Supply (int supply_index, double supply_voltage, bool enable)
		{
			if (enable)
			{
				EVB.Set_Output_Regulator_Level (supply_index, supply_voltage);
				EVB.Set_Output_Regulator_Enable (supply_index, true);
			}
			else
			{
				EVB.Set_Output_Regulator_Enable (supply_index, false);
			}
		}
	}
}
