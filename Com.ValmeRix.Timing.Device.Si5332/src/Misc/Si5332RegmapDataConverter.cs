/*
 * Builds the Si5332 register-map XML from two kinds of input. Convert runs each source file
 * through an XSLT into a temporary file, strips the per-register Settings elements, deserializes
 * the result, tags every setting with a register type chosen from the file name, and serializes
 * the merged list. Add_Settings_From_CSV instead edits one existing map: it strips the same
 * elements, drops settings named in a removal CSV, appends settings parsed from another CSV, then
 * sorts and writes the result. An XmlSerializer for Si5332RegmapData does all the reading and
 * writing.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using System.Xml.Serialization;
namespace Com.ValmeRix.Timing.Device.Si5332.Misc
{
    public static class Si5332RegmapDataConverter
    {
        /// <summary>
        /// Settings are appended in the order the input files are given. The output file is created
        /// only after every input has converted, so an exception on any input leaves no output
        /// written.
        /// </summary>
        public static void Convert(string xslt_file, string output_file, params string[] input_files)
        {
			Console.WriteLine("XSLT File = " + xslt_file);
			Console.WriteLine("Output File = " + output_file);
			foreach (string f in input_files)
			{
				Console.WriteLine("Input File = " + f);
			}

			Si5332RegmapData result = new Si5332RegmapData();			
            result.Settings = new List<Si5332RegmapSetting>();
            
            var serializer = new XmlSerializer(typeof(Si5332RegmapData));
            foreach (string f in input_files)
            {
                // Each input gets its own temporary file, which is transformed, rewritten by
                // Remove_Description_Elements and then read back.
                string tempfile = Path.GetTempFileName();
                Console.WriteLine("Converting {0}", f);
                BuildUtils.Xslt(xslt_file, f, tempfile);
                // This must run before deserialization, because it rewrites the temp file in
                // place, dropping the Register/Settings nodes.
                Remove_Description_Elements(tempfile);
                            
                using (FileStream fs = File.OpenRead(tempfile))
                {
                    // The type comes only from the input path: a path containing "_SF" gives
                    // SF_Reg, one containing "_X_" gives X_Reg, and any other gives C2. "_SF" is
                    // tested first, so a path with both is SF_Reg.
                    var register_type = Si5332RegmapSetting.RegisterType.C2;
                    if (f.Contains("_SF"))
                        register_type = Si5332RegmapSetting.RegisterType.SF_Reg;
                    else if(f.Contains("_X_"))
                        register_type = Si5332RegmapSetting.RegisterType.X_Reg;

                    var dataFile = (Si5332RegmapData)serializer.Deserialize(fs);
                    foreach (Si5332RegmapSetting v in dataFile.Settings)
                    {
                        // This overwrites whatever register type the deserialized setting carried.
                        v.Register_Type = register_type;
                        result.Settings.Add(v);
                    }
                }

            }

            using (FileStream fs = File.Create(output_file))
            {
                serializer.Serialize(fs, result);
            }
            
            
        }


		/// <summary>
		/// Paths used by Add_Settings_From_CSV: the CSV of settings to add, the CSV of names to
		/// remove, the register-map XML to read, and the XML to write.
		/// </summary>
		public class Options
		{
			public string Input_Csv_File_Path { get; set; }
			public string Remove_Csv_File_Path { get; set; }
			public string Input_Xml_File_Path { get; set; }
			public string Output_Xml_File_Path { get; set; }

		}
		/// <summary>
		/// The order matters. The input XML is stripped and saved before it is loaded. Removal runs
		/// before the CSV additions, so a name that is both removed and added survives as the CSV
		/// version.
		/// </summary>
		public static void Add_Settings_From_CSV(Options opts)
        {
			var serializer = new XmlSerializer(typeof(Si5332RegmapData));
			// This overwrites the file at Input_Xml_File_Path on disk rather than working on a
			// copy.
			Remove_Description_Elements(opts);
			
			Console.WriteLine("Loading XML File = " + opts.Input_Xml_File_Path);
            Si5332RegmapData regmap;
            using (FileStream fs = File.OpenRead(opts.Input_Xml_File_Path))
            {
                regmap = (Si5332RegmapData)serializer.Deserialize(fs);
            }


            //force names to be all upper case
            foreach(var setting in regmap.Settings)
            {
                setting.Name = setting.Name.ToUpper();
            }

            Remove_Csv_Settings(regmap, opts);

            using (TextReader tr = new StreamReader(opts.Input_Csv_File_Path))
            {
                var csv_settings = Read_Si5332_Csv_Settings(tr);
                foreach(var setting in csv_settings)
                {
                    regmap.Settings.Add(setting);
                }
            }


            // This is repeated because settings read from the CSV were only trimmed, not
            // upper-cased.
            regmap.Settings.ForEach(setting => setting.Name = setting.Name.ToUpper());


			// Sorts by register type enum order, then by the address of each setting's first
			// register, and a setting with no registers sorts as address 0. For example, two X_Reg
			// settings at 0x20 and 0x05 come out with 0x05 first.
			regmap.Settings = regmap.Settings
				.OrderBy(setting => setting.Register_Type)
				.ThenBy(setting => setting.Registers != null && setting.Registers.Count > 0 ? setting.Registers[0].Addr : 0)
				.ToList();

			serializer = new XmlSerializer(typeof(Si5332RegmapData));
			using (FileStream fs = File.Create(opts.Output_Xml_File_Path))
			{
				serializer.Serialize(fs, regmap);
			}
		}

		/// <summary>
		/// Deletes every Settings element matched by Project/RegMap/Register/Settings, with Project
		/// at any depth, and saves back to the same path. The Field values of removed nodes are
		/// only logged to the console, and nothing is logged when none was removed.
		/// </summary>
		private static void Remove_Description_Elements(string filePath)
		{
            var removed_names = new List<string>();

			var doc = new XmlDocument();
			doc.Load(filePath);
			foreach (XmlNode node in doc.SelectNodes("//Project/RegMap/Register/Settings"))
            {
                if (node.ParentNode != null)
                {
                    var attr = node.Attributes["Field"];
                    if (attr != null)
                        removed_names.Add(attr.Value);

                    XmlNode removedNode = node.ParentNode.RemoveChild(node);               
                }

            }

            if (removed_names.Any())
            {
                Console.WriteLine($"Removing {Path.GetFileName(filePath)}");
                foreach(var removed_name in removed_names)
                {
                    Console.WriteLine(removed_name);
                }
            }
			doc.Save(filePath);
		}

        /// <summary>
        /// This does the same removal as the path overload, but on Input_Xml_File_Path. The removed
        /// Field names are written one per line to RemovedSettings.txt in the settings CSV's
        /// folder. No file is written when nothing was removed, so an older one stays in place.
        /// </summary>
        private static void Remove_Description_Elements(Options opts)
        {
			var removed_names = new List<string>();

			var doc = new XmlDocument();
			doc.Load(opts.Input_Xml_File_Path);
			foreach(XmlNode node in doc.SelectNodes("//Project/RegMap/Register/Settings"))
			{
				if (node.ParentNode != null)
				{
					var attr = node.Attributes["Field"];
					if (attr != null)
						removed_names.Add(attr.Value);
					XmlNode removedNode = node.ParentNode.RemoveChild(node);
				}
			}

			doc.Save(opts.Input_Xml_File_Path);

            var parent_dir = Path.GetDirectoryName(opts.Input_Csv_File_Path);
            if (removed_names.Any())
            {
                File.WriteAllLines(Path.Combine(parent_dir, "RemovedSettings.txt"), removed_names);
            }
		}

        /// <summary>
        /// Every cell of every row, the first row included, is taken as a setting name. Matching
        /// trims the cell and compares both sides upper-cased, and each setting with that name is
        /// removed. A cell that names no setting removes nothing.
        /// </summary>
        private static void Remove_Csv_Settings(Si5332RegmapData data, Options opts)
		{
			//Remove Settings in the CSV
			using (TextReader tr = new StreamReader(opts.Remove_Csv_File_Path))
			{
				foreach (var row in tr.ReadRows())
				{
					foreach (var old_setting_name in row)
					{
						var removed_count = data.Settings.RemoveAll(setting => setting.Name.ToUpper() == old_setting_name.Trim().ToUpper());
					}
				}
			}
		}

		/// <summary>
		/// Columns used: 0 is the name, 1 the hex start address with an optional 0x prefix, 2 the
		/// start bit in the first register, 3 the total bit count, and 5 and 6 hold an X for
		/// read-only and self-clearing. The first row is skipped as headers and empty rows are
		/// ignored. Every setting made here is typed X_Reg.
		/// </summary>
		private static List<Si5332RegmapSetting> Read_Si5332_Csv_Settings(TextReader tr)
        {
            var settings = new List<Si5332RegmapSetting>();
            
            //Skip the headers
            foreach(List<string> row in tr.ReadRows().Skip(1))
            {
                if(row.Any())
                {
                    //The row has some data
                    if (row.Count >= 2)
                    {
                        int reg_msb = int.Parse(row[3]);
                        int num_bits_remaining = reg_msb;
                        int start_bit = int.Parse(row[2]);
                        // The register count includes start_bit, so bits pushed past a byte
                        // boundary by a nonzero start bit still get a register.
                        int num_registers = (int) Math.Ceiling((start_bit + reg_msb) / 8.0);
                        bool is_read_only = row[5].Trim() == "X";
                        bool is_self_clearing = row[6].Trim() == "X";
                        var newSetting = new Si5332RegmapSetting()
                        {
                            Name = row[0].Trim(),
                            Registers = new List<Si5332RegmapRegister>(),
                            Num_Bits = reg_msb,
                            Is_Read_Only = is_read_only,
                            Is_Self_Clearing = is_self_clearing,
                            Register_Type = Si5332RegmapSetting.RegisterType.X_Reg
                        };

                        uint start_address = uint.Parse(row[1].Trim().Replace("0x",""),NumberStyles.HexNumber);
                        // Each pass covers one byte register, from start_bit up to bit 7 or the
                        // last remaining bit. For example, start bit 6 with 5 bits gives 2
                        // registers. The first, at the start address, has LSB 0 and mask 0xC0
                        // (bits 6-7), which leaves 3 bits. The second, at address+1, has LSB 2 and
                        // mask 0x07.
                        for (uint i = 0; i < num_registers; i++)
                        {
                            var newRegister = new Si5332RegmapRegister()
                            {
                                Addr = start_address + i,
                                Start_Bit = (byte)start_bit,
                            };
                            // LSB is the index, within the setting's value, of the lowest bit this
                            // register holds, which equals the number of bits already placed.
                            int temp = reg_msb - num_bits_remaining;
                            if (temp < 0)
                                temp = 0;
                            newRegister.LSB = (byte) temp;
                            int end_bit = start_bit + num_bits_remaining;
                            if (end_bit > 8)
                                end_bit = 8;
                            // The mask sets bits start_bit through end_bit-1, so start 0 with end
                            // 8 gives 255.
                            int temp2 = (int)Math.Pow(2, end_bit) - (int)Math.Pow(2, start_bit);
                            newRegister.Mask = (byte)temp2;
                            newSetting.Registers.Add(newRegister);
                            num_bits_remaining -= end_bit - start_bit;
                           
                            // Only the first register starts mid-byte; later ones begin at bit 0.
                            start_bit = 0;
                        }
                        settings.Add(newSetting);
                    }
                }
            }
            return settings;
        }
        
    }
}
