/*
 * Reads a settings script file line by line into name/value rows, then resolves each name against
 * the register map and returns the matching settings. Rows come either from a whitespace table
 * introduced by an '@' header row or from 'name = value' lines. A '#file=' marker line or the
 * header row picks which naming scheme the names follow; when neither appears, the register map's
 * customer name map decides. Before the final pass, names may be rewritten in place to the regmap
 * setting's Name, and that pass looks every row up by engineering name and throws if any name is
 * unknown.
 */
using A;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.IO
{
    public class SettingsScript
    {
        /// <summary>
        /// Filled only by Parse_File, in file order; a name that appears twice in the file yields
        /// two entries.
        /// </summary>
        public List<DUTSetting> Settings = new List<DUTSetting>();

        /// <summary>
        /// The naming scheme of the parsed names; it stays Unknown until a '#file=' line or an '@'
        /// header row sets it, and the last such line wins.
        /// </summary>
        private enum Setting_Option
        {
            Unknown,
            Regmap,
            Register
        }

        /// <summary>
        /// Name is a field of a class, so assigning it through a loop variable changes the row
        /// stored in the SSIRow list.
        /// </summary>
        private class SSRow
        {
            public string Name;
            public ulong Value;
        }

        private class SSIRow : List<SSRow>
        {
            public void Add_Row(string name, ulong value)
            {
                var newRow = new SSRow() { Name = name, Value = value };
                this.Add(newRow);
            }
        }

        /// <summary>
        /// Parses settings.script files either in the regmap version or EC version of the files.
        /// </summary>
        public static SettingsScript Parse_File(PartID part_id, IDUTRegisterMap regmap, string infile)
        {
            SettingsScript retVal = new SettingsScript();

            var ssi = new SSIRow();
            // Column-name-to-index map from the most recent '@' header row; while it is null, data
            // lines must use the 'name = value' form.
            ZGL<string, int> cols = null;
            int name_col = -1;
            int value_col = -1;

            var option = Setting_Option.Unknown;
            int line_number = 0;

            using (StreamReader file = File.OpenText(infile))
            {
                string line;
                while ((line = file.ReadLine()) != null)
                {
                    line_number += 1;
                    try
                    {
                        // One or more '#' followed by 'file=' names the script kind, matched
                        // case-insensitively; for example '##file=ec_setting.script' selects
                        // Register. Unrecognised names leave the option unchanged, but the line is
                        // still skipped.
                        Match m = Regex.Match(line, @"^#+file=(.*)$");
                        if (m.Success)
                        {
                            switch (m.Result("$1").ToLower())
                            {
                                case "settings.txt":
                                case "regmap_setting.script":
                                    option = Setting_Option.Regmap;
                                    break;
                                case "settings.script":
                                case "ec_setting.script":
                                    option = Setting_Option.Register;
                                    break;
                            }
                            continue;
                        }
                        //remove comments
                        string unquot_line = Regex.Replace(line, @"#.*$", "");
                        // Together with the line above, this cuts everything from the first '#'
                        // and then from the first '//' to the end of the line; lines left blank
                        // are skipped.
                        unquot_line = Regex.Replace(unquot_line, @"//.*$", "");

                        if (string.IsNullOrWhiteSpace(unquot_line))
                        {
                            continue;
                        }

                        // A row starting with '@' is a table header: each whitespace-separated
                        // token is mapped to its position, replacing any earlier header.
                        if (unquot_line.StartsWith("@"))
                        {
                            cols = new ZGL<string, int>();
                            var splitted = Regex.Split(unquot_line.TrimEnd(), @"\s+");
                            for (int i = 0; i < splitted.Length; i++)
                            {
                                cols[splitted[i]] = i;
                            }

                            if (!cols.ContainsKey("Value"))
                            {
                                throw new Exception("Script file missing '@Name'column");
                            }

                            // An Engineering_Name column selects Regmap, otherwise a Name column
                            // selects Register, overriding any earlier '#file=' line; a header
                            // with neither column, or without a Value column, is rejected.
                            name_col = cols.YZ("Engineering_Name", -1);
                            if (name_col >= 0)
                            {
                                option = Setting_Option.Regmap;
                            }
                            else
                            {
                                name_col = cols.YZ("Name", -1);
                                if (name_col >= 0)
                                {
                                    option = Setting_Option.Register;
                                }
                                else
                                {
                                    throw new Exception("Script file missing '@Name' or '@Engineering_Name' columns");
                                }
                            }

                            value_col = cols["Value"];
                            continue;
                        }

                        // if we have a line label, which is only available in the non-regmap version,
                        // we read in the setting values using the table format
                        if (cols != null)
                        {

                            var splitted = Regex.Split(unquot_line.TrimEnd(), @"\s+");

                            // Each data row must split into exactly as many tokens as the header
                            // has columns. Its value is parsed with ulong.Parse, so table values
                            // are decimal.
                            if (splitted.Length != cols.Count)
                            {
                                throw new Exception("Number of columns in row less than number of columns in header row");
                            }

                            var value = splitted[value_col];

                            ssi.Add_Row(splitted[name_col], ulong.Parse(value));
                            continue;

                        }
                        // otherwise we just read it in between equal signs

                        m = Regex.Match(unquot_line, @"^(\w+)\s*=\s*(.+)$");
                        // Without a table header, a line must be a word-character name, '=', then
                        // a value; for example 'PLL_M = 0x1F' gives name 'PLL_M' and value text
                        // '0x1F'.
                        if (!m.Success)
                        {
                            throw new SiUSBXp_Exception("Line must be 'tag = value'");
                        }

                        var name = m.Result("$1");
                        var value_text = m.Result("$2");

                        // An optional '0x' or '0X' is removed, so '0x1F' reaches VXK.ZF as '1F'.
                        m = Regex.Match(value_text, @"^0[xX](.*)");

                        if (m.Success)
                        {
                            value_text = m.Result("$1");
                        }

                        ulong ulongValue = VXK.ZF(value_text);
                        ssi.Add_Row(name, ulongValue);
                    }
                    catch (Exception ex)
                    {
                        // Any failure on a line, including the format errors above, is rethrown
                        // with the 1-based line number and the raw line text, so the first bad
                        // line ends the parse.
                        throw new SiUSBXp_Exception("Script file parse error at line {0} ('{1}'), {2}", line_number, line, ex.Message);
                    }

                } // while ((line = file.readLn()) != null)

            } // using (StreamReader file =...


            // if we don't know the option, then perhaps we should try to assume
            // based on whether all the names are regmap names or engineering names
            if (option == Setting_Option.Unknown)
            {
                // Reached only when no '#file=' line or header row set the option; ambiguous names
                // are collected here.
                var not_found = new PelsaRel<string>();
                if (regmap.Has_Customer_Name_Map(part_id))
                {
                    // parts that have regmap mapping, we can find out by
                    // checking whether engineering name is in the list or customer name
                    foreach (var row in ssi)
                    {
                        var saved_row = row;

                        var engineeringSetting = regmap.Find_By_Engineering_Name(saved_row.Name);
                        var customerSetting = regmap.Find_By_Customer_Name(part_id, saved_row.Name);

                        // A name found by both lookups but naming different settings is ambiguous.
                        // A name found only as a customer name, or found by both with the same
                        // setting, is rewritten to that setting's Name. A name found only as an
                        // engineering name is left as is.
                        if (((engineeringSetting != null) && (customerSetting != null)) && (engineeringSetting != customerSetting))
                        {
                            // found in both lists
                            not_found.Add(saved_row.Name);
                        }
                        else if (customerSetting != null)
                        {
                            saved_row.Name = customerSetting.Name;
                        }

                    }

                    // All ambiguous names are reported together in one exception.
                    if (not_found.Count > 0)
                    {
                        throw new Exception(
                            "The following setting names are in the engineering name regmap and are also customer names in a different setting entry: " + not_found.AZ(",") +
                            Environment.NewLine + Environment.NewLine +
                            "One possible reason for this situation is a settings file created before yet another setting was added to the regmap. " +
                            "In order to remove this ambiguity the settings file should be updated to use engineering names. " +
                            "Note that the engineering names will be the same as the customer names, unless there are additional settings like in the configurable parts." +
                            Environment.NewLine + Environment.NewLine +
                            "You may edit settings files manually," +
                            Environment.NewLine +
                            "or export the current settings to regenerate the settings file" +
                            Environment.NewLine +
                            "in the current format.");
                    }
                    // our customer name lookup was able to find the regmap
                    // assume it's the regmap version
                    option = Setting_Option.Regmap;
                }
                else
                {
                    // parts without a customer name map use the regmap version
                    option = Setting_Option.Regmap;
                }
            }


            // In Register mode every row name must resolve through the part's customer name map.
            // Each match is rewritten to the setting's Name, and all names that fail are reported
            // together before any setting is built.
            if (option == Setting_Option.Register)
            {
                //with the Design Team Register map, the setting names are a list of EC addresses
                //Check for valid addresses
                PelsaRel<string> not_found = new PelsaRel<string>();

                foreach (var row in ssi)
                {
                    var saved_row = row;
                    var customerSetting = regmap.Find_By_Customer_Name(part_id, saved_row.Name);

                    if (customerSetting == null)
                    {
                        not_found.Add(saved_row.Name);
                    }
                    else
                    {
                        saved_row.Name = customerSetting.Name;
                    }
                }

                if (not_found.Count > 0)
                {
                    throw new SiUSBXp_Exception("The following setting names were not valid registers addresses: {0}. Can not set individually setting without a valid register names.",
                                                not_found.AZ(","));
                }
            }
            
            if (option == Setting_Option.Unknown) throw new Exception("Unable to determine the format of the setting file");

            // finally, pull in loaded settings and convert them from the detected regmap or design team option to the 
            // parts current alias
            var mismatchedSettings = new PelsaRel<string>();
            // Whatever the mode, every row is now looked up by engineering name; rows rewritten
            // above carry the regmap setting's Name at this point.
            foreach (var row in ssi)
            {
                var saved_row = row;

                var customerSetting = regmap.Find_By_Engineering_Name(saved_row.Name);
                // Unknown names are collected rather than thrown at once, so the error below lists
                // all of them, and the partly filled result is never returned.
                if (customerSetting == null) {
                    // setting name exported from driver app but no longer exists in this regmap.
                    // make note of it and just skip it
                    mismatchedSettings.Add(saved_row.Name); continue; 
                }

                // Each setting keeps its regmap Name, the part's customer name from
                // regmap.Customer_Name, and the parsed value.
                var newItem = new DUTSetting { Name = customerSetting.Name, Customer_Name = regmap.Customer_Name(part_id, customerSetting.Name), Value = saved_row.Value };
                retVal.Settings.Add(newItem);

            }

            if (mismatchedSettings.Count > 0)
            {
                throw new SiUSBXp_Exception("The following settings names are not valid settings for the particular part option: {0}", mismatchedSettings.AZ(","));
            }


            // Reached only when every row resolved, so Settings holds one entry per parsed row.
            return retVal;
        }

    } // class SettingsScript


    public class SettingsScriptItem
    {
        public string Setting_Name;
        public string Value_Text;
        public ulong Value; // the parsed version of value, with hex peeled out
    }
}
