using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;

namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
	public class Si52200RegisterMap : DUTRegisterMap<Si52200RegmapRevision, Si52200Field, Si52200RegmapSetting, Si52200RegmapRegister>
	{
		public override PartFamilyID Part_Family_ID => PartFamilyID.Si52200;

		/// <summary>
		/// The map is read from the part's embedded register map XML (the form
		/// Si52200RegmapDataConverter writes).
		/// </summary>
		public Si52200RegisterMap()
			: base(Si52200RegmapRevision.A)
		{
			Load_From_XML_Stream<Si52200RegmapData>(A.IBL.NL("Com.ValmeRix.Timing.Device.Si52200.RegisterMaps.Si52200_RevA.xml"));
		}
	}
}
