/*
 * Builds the Si535x register map from an XML data file and upper-cases every setting name. Each
 * register is tagged read-only when its address is in Not_NVM_Registers and read-write otherwise.
 * A customer name map is then loaded from a CSV-style file. The report and customer-visibility
 * overrides pass a setting through only when Si535xUtils.IsSettingAllowed accepts it, with a flag
 * that is true just for Si5350A, Si5350B and Si5350C.
 */
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Free.Misc;
using NativeInterop;
using static Com.ValmeRix.Timing.Device.Si535x.Misc.Si535xGlobals;

namespace Com.ValmeRix.Timing.Device.Si535x.IO
{
	public class Si535xRegisterMap : DUTRegisterMapWithCustomerNameMap<Si535xRegmapRevision, Si535xField, Si535xRegmapSetting, Si535xRegmapRegister>
	{
		public override PartFamilyID Part_Family_ID
		{
			get
			{
				return PartFamilyID.Si535x;
			}
		}

		public Si535xRegisterMap()
			: base(Si535xRegmapRevision.A)
		{
			Load_From_XML_Stream<Si535xRegmapData>(AppHelpers.OpenDataFile("Device_Register_Maps/si535x_registers.xml"));
			foreach (Si535xRegmapSetting setting in base.Settings)
			{
				setting.Name = setting.Name.ToUpper();
				foreach (Si535xRegmapRegister register in setting.Registers)
				{
					// Registers default to Read_Write, and any address listed in Not_NVM_Registers
					// is marked Read_Only instead.
					NVMType nVM_Type = NVMType.Read_Write;
					if (Si535xGlobals.Not_NVM_Registers.Contains(register.Addr))
					{
						nVM_Type = NVMType.Read_Only;
					}
					register.NVM_Type = nVM_Type;
				}
			}
			// The name map is created after the settings are loaded and renamed.
			Create_Name_Map_Via_Simple_CSV_Map(AppHelpers.OpenDataFile("Device_Register_Maps/si535x_field_mapping.txt"));
		}

		public override bool Include_NVM_Type_In_Reports(PartID part_id)
		{
			return true;
		}

		public override bool Include_Setting_In_Reports(PartID part_id, string setting_id)
		{
			// A setting is reported only when both IsSettingAllowed and the base class accept it.
			// The flag passed in is true only for the A, B and C parts.
			return Si535xUtils.IsSettingAllowed(part_id == PartID.Si5350A || part_id == PartID.Si5350B || part_id == PartID.Si5350C, setting_id) && base.Include_Setting_In_Reports(part_id, setting_id);
		}

		public override bool Show_To_Customer(PartID part_id, string eng_setting_name, int bit_index)
		{
			// If IsSettingAllowed rejects the setting, this returns false without consulting the
			// base class.
			if (Si535xUtils.IsSettingAllowed(part_id == PartID.Si5350A || part_id == PartID.Si5350B || part_id == PartID.Si5350C, eng_setting_name))
			{
				return base.Show_To_Customer(part_id, eng_setting_name, bit_index);
			}
			return false;
		}
	}

}
