/*
 * Builds the SiMock1 register map at revision A from the embedded SiMock1.regmap resource, adds
 * customer names from SiMock1.csv, then sets each register's NVM type from its address.
 */
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock1.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.Data;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    public class SiMock1RegisterMap : DUTRegisterMapWithCustomerNameMap<SiMock1RegmapRevision, SiMock1Field, SiMock1RegmapSetting, SiMock1RegmapRegister>
	{
		public SiMock1RegisterMap() : base(SiMock1RegmapRevision.A)
		{
			this.Load_From_XML_Stream<SiMock1RegmapData>(Assembly_Backed_File_Resolver.Get_Stream(typeof(SiMock1RegisterMap), "SiMock1.regmap"));
			this.Create_Name_Map_Via_Simple_CSV_Map(Assembly_Backed_File_Resolver.Get_Stream(typeof(SiMock1RegisterMap), "SiMock1.csv"));

			foreach (SiMock1RegmapSetting section in this.Settings)
			{
				foreach (SiMock1RegmapRegister block in section.Registers)
				{
					// An Addr_Int of -1 marks a register with no address.
					if (block.Addr_Int == -1)
					{
						block.NVM_Type = NVMType.Undefined;
					}
					else if ((block.Addr_Int - 0x8000) < 3000)
					{
						block.NVM_Type = NVMType.UserVolatileNonVolatile;
					}
					else
					{
						block.NVM_Type = NVMType.Volatile;
					}
				}
			}
		}

		public override PartFamilyID Part_Family_ID { get { return PartFamilyID.SiMock1; } }
	}
}
