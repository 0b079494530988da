using System;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
	/// <summary>
	/// Reaches the DUT's SPI port through the board's MCU: paged register reads and writes, and raw
	/// transfers to the DUT's bootloader while it is in bootloader mode.
	/// </summary>
	public class BridgedSPIHelper
	{
		private readonly CommonMCU1 MCU;

		public BridgedSPIHelper(CommonMCU1 mcu)
		{
			this.MCU = mcu;
		}

		public byte[] Read(UInt16 address, byte count)
		{
			return MCU.Reg_Read_Via_SPI(address, count);
		}

		public void Write(UInt16 address, params byte[] data)
		{
			MCU.Reg_Write_Via_SPI(address, data);
		}

		/// <summary>
		/// A boot block goes to the bootloader as it is, with no register addressing.
		/// </summary>
		public void Write_To_Bootloader(byte[] block)
		{
			MCU.SPI_Transfer(block);
		}

		/// <summary>
		/// The ID sequence is clocked out, then as many bytes again are clocked in; a DUT in
		/// bootloader mode answers with the same sequence.
		/// </summary>
		public bool Is_Bootloader_Ready(byte[] id_sequence)
		{
			var rx = MCU.SPI_Transfer(id_sequence.Concat(new byte[id_sequence.Length]).ToArray());
			return rx != null && rx.Skip(id_sequence.Length).SequenceEqual(id_sequence);
		}
	}
}
