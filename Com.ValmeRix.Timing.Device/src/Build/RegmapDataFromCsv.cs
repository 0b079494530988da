using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Data;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Build {
   /// <summary>
   /// This class converts a combined regmap CSV file into the XML regmap format.
   /// </summary>
   public class RegmapDataFromCsv {

      #region Options class

      public class Options {
         /// <summary>
         /// The input path to a CSV file holding the combined regmap.
         /// </summary>
         public string Input_Csv_File_Path { get; set; }

         public string Remove_Csv_File_Path { get; set; }

         public string Input_Xml_File_Path { get; set; }

         /// <summary>
         /// The output path to where the combined regmap XML is written.
         /// </summary>
         public string Output_Xml_File_Path { get; set; }

         public string Replace_In_Chip {
            get;
            set;
         }

         public string Chip_Name { get; set; }
      }
      #endregion Options class

      #region Public interface

      public static void Parse_Csv(Options opts) {
         StandardRegmapData regmap = null;

         // Parse a new file
         List<List<string>> parsedCsv;
         using (System.IO.TextReader reader = new System.IO.StreamReader(opts.Input_Csv_File_Path))
            parsedCsv = Parse_Csv(reader);

         regmap = Create_Regmap(parsedCsv, opts);

         // Serialize the combined regmap
         XmlSerializer ser = new XmlSerializer(typeof(StandardRegmapData));
         using (var file = System.IO.File.Create(opts.Output_Xml_File_Path)) {
            ser.Serialize(file, regmap);
         }                                                                    
      }
      #endregion Public interface

      #region Private interface
      private static StandardRegmapData Create_Regmap(List<List<string>> rows, Options opts) {
         var regmap = new StandardRegmapData();
         regmap.Settings = new List<StandardRegmapSetting>();

         // How many bits are used to represent the current field
         int currentFieldOffset = 0;

         int parsedRegisterAddress = 0;

         // Current bit position within the current register
         int currentRegisterBit = 8;

         int currentRegisterMSB = Int32.MaxValue;

         int currentRegisterOffset = Int32.MaxValue;

         var fieldRegisterOffsets = new Dictionary<StandardRegmapRegister, int>();
         StandardRegmapSetting currentField = null;
         StandardRegmapRegister currentRegister = null;

         string currentFieldName = string.Empty;

         var R = new Regex("^-|[^a-zA-Z0-9_]", RegexOptions.IgnoreCase);

         // The first row is a header.
         foreach (var row in rows.Skip(1)) {
            // There are an extraordinary amount of lines in some cfgs (comes from an excel sheet, poor input data)
            if (row.Count < 8)
               continue;

            bool newFieldJustCreated = false;

            // Find out whether the current row defines a new register field.
            string fieldName = row[5];

            string csvRegisterString = row[0];
            string readOnly = row[6].Trim();

            // Create a new field if a name is defined in the field name column.
            if (!string.IsNullOrWhiteSpace(row[5])) {

               // Finish processing the current field - Create all the items that can only be created after
               //  having read out the complete field
               if (currentField != null) {
                  // The bit count equals the number of rows read since the field began, one row
                  // per bit.
                  currentField.Num_Bits = currentFieldOffset;
                  foreach (var reg in currentField.Registers) {
                     int lastRegOffset;
                     fieldRegisterOffsets.TryGetValue(reg, out lastRegOffset);
                     // LSB is the field bit count minus the offset recorded when this register was
                     // finished; an offset of 0 gives LSB 0. Example: an 8-bit field with a
                     // register finished at offset 3 gives LSB 5.
                     reg.LSB = Convert.ToByte(lastRegOffset == 0 ? 0 : currentFieldOffset - lastRegOffset);
                  }
               }

               // Begin Initialization
               currentFieldName = fieldName.Trim();

               // Replace unsupported characters
               currentFieldName = R.Replace(currentFieldName, "").ToUpper();

               currentField = new StandardRegmapSetting() {
                  Description = row[7],
                  Name = currentFieldName,
                  Is_Read_Only = readOnly == "R/O",
                  Registers = new List<StandardRegmapRegister>()
               };

               regmap.Settings.Add(currentField);
               newFieldJustCreated = true;
            }

            if (!string.IsNullOrWhiteSpace(row[0]) || newFieldJustCreated) {

               // Finalize the previous register. The mask covers the bits from the MSB
               //  down to the current bit.
               if (currentRegister != null) {
                  // The mask spans bits currentRegisterBit up to currentRegisterMSB. Example: MSB
                  // 7 and bit 4 give 256 - 16 = 240.
                  currentRegister.Mask = Convert.ToByte(Math.Pow(2, currentRegisterMSB + 1) - Math.Pow(2, currentRegisterBit));
                  currentRegister.Start_Bit = Convert.ToByte(currentRegisterBit);
                  // Add throws if the same register object is finished twice.
                  fieldRegisterOffsets.Add(currentRegister, currentFieldOffset);
               }

               // Default the mask if it is a new field
               if ((!string.IsNullOrWhiteSpace(row[0]) && newFieldJustCreated) ||
                   (!string.IsNullOrWhiteSpace(row[0]))) {
                  // An address in column 0 starts a new register byte at bit 7; without one, the
                  // field continues in the previous register from the current bit.
                  currentRegisterBit = 8;
               }

               currentRegisterMSB = currentRegisterBit - 1;

               uint currentRegisterAddress = 0;
               // Grab the register address if it is defined - requires no column checks
               if (!string.IsNullOrWhiteSpace(row[0])) {
                  // An unparsable address becomes 0.
                  currentRegisterAddress = (uint)(int.TryParse(row[0].Trim(), out parsedRegisterAddress) ? parsedRegisterAddress : 0);
               } else {
                  // With no address, the previous register's address is reused, so a new field on
                  // a row with an empty column 0 needs a register already created, or this throws.
                  currentRegisterAddress = currentRegister.Addr;
               }

               currentRegister = new StandardRegmapRegister() {
                  Addr = currentRegisterAddress,
               };
               currentField.Registers.Add(currentRegister);
            }

            // This runs after the register block so the offsets count from the field's first row.
            if (!string.IsNullOrWhiteSpace(row[5])) {
               currentFieldOffset = 0;
               currentRegisterOffset = 0;
            }

            currentRegisterOffset++;
            // Each row is one bit, counting down from bit 7.
            currentRegisterBit--;
            currentFieldOffset++;
         }

         if (currentField != null) {
            currentField.Num_Bits = currentFieldOffset;
            foreach (var reg in currentField.Registers) {
               int lastRegOffset;
               fieldRegisterOffsets.TryGetValue(reg, out lastRegOffset);
               reg.LSB = Convert.ToByte(lastRegOffset == 0 ? 0 : currentFieldOffset - lastRegOffset);
            }
         }
         if (currentRegister != null) {
            currentRegister.Mask = Convert.ToByte(Math.Pow(2, currentRegisterMSB + 1) - Math.Pow(2, currentRegisterBit));
            currentRegister.Start_Bit = Convert.ToByte(currentRegisterBit);
         }

         return regmap;
      }

      // This method does not handle escaped double quotes; all double quotes are removed
      // from the values, and newlines inside quoted values become spaces.
      private static List<List<string>> Parse_Csv(System.IO.TextReader reader) {
         var list = new List<List<string>>();
         var parsedRow = new List<string>();
         bool quotedBlock = false;
         var sb = new StringBuilder();
         long paginationCounter = 0;
         int numCommaRows = 0;
         // Reads one character at a time; a quote toggles quoted mode, and commas and newlines
         // inside quotes are not separators.
         while (reader.Peek() != -1) {
            paginationCounter++;
            char c = Convert.ToChar(reader.Read());

            // Recognize quoting
            if (c == '"')
               quotedBlock = !quotedBlock;

            // Valid comma separator
            if (c == ',' && !quotedBlock) {
               parsedRow.Add(sb.ToString().Trim());
               sb.Length = 0;
            }
            // Valid End of line
            else if (c == '\n' && !quotedBlock) {
               parsedRow.Add(sb.ToString().Trim());
               sb.Length = 0;
               list.Add(parsedRow);
               numCommaRows++;
               parsedRow = new List<string>();
            } else if (c == '"' || c == '\r')
               continue;
            else
               sb.Append((c == '\n') ? ' ' : c);
         }

         // The trailing text is always added as a last row, so a file ending in a newline yields a
         // final row with one empty value, which Create_Regmap skips because it has fewer than 8
         // columns.
         parsedRow.Add(sb.ToString().Trim());
         list.Add(parsedRow);
         return list;
      }

      #endregion Private interface
   }
}
