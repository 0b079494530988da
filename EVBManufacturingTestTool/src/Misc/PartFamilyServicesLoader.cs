using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Misc;
using Com.ValmeRix.Timing.Device.Si5302.Misc;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;

namespace EVBManufacturingTestTool
{
	/// <summary>
	/// Registers the part families with PartFamilyServices at the tool's start, so that the family
	/// picker lists each family whose service offers EVB tests. Si5332 joins this list once its
	/// registration builds its tables (keyed by blank hidden literals, it throws).
	/// </summary>
	public static partial class PartFamilyServicesLoader
	{
		public enum AddOption
		{
			/// <summary>
			/// The maker's own part families.
			/// </summary>
			Valmerix,
		}

		public static void Add_Standard_Services(AddOption option)
		{
			Register_Si538x();
			Si535xPartFamilyService.Register();
			Si55xxPartFamilyService.Register();
			Si512xPartFamilyService.Register();
			Si533xPartFamilyService.Register();
			Si52200PartFamilyService.Register();
			Si5302PartFamilyService.Register();
			PTPModulePartFamilyService.Register();
		}

		/// <summary>
		/// Si538x registers from PartFamilyServicesLoader.Si538x.cs, built once the family builds in Core.
		/// </summary>
		static partial void Register_Si538x();
	}
}
