/*
 * Holds a generation ID with die, device and regmap revisions in four readonly fields. The
 * constructor sets these fields once and nothing here reassigns them.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using A;

	public class Si55xxDieRevisionInfo
	{
		public readonly Si55xxGenerationID		Gen;
		public readonly Si55xxDieRevision		Die_Rev;
		public readonly Si55xxDeviceRevision	Device_Rev;
		public readonly Si55xxRegmapRevision	Regmap_Rev;

		public Si55xxDieRevisionInfo
		(
			Si55xxGenerationID		gen,
			Si55xxDieRevision		die_rev,
			Si55xxDeviceRevision	device_rev,
			Si55xxRegmapRevision	regmap_rev
		)
		{
			this.Gen			= gen;
			this.Die_Rev		= die_rev;
			this.Device_Rev		= device_rev;
			this.Regmap_Rev		= regmap_rev;
		}
	}
}
