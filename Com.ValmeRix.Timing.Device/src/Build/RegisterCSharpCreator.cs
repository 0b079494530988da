/*
 * Generates a C# source file that declares one enum, whose members are the setting names read from
 * one or more XML regmap files. Each file is loaded through SerializableStructCache, and its
 * settings are grouped by name. Within a group, each entry is keyed by the file name with its
 * extension and the text "RegmapData" removed. Every enum member is preceded by a region of
 * wrapped comments. These say which files define the setting (only when more than one file is
 * given), then give its description and its type summary, split by file wherever the files
 * disagree.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Build {
   public class RegisterCSharpCreator {
      public class Options {
         public string Created_Type_Prefix;

         /// <summary>
         /// The path to the C# file to create.
         /// </summary>
         public string Csharp_Outfile;

         /// <summary>
         /// The paths to the XML regmap files. Passing several files lets the generated
         /// summaries distinguish register fields that differ between the regmaps.
         /// </summary>
         public IEnumerable<string> Xml_Regmap_Infiles;
      }

      public static void Create(Options opts) {
         if (String.IsNullOrWhiteSpace(opts.Created_Type_Prefix) ||
            String.IsNullOrWhiteSpace(opts.Csharp_Outfile))
            throw new Exception("Must sep created name / movedCsharpment class");

         if (opts.Xml_Regmap_Infiles.Count() == 0)
            throw new Exception("Must specify at least one xml path");

         DLog.Header("C# Generation of {0}", 
            opts.Created_Type_Prefix, opts.Csharp_Outfile, opts.Xml_Regmap_Infiles.ToString(", "));
         // The enum name is the prefix plus "Filed", so the prefix "Abc" gives "AbcFiled".
         var createdName = (opts.Created_Type_Prefix + "Filed");

         // Load all xmls
         var regmaps = new Dictionary<string, Dictionary<string, TypeAndDescription>>();
         var serRegmap = new SerializableStructCache<StandardRegmapData>(false);

         foreach (var xmlPath in opts.Xml_Regmap_Infiles) {
            var createdTypeSansFirmware =
               Path.GetFileNameWithoutExtension(xmlPath).Replace("RegmapData", "");

            foreach (var setting in serRegmap.Serialize(xmlPath).Settings) {
               if (!regmaps.ContainsKey(setting.Name))
                  regmaps[setting.Name] = new Dictionary<string, TypeAndDescription>();
               // If a file holds the same setting name twice, the later setting overwrites the
               // earlier one. Two paths whose stripped file names match also share one key.
               regmaps[setting.Name][createdTypeSansFirmware] = new TypeAndDescription(setting);
            }
         }

         using (StreamWriter outfile = File.CreateText(opts.Csharp_Outfile)) {

            outfile.WriteLine("using Com.ValmeRix.Timing.Device.API;");
            outfile.WriteLine();
            outfile.WriteLine();
            outfile.WriteLine("namespace Com.ValmeRix.Timing.Device.API {");
            outfile.WriteLine("public enum " + createdName);
            outfile.WriteLine("{");

            foreach (var entry in regmaps) {
               string name = entry.Key;
               Dictionary<string,TypeAndDescription> dict = entry.Value;
      
               outfile.WriteLine("\n        #region");
               if (opts.Xml_Regmap_Infiles.Count() > 1) {
                  // The count comparison means a setting found in every file gets the fixed
                  // phrase. Otherwise the matching file keys are listed: with files A, B and C and
                  // a setting only in A and C, this writes "This register is available for A, C".
                  string idents = dict.Count() == opts.Xml_Regmap_Infiles.Count() 
                     ? "all Si538xx/Si539xx" 
                     : dict.Keys.ToString(", ");
                  outfile.WriteLine(AddTab("This register is available for " + idents));
               }

               outfile.WriteLine(Summary(dict, o => o.Desc));
               outfile.WriteLine(Summary(dict, o => o.Type));
               outfile.WriteLine("#endregion");
               // The trailing comma is legal after every enum member in C#, including the last
               // one.
               outfile.WriteLine(name + ", ");
               outfile.WriteLine();
            }

            outfile.WriteLine("}");
            outfile.WriteLine("}");

         }
      }

      /// <summary>
      /// Applies the selector to each file's entry and removes duplicate values. If more than one
      /// value is left, it writes one comment line per value, naming the file keys that produce it.
      /// </summary>
      private static string Summary(Dictionary<string, TypeAndDescription> tags, Func<TypeAndDescription, string> type) {
         var types = tags.Values.Select(type).Distinct();
         if (types.Count() > 1) {
            // "G1" => Read
            //  [All] => Write
            var typesSplit = new PelsaRel<string>();
            foreach (var uniqueType in types) {
               var identsPerType = tags.Where(o => type(o.Value) == uniqueType).Select(o => o.Key).ToString(", ");
               typesSplit.Add(AddTab(identsPerType + " => " + uniqueType));
            }
            return typesSplit.ToString(Environment.NewLine);
         } else {
            // Reached with a single file, or when all files give the same value, so only one
            // comment without file keys is written.
            return AddTab(types.First());
         }
      }

      private struct TypeAndDescription {
         public string Type, Desc;

         public TypeAndDescription(StandardRegmapSetting setting) {
            // Type joins the setting's type label, its location label, its bit count with the word
            // "bit", its byte count and its NVM label into one line.
            Type = string.Format("{0}, {1}, {2}, num_bytes = {3} {4},",
               setting.Type_Label(false), setting.Location_Label(), setting.Num_Bits,
               setting.Num_Bits.Plural("bit", false), setting.Num_Bytes.Plural("byte", true),
               setting.NVM_Type_Label());
            Desc = setting.Description;
         }
      }

      private static string AddTab(string str) {
         return ("/* " + str.RemoveNewlines() + " */").Word_Wrap("", 100);
      }
   }
}
