using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
	/// <summary>
	/// The Si5302 register map: the settings Si5302Field names, read from the part's register map
	/// XML (StandardRegmapData form).
	/// </summary>
	public class Si5302RegisterMap : DUTRegisterMap<Si5302RegmapRevision, Si5302Field, StandardRegmapSetting, StandardRegmapRegister>
	{
		public override PartFamilyID Part_Family_ID => PartFamilyID.Si5302;

		public Si5302RegisterMap()
			: base(Si5302RegmapRevision.A)
		{
			Load_From_XML_Stream<StandardRegmapData>(A.IBL.NL("Com.ValmeRix.Timing.Device.Si5302.RegisterMaps.Si5302_RevA.xml"));
		}
	}
}
