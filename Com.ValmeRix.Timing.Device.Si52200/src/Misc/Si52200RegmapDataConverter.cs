/*
 * Reads a CSV register table and writes it out as an XML regmap. Each row becomes a setting whose
 * registers carry an address, start bit, LSB and mask. Rows with a marked name that belong to the
 * same run are then merged into one combined setting. Convert calls Parse, which builds the rows,
 * calls CollapseNonAlignedBitfieldSettings, strips the marker and sorts. Convert refuses to
 * serialize if any setting name appears more than once.
 */
using Com.ValmeRix.Timing.Device.Si52200.IO;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using A;

namespace Com.ValmeRix.Timing.Device.Si52200.Misc
{
	/// <summary>
	/// This class serves to convert the regmap from the analog Google spreadsheet to an xml file representation.
	/// </summary>
	public static partial class Si52200RegmapDataConverter
	{
		/// <summary>
		/// Converts a csv downloaded from analog's google spreadsheet to an xml representation of the device's regmap.
		/// </summary>
		public static void Convert(string input_csv, string output_file)
		{
			using (StreamReader reader = new StreamReader(input_csv))
			{
				// The output file is created and truncated before parsing, so a parse failure or a
				// duplicate-name exception leaves it empty.
				using (FileStream writer = File.Create(output_file))
				{
					List<Si52200RegmapSetting> settings = Parse(reader);

					// Any name shared by two or more settings forms a group here; every such group
					// is printed before the single exception below.
					var grouped_settings = settings.GroupBy(item => item.Name).Where(grouping => grouping.Count() > 1);

					foreach (var grouping in grouped_settings)
					{
						Console.WriteLine(Ti.xzLEk5YxMTQ + grouping.Key);

						foreach (var grouped_setting in grouping)
						{
							Console.WriteLine(Ti.xzLEk5YxMTk, grouped_setting.Start_Addr, grouped_setting.End_Addr);
						}

						Console.WriteLine();
					}

					if (grouped_settings.Any())
					{
						throw new Exception(Ti.xzLEk5YxODg);
					}

                    Si52200RegmapData regmap = new Si52200RegmapData
                    {
                        Settings = settings
                    };

                    var regmap_type = typeof(Si52200RegmapData);
                    XmlSerializer serializer = new XmlSerializer(regmap_type);

                    serializer.Serialize(writer, regmap);
				}
			}
		}

		#region Private Functions

