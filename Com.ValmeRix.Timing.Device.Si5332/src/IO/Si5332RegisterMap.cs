/*
 * Loads the Si5332 register map from the embedded RegMap.xml, then forces every register of every
 * setting to multi-profile NVM. It builds one customer name map each for the Si5332, Si5333 and
 * Si5334: standard settings are first mapped to their own names, then the per-part output renames
 * are applied. The report and customer-read overrides use these maps and each setting's
 * Is_Customer_Accessible flag to decide what a customer sees.
 */
using System;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;

namespace Com.ValmeRix.Timing.Device.Si5332.IO
{
    /// <summary>
    /// Si5332 register map
    /// </summary>
    public class Si5332RegisterMap : DUTRegisterMapWithCustomerNameMap<Si5332RegmapRevision, Si5332Field, Si5332RegmapSetting, Si5332RegmapRegister>
    {
        public Si5332RegisterMap() : base(Si5332RegmapRevision.A)
        {
            // The XML must be loaded first, because the patch loop and Setup_Name_Map both walk
            // Settings.
            Load_From_XML_Stream<Si5332RegmapData>(ThisAssembly.GetResourceStreamForFile("RegMap.xml"));

            //Patch up so that it works for die of any revision.
            foreach (Si5332RegmapSetting info in Settings)
            {
                // Any NVM type read from the XML is overwritten here.
                foreach (Si5332RegmapRegister reg in info.Registers)
                    reg.NVM_Type = NVMType.MultiProfileNVM;
            }

            // Runs after the NVM patch, once all settings are loaded, since it reads each
            // setting's Register_Type and Start_Addr.
            Setup_Name_Map();
        }

        public override PartFamilyID Part_Family_ID => PartFamilyID.Si5332;

        public override bool Include_NVM_Type_In_Reports(PartID part_id)
        {
            return false; //No NVM Type Column on customer reports
        }

        public override bool Include_Setting_In_Reports(PartID part_id, string setting_id)
        {
            // Unlike Show_To_Customer, this indexes without a TryGetValue check, so the setting_id
            // is expected to exist.
            return Setting_Name_To_Info[setting_id].Is_Customer_Accessible;
        }

        public override bool Include_Setting_In_Customer_Full_DUT_Read(PartID part_id, string setting_id)
        {
            string customer_name = Customer_Name_Real(part_id, setting_id);

            // A setting whose customer name starts with "Dummy" is left out of the full read; a
            // null or empty name is also left out below.
            if(customer_name != null && customer_name.StartsWith("Dummy"))
                return false;

            return string.IsNullOrEmpty(customer_name) ? false : Setting_Name_To_Info[setting_id].Is_Customer_Accessible;
        }

        public override bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index)
        {
            Si5332RegmapSetting reg;
            if (Setting_Name_To_Info.TryGetValue(eng_setting_name, out reg))
                return reg.Is_Customer_Accessible;

            return false;
        }

        private void Setup_Name_Map()
        {
            Name_Maps[PartID.Si5332] = new PartNameMap();
            Name_Maps[PartID.Si5333] = new PartNameMap();
            Name_Maps[PartID.Si5334] = new PartNameMap();

            PartNameMap name_map = Name_Maps[PartID.Si5332];
            PartNameMap name_map2 = Name_Maps[PartID.Si5333];
            PartNameMap name_map3 = Name_Maps[PartID.Si5334];

            foreach (Si5332RegmapSetting info in Settings)
            {
                // Only standard settings starting below 0x40C2 get an entry; a setting starting at
                // 0x40C2 gets none in any of the three maps.
                if (info.Register_Type == Si5332RegmapSetting.RegisterType.Standard && info.Start_Addr < 0x40C2)
                {
                    name_map.Add(info.Name, info.Name);
                    name_map2.Add(info.Name, info.Name);
                    name_map3.Add(info.Name, info.Name);
                }
            }

            Setup_For_One_Part(PartID.Si5332);
            Setup_For_One_Part(PartID.Si5333);
            Setup_For_One_Part(PartID.Si5334);
        }

        private void Setup_For_One_Part(PartID id)
        {
            PartNameMap name_map = Name_Maps[id];
            name_map.Replace("OUT1_CLK_DIV", "OUT0_CLK_DIV");
            name_map.Replace("OUT2_CLK_DIV", "OUT1_CLK_DIV");
            name_map.Replace("OUT3_CLK_DIV", "OUT2_CLK_DIV");
            name_map.Replace("OUT1_FORMAT", "OUT0_FORMAT");
            name_map.Replace("OUT2_FORMAT", "OUT1_FORMAT");
            name_map.Replace("OUT3_FORMAT", "OUT2_FORMAT");

            // For each Output_Map pair and each register suffix, the name built from Value plus
            // suffix is replaced with Key plus suffix.
            foreach (var name_rep in Si5332Globals.Output_Map[id])
                foreach (string name_suf in Si5332Globals.Register_Suffixes)
                    name_map.Replace(name_rep.Value + name_suf, name_rep.Key + name_suf);
        }
    }
}
