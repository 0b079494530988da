/*
 * Builds the revision A register map by loading an XML resource stream. It then tags every
 * register in every setting with an NVM type that depends on its address.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using System.Collections.Generic;

namespace Com.ValmeRix.Timing.Device.Si533x.IO
{
	public class Si533xRegisterMap : DUTRegisterMapWithCustomerNameMap<Si533xRegmapRevision, Si533xField, Si533xRegmapSetting, Si533xRegmapRegister>
	{
		public override PartFamilyID Part_Family_ID => PartFamilyID.Si533x;

		public Si533xRegisterMap()
			: base(Si533xRegmapRevision.A)
		{
			Load_From_XML_Stream<Si533xRegmapData>(A.IBL.NL(A.KSA.ZZ(7996)));
			using (IEnumerator<Si533xRegmapSetting> enumerator = base.Settings.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					Si533xRegmapSetting current = enumerator.Current;
					foreach (Si533xRegmapRegister register in current.Registers)
					{
						// The split is at 145 inclusive: address 145 gets RER, and 146 and above
						// get REI.
						register.NVM_Type = ((register.Addr <= 145) ? NVMType.RER : NVMType.REI);
					}
				}
			}
		}
	}
}
