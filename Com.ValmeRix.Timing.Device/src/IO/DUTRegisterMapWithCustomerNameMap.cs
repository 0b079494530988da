/*
 * Adds per-part mappings between engineering setting names and customer-facing names to a register
 * map. Name_Maps holds one PartNameMap per part. A part with no entry has no customer map, so its
 * lookups fall back to the engineering name and every setting counts as shown. A derived class
 * fills Name_Maps by calling Create_Name_Map_Via_Simple_CSV_Map. The inclusion, visibility and
 * naming methods below all check Has_Customer_Name_Map first and then query that part's
 * PartNameMap.
 */
using A;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;

using System.Diagnostics.CodeAnalysis;

namespace Com.ValmeRix.Timing.Device.IO
{
    public abstract class DUTRegisterMapWithCustomerNameMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister> : DUTRegisterMap<TRegmapRevision, TSetting, TRegmapSetting, TRegmapRegister>
        where TRegmapRevision : struct
        where TSetting : struct
        where TRegmapSetting : RegmapSetting<TRegmapRegister>, new()
        where TRegmapRegister : RegmapRegister, new()
    {
        protected DUTRegisterMapWithCustomerNameMap(TRegmapRevision revision)
            : base(revision)
        {
            // Starts empty, so every part has no customer map until a CSV is loaded.
            Name_Maps = new PartToNameMap();
        }

        public class PartToNameMap : Dictionary<PartID, PartNameMap>
        {
            public PartToNameMap()
                : base()
            {
            }
        }

        /// <summary>
        /// Keeps two dictionaries that act as inverses of each other. Add overwrites both
        /// directions but leaves any earlier customer name for the same engineering name in
        /// Cust_To_Eng_Name. For example, Add("A","X") then Add("A","Y") leaves both X→A and Y→A,
        /// whereas Replace removes X→A first.
        /// </summary>
        public class PartNameMap
        {

            public readonly Dictionary<string, string> Eng_To_Cust_Name = new Dictionary<string, string>();
            public readonly Dictionary<string, string> Cust_To_Eng_Name = new Dictionary<string, string>();

            public PartNameMap()
            {
            }

            public void Add(string eng_name, string cust_name)
            {
                Eng_To_Cust_Name[eng_name] = cust_name;
                Cust_To_Eng_Name[cust_name] = eng_name;
            }

            public void Replace(string eng_name, string cust_name)
            {
                string prior_cust_name = null;
                if (Eng_To_Cust_Name.TryGetValue(eng_name, out prior_cust_name))
                {
                    Cust_To_Eng_Name.Remove(prior_cust_name);
                }
                Eng_To_Cust_Name[eng_name] = cust_name;
                Cust_To_Eng_Name[cust_name] = eng_name;
            }

            public bool Show_To_Customer(string eng_setting_name)
            {
                return Eng_To_Cust_Name.ContainsKey(eng_setting_name);
            }

            /// <summary>
            /// Returns an empty string, never null, for an unmapped name; Get_Engineering_Name
            /// behaves the same in reverse.
            /// </summary>
            public string Get_Customer_Name(string eng_setting_name)
            {
                if (false == Eng_To_Cust_Name.ContainsKey(eng_setting_name))
                {
                    return "";
                }
                return Eng_To_Cust_Name[eng_setting_name];
            }

            public string Get_Engineering_Name(string customer_setting_name)
            {
                if (false == Cust_To_Eng_Name.ContainsKey(customer_setting_name))
                {
                    return "";
                }
                return Cust_To_Eng_Name[customer_setting_name];
            }
        }
       
        public PartToNameMap Name_Maps { get; private set; }
        /// <summary>
        /// Returns true when part_id imports customer names
        /// </summary>
        /// <param name="part_id"></param>
        /// <returns></returns>
        public override bool Has_Customer_Name_Map(PartID part_id)
        {
            return Name_Maps.ContainsKey(part_id);
        }

        public bool Include_Setting(PartID part_id, string setting_name, bool customer_documented_only)
        {
            // Resolves the name through the map's indexer, so the name must belong to this
            // register map.
            return Include_Setting(part_id, this[setting_name], customer_documented_only);
        }

        /// <summary>
        /// With customer_documented_only set, a part with a name map shows only its mapped
        /// settings, and a part without one shows only User NVM settings. Without the flag every
        /// setting is included.
        /// </summary>
        public bool Include_Setting(PartID part_id, IRegmapSetting setting, bool customer_documented_only)
        {
            if (customer_documented_only)
            {
                if (Has_Customer_Name_Map(part_id))
                {
                    return Show_To_Customer(part_id, setting.Name);
                }
                else
                {
                    return setting.NVM_Type == NVMType.User;
                }
            }
            else
            {
                return true;
            }
        }

        /// <summary>
        /// bit_index does not affect the result; a part with no map shows every setting.
        /// </summary>
        public override bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index)
        {

            if (false ==  Has_Customer_Name_Map(part_id))
            {
                return true;
            }
            return Name_Maps[part_id].Show_To_Customer(eng_setting_name);
        }
        
        /// <summary>
        /// Checks in order. No map gives the engineering name unchanged, and a mapped name gives
        /// its customer name. An unmapped setting whose first register is Internal gets a fixed
        /// prefix in front of the engineering name. Any other unmapped setting falls through to
        /// Get_Customer_Name, which returns an empty string.
        /// </summary>
        public override string Customer_Name(PartID part_id, string eng_setting_name)
        {

            if (false ==  Has_Customer_Name_Map(part_id))
            {
                return eng_setting_name;
            }
           
            if (Name_Maps[part_id].Eng_To_Cust_Name.ContainsKey(eng_setting_name))
            {
                return Name_Maps[part_id].Get_Customer_Name(eng_setting_name);
            }
            
            switch (this[eng_setting_name].Registers[0].NVM_Type)
            {
                case NVMType.Internal:
                    return LN.ZZ(15568) + eng_setting_name;

                default:
                    return Name_Maps[part_id].Get_Customer_Name(eng_setting_name);

            }
        }

