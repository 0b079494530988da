using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.SiMock2.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock2.IO
{
    /// <summary>
    /// The SiMock2 register map, read like SiMock1's from a file built into this assembly.
    /// </summary>
    public class SiMock2RegisterMap : DUTRegisterMap<SiMock2RegmapRevision, SiMock2Field, SiMock2RegmapSetting, SiMock2RegmapRegister>
    {
        public SiMock2RegisterMap() : base(SiMock2RegmapRevision.A)
        {
            this.Load_From_XML_Stream<SiMock2RegmapData>(Assembly_Backed_File_Resolver.Get_Stream(typeof(SiMock2RegisterMap), "SiMock2.regmap"));

            foreach (SiMock2RegmapSetting setting in this.Settings)
            {
                foreach (SiMock2RegmapRegister register in setting.Registers)
                {
                    // A register with no address (-1) gets no storage type; the others keep their
                    // values through NVM like the Si5332 they mock.
                    register.NVM_Type = (register.Addr_Int == -1) ? NVMType.Undefined : NVMType.UserVolatileNonVolatile;
                }
            }
        }

        public override PartFamilyID Part_Family_ID { get { return PartFamilyID.SiMock2; } }
    }
}