		private static List<Si52200RegmapSetting> Parse(TextReader reader)
		{
			List<Si52200RegmapSetting> retVal = new List<Si52200RegmapSetting>();

			IEnumerable<List<string>> csv_lines = CSVParser.AllLines(reader);

			Regex name_length_suffix = new Regex(Ti.xzLEk5YxOTE);
			Regex name_length_suffix_2 = new Regex(Ti.xzLEk5YxOTg);

			// The first row is the header; rows with only one field are skipped as blank.
			foreach (var csv_line in csv_lines.Skip(1))
			{
				if (csv_line.Count == 1)
				{
					continue;
				}

				int num_bits = int.Parse(csv_line[3]);
				int remaining_bits = num_bits;

				int start_bit = int.Parse(csv_line[2]);

				// Registers are sized from the bit count alone, for example 12 bits gives
				// Ceiling(1.5) = 2 consecutive addresses.
				int num_addresses = (int)Math.Ceiling((double)num_bits / 8);

				bool read_only = csv_line[5].Trim() == Ti.xzLEk5Yxkw8;
				bool self_clear = csv_line[6].Trim() == Ti.xzLEk5Yxkw8;

				string name = csv_line[0].Trim();

				// The prefix marks rows for CollapseNonAlignedBitfieldSettings and is removed
				// again once collapsing is done.
				if (name_length_suffix.IsMatch(name))
				{
					name = Read_Only_Suffix + name;
				}

				name = name.Replace(Ti.xzLEk5YxODM, Ti.xzLEk5YxOTk);
				name = name_length_suffix.Replace(name, "");
				name = name_length_suffix_2.Replace(name, "");
				name = name.Replace(Ti.xzLEk5Yxkxn, Ti.xzLEk5YxOTk);

				name = name.ToUpper();

				// Rows whose cleaned name contains either of these texts are dropped entirely.
				if (name.IndexOf(Ti.xzLEk5Yxlws, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					continue;
				}

				if (name.IndexOf(Ti.xzLEk5Yxlx0, StringComparison.OrdinalIgnoreCase) >= 0)
				{
					continue;
				}

				var current_setting = new Si52200RegmapSetting
				{
					Name = name,
					Registers = new List<Si52200RegmapRegister>(),
					Num_Bits = num_bits,
					Is_Read_Only = read_only,
					Is_Self_Clearing = self_clear
				};

				for (uint address_offset = 0; address_offset < num_addresses; address_offset++)
				{
					var current_reg = new Si52200RegmapRegister();

					current_reg.Addr = uint.Parse(csv_line[1]) + address_offset;
					current_reg.Start_Bit = (byte)start_bit;

					// LSB is counted from the top of the field, for example 12 bits gives 4 at
					// offset 0 and 12-16 = -4, clamped to 0, at offset 1.
					int lsb = num_bits - (8 * ((int)address_offset + 1));

					lsb = lsb < 0 ? 0 : lsb;

					current_reg.LSB = (byte)lsb;

					int num_bits_in_mask = start_bit + remaining_bits;

					if (num_bits_in_mask > 8)
					{
						num_bits_in_mask = 8;
					}

					// For example, start bit 3 with 4 remaining bits gives 2^7 - 2^3 = 120 (0x78);
					// each later register starts at bit 0 and is capped at 8 bits.
					int mask = (int)Math.Pow(2, num_bits_in_mask) - (int)Math.Pow(2, start_bit);

					current_reg.Mask = (byte)mask;

					current_setting.Registers.Add(current_reg);

					remaining_bits -= 8;
					start_bit = 0;
				}

				retVal.Add(current_setting);
			}

			retVal = CollapseNonAlignedBitfieldSettings(retVal);

            retVal.ForEach(item => item.Name = item.Name.Replace(Read_Only_Suffix, ""));

            // Sorting reads the first register, so every setting needs at least one register,
            // which means Num_Bits must be above zero.
            retVal = retVal.OrderBy(setting => setting.Registers.First().Addr).ThenBy(setting => setting.Registers.First().Start_Bit).ToList();

            return retVal;
		}

		private static List<Si52200RegmapSetting> CollapseNonAlignedBitfieldSettings(List<Si52200RegmapSetting> settings)
		{
			// Works on a copy, so the original member settings stay in the list and combined
			// settings are appended.
			List<Si52200RegmapSetting> retVal = settings.ToList();

			Regex generic_suffix = new Regex(Ti.xzLEk5YxOTQ);

			string current_name = null;
			List<Si52200RegmapSetting> current_bitfields = null;
			uint potential_start_address = 0x0;
			byte start_bit_for_setting = 0;

			// The extra pass with a null setting closes any group still open at the end.
			for (int i = 0; i <= settings.Count; i++)
			{
				Si52200RegmapSetting setting = i < settings.Count ? settings[i] : null;

				if (string.IsNullOrEmpty(current_name))
				{
					if (setting == null)
					{
						break;
					}

					var generic_suffix_match = generic_suffix.Match(setting.Name);

					if (setting.Name.StartsWith(Read_Only_Suffix) && generic_suffix_match.Success)
					{
						current_name = generic_suffix.Replace(setting.Name, "");
						current_bitfields = new List<Si52200RegmapSetting>();
					}
					else
					{
						continue;
					}
				}

				// Membership is a substring test on the base name; the group keeps the last
				// register address and start bit of its latest member.
				if (setting != null && setting.Name.Contains(current_name))
				{
					current_bitfields.Add(setting);
					potential_start_address = setting.Registers.Last().Addr;
					start_bit_for_setting = setting.Registers.Last().Start_Bit;
				}
				else
				{
					// Only runs of two or more members are combined.
					if (current_bitfields.Count() > 1)
					{
						var combined = new Si52200RegmapSetting { Name = current_name };
						combined.Num_Bits = current_bitfields.Sum(item => item.Num_Bits);

						byte start_bit = start_bit_for_setting;
						byte current_bit = start_bit_for_setting;

                        uint current_addr = potential_start_address;
                        int num_bits_from_previous_register = 0;

						// A register is emitted at each byte top or at the final bit, moving to
						// the next lower address. For example, start bit 6 with 4 bits gives mask
						// 192 and LSB 0 at address A, then mask 3 and LSB 2 at A-1.
						for (uint num_bits_used = 0; num_bits_used < combined.Num_Bits; num_bits_used++)
						{
							if (((current_bit + 1) % 8 == 0) || ((uint)(num_bits_used + 1) == combined.Num_Bits))
							{
								double mask = Math.Pow(2, current_bit + 1) - Math.Pow(2, start_bit % 8);

                                Si52200RegmapRegister new_register = new Si52200RegmapRegister();

								new_register.Addr = current_addr;
								new_register.Start_Bit = start_bit;
								new_register.Mask = (byte)mask;
								new_register.LSB = (byte)num_bits_from_previous_register;

								if (combined.Registers == null)
								{
									combined.Registers = new List<Si52200RegmapRegister>();
                                }

								combined.Registers.Add(new_register);

								current_addr--;
								start_bit = 0;

								num_bits_from_previous_register = (byte)(num_bits_used + 1);
                            }

							current_bit = (byte)((current_bit + 1) % 8);
						}

						if (combined.Name.EndsWith(Ti.xzLEk5YxOTk))
						{
							combined.Name = combined.Name.Remove(combined.Name.Length - 1, 1);
						}

						retVal.Add(combined);
					}

					// Steps back so the row that ended the group is checked again as the start of
					// a new one.
					i--;
					current_name = null;
				}
			}

			return retVal;
        }

        #endregion
    }
}
