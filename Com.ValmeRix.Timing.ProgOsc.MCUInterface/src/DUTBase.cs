using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// A device under test on the evaluation board: byte registers reached through the board's
	/// low-level control while Connected, and a register image of its own while not (offline it
	/// simulates), with settings that are bit fields over those registers. Also the register-map
	/// file reader: lines "address-value0x.." (decimal address, hex value before "0x"), text after
	/// "//" ignored.
	/// </summary>
	public abstract class DUTBase
	{
		/// <summary>One part of a setting: bits msb..lsb of a register.</summary>
		protected struct FieldPart
		{
			public byte Register, Msb, Lsb;
			public FieldPart(byte register, byte msb, byte lsb) { Register = register; Msb = msb; Lsb = lsb; }
			public int Width { get { return Msb - Lsb + 1; } }
		}

		private Com.ValmeRix.Timing.ProgOsc.LowLevelControl _control;
		private bool _connected;
		private byte _i2cAddress;
		private string _serialNumber = "";
		private readonly byte[] _registers = new byte[256];

		public byte I2CAddress { get { return _i2cAddress; } }
		public string SerialNumber { get { return _serialNumber; } }

		/// <summary>
		/// Setting it opens the board with the address and serial number given to Open; clearing
		/// it closes the board, and the register image takes over again.
		/// </summary>
		public bool Connected
		{
			get { return _connected; }
			set
			{
				if (value && !_connected)
				{
					var control = new Com.ValmeRix.Timing.ProgOsc.LowLevelControl();
					control.Open(_serialNumber, _i2cAddress);
					_control = control;
				}
				else if (!value && _control != null)
				{
					_control.Close();
					_control = null;
				}
				_connected = value;
			}
		}

		/// <summary>Keeps the board's address and serial number; connects at once when connect is set.</summary>
		public void Open(bool connect, byte i2cAddress, string serialNumber)
		{
			_i2cAddress = i2cAddress;
			_serialNumber = serialNumber ?? "";
			if (connect)
				Connected = true;
		}

		public byte ReadRegister(byte address)
		{
			if (!_connected)
				return _registers[address];
			_control.SetAddress(address);
			_registers[address] = _control.Read();
			return _registers[address];
		}

		public void WriteRegister(byte address, byte data)
		{
			if (_connected)
			{
				_control.SetAddress(address);
				_control.Write(data);
			}
			_registers[address] = data;
		}

		/// <summary>The parts are given most significant first.</summary>
		protected ulong ReadField(FieldPart[] parts)
		{
			ulong value = 0;
			foreach (FieldPart part in parts)
			{
				int reg = ReadRegister(part.Register);
				value = (value << part.Width) | (ulong)((reg >> part.Lsb) & ((1 << part.Width) - 1));
			}
			return value;
		}

		protected void WriteField(FieldPart[] parts, ulong value)
		{
			int shift = 0;
			for (int i = parts.Length - 1; i >= 0; i--)
			{
				FieldPart part = parts[i];
				int mask = ((1 << part.Width) - 1) << part.Lsb;
				int bits = (int)((value >> shift) & (ulong)((1 << part.Width) - 1)) << part.Lsb;
				// a whole register is written as it is; a part of one keeps the other bits
				int reg = part.Width == 8 ? 0 : ReadRegister(part.Register);
				WriteRegister(part.Register, (byte)((reg & ~mask) | bits));
				shift += part.Width;
			}
		}

		public static RegisterMap GenericReadRegisterMapTextFile(string fileName)
		{
			if (!File.Exists(fileName))
				throw new CommunicationException("File does not exist: " + fileName);
			return GenericReadRegisterMapTextFile(new StreamReader(fileName));
		}

		public static RegisterMap GenericReadRegisterMapTextFile(StreamReader fileStream)
		{
			ArrayList lines = new ArrayList();
			int counter = 1;
			string text = "";
			try
			{
				while ((text = fileStream.ReadLine()) != null)
				{
					lines.Add(text);
					counter++;
				}
			}
			catch (IOException ie1)
			{
				throw new CommunicationException("Cannot read text/line number " + counter.ToString() + " - \"" + text + "\". " + ie1.Message);
			}
			finally
			{
				fileStream.Close();
			}

			ArrayList addresses = new ArrayList();
			ArrayList registers = new ArrayList();
			try
			{
				for (counter = 0; counter < lines.Count; counter++)
				{
					string[] addressRegister = Regex.Split((string)lines[counter], "//");
					if (addressRegister[0].Length > 0)
					{
						string[] tmp = Regex.Split(addressRegister[0], "-");
						if (tmp.Length != 2)
							throw new CommunicationException("Register format on line " + counter.ToString() + " is incorrect: " + tmp.Length.ToString());
						addresses.Add(Int32.Parse(tmp[0]));
						int posn = tmp[1].IndexOf("0x");
						if (posn < 0)
							throw new CommunicationException("Register format is incorrect.  0x needed on line " + counter.ToString());
						registers.Add(byte.Parse(tmp[1].Substring(0, posn).Trim().TrimEnd('h', 'H'), NumberStyles.HexNumber));
					}
				}
			}
			catch (CommunicationException)
			{
				throw;
			}
			catch (Exception e1)
			{
				throw new CommunicationException("Cannot parse text/line number " + counter.ToString() + ". " + e1.Message);
			}

			RegisterMap map = new RegisterMap(false);
			for (counter = 0; counter < addresses.Count; counter++)
				map.AddRegister((byte)(int)addresses[counter], (byte)registers[counter]);
			return map;
		}
	}
}