        /// <summary>
        /// Unlike Customer_Name, an unmapped setting always gets the prefix, whatever its NVM type.
        /// </summary>
        public override string Customer_Display_Name(PartID part_id, string eng_setting_name)
        {

            if (false == Has_Customer_Name_Map(part_id))
            {
                return eng_setting_name;
            }

            if (false == Name_Maps[part_id].Eng_To_Cust_Name.ContainsKey(eng_setting_name))
            {
                return (LN.ZZ(15568) + eng_setting_name);
            }
            return Name_Maps[part_id].Get_Customer_Name(eng_setting_name);
        }
        /// <summary>
        /// An empty string is returned unless a name is formally mapped.
        /// </summary>
        /// <param name="part_id"></param>
        /// <param name="eng_setting_name"></param>
        /// <returns></returns>
        public override string Customer_Name_Real(PartID part_id, string eng_setting_name)
        {
            if (Has_Customer_Name_Map(part_id) && Name_Maps[part_id].Eng_To_Cust_Name.ContainsKey(eng_setting_name))
            {
                return Name_Maps[part_id].Get_Customer_Name(eng_setting_name);
            }
            else
            {
                return "";
            }

        }

        public override string Engineering_Name(PartID part_id, string customer_setting_name)
        {

            if (false ==  Has_Customer_Name_Map(part_id))
            {
                return customer_setting_name;
            }
           
            // Names that match this pattern are rewritten by the match's substitution and never
            // reach the reverse lookup; other names fall to the map, which returns an empty string
            // when unknown.
            Match match = Regex.Match(customer_setting_name, LN.ZZ(17159));

            if (match.Success)
            {
                return match.Result(LN.ZZ(12233));
                
            }

            return Name_Maps[part_id].Get_Engineering_Name(customer_setting_name);
        }

        /// <summary>
        /// The stream must hold at least the header row, because a null first line makes
        /// entries.Length throw. Column 0 holds engineering names and each later column belongs to
        /// one part.
        /// </summary>
        protected void Create_Name_Map_Via_Simple_CSV_Map(Stream name_map_stream)
        {
            CSVTextStream sr = new CSVTextStream(name_map_stream);

            int line_number = 0;

            PelsaRel<string> problem_log = new PelsaRel<string>();

            Dictionary<PartID, int> found_parts = new Dictionary<PartID, int>();

            string[] entries = sr.Read_CSV_Line();
            line_number++;

            int col_idx = 0;

            // process the part numbers row
            for (int idx = 1; idx < entries.Length; idx++)
            {
                string s = entries[idx];
                try
                {
                    PartID partid = s.To_Enum<PartID>();
                    found_parts[partid] = idx;

                    Name_Maps[partid] = new PartNameMap();
                }
                catch
                {
                }
            }

            while (true)
            {
                entries = sr.Read_CSV_Line();
                if (entries == null) break;
                line_number++;

                // The engineering name is upper-cased but not trimmed, while customer names below
                // are both trimmed and upper-cased.
                string eng_setting_nam = entries[col_idx].ToUpper();

                if (string.IsNullOrWhiteSpace(eng_setting_nam))
                {
                    continue;
                }

                // Names unknown to this register map are logged, and that row is skipped for every
                // part.
                if (Has_Setting(eng_setting_nam) == false)
                {
                    problem_log.Add(LN.ZZ(17172), line_number, eng_setting_nam);
                    continue;
                }

                foreach (KeyValuePair<PartID, int> kv  in found_parts)
                {
                    PartID part_id = kv.Key;

                    if (kv.Value == -1)
                    {
                        // -1 indicates a missing column
                        continue;
                    }

                    PartNameMap map = Name_Maps[part_id];

                    // Every data row needs at least as many cells as the highest part column in
                    // the header, or this indexing throws.
                    string cust_setting_name = entries[kv.Value].Trim().ToUpper();

                    if (string.IsNullOrEmpty(cust_setting_name))
                    {
                        continue;
                    }

                    // Cells equal to this marker value are treated like empty ones and leave the
                    // setting unmapped for that part.
                    if (cust_setting_name == LN.ZZ(17245))
                    {
                        continue;
                    }


                    // Customer names that fail this pattern are logged and not mapped.
                    if (false == Regex.IsMatch(cust_setting_name, LN.ZZ(17250)))
                    {
                        problem_log.Add(LN.ZZ(17275), line_number, part_id, cust_setting_name);
                        continue;
                    }

                    // A customer name already bound to a different engineering name is logged and
                    // keeps its first binding. Repeating the same pair is accepted, and Add simply
                    // rewrites it.
                    if (map.Cust_To_Eng_Name.ContainsKey(cust_setting_name))
                    {
                        if (map.Cust_To_Eng_Name[cust_setting_name] != eng_setting_nam)
                        {
                            problem_log.Add(LN.ZZ(17364), line_number, part_id, cust_setting_name, eng_setting_nam, map.Cust_To_Eng_Name[cust_setting_name]);
                            continue;
                        }
                    }

                    map.Add(eng_setting_nam, cust_setting_name);
                }
            }

            // Problems are gathered over the whole file and thrown together once. Mappings already
            // added stay in Name_Maps when the exception is thrown.
            if (problem_log.Length > 0)
            {
                throw new DUTRegisterMapCustomerNameMapException(Part_Family_ID, new StringList(problem_log));
            }
        }
    }
}
