using System;
using System.Collections;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

namespace Com.ValmeRix.Timing.ProgOsc.MCUInterface
{
	/// <summary>
	/// The register-map file reader of the device-under-test classes: lines "address-valueh0x.."
	/// (decimal address, hex value before "0x"), text after "//" ignored.
	/// </summary>
	public abstract class DUTBase
	{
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
