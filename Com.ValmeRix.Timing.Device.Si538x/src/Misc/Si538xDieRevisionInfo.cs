/*
 * Bundles a generation ID with die, device and register-map revisions into one record; the
 * constructor copies each argument into a readonly field, so no field can be reassigned after
 * construction.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
    public class Si538xDieRevisionInfo
    {

        public readonly Si538xGenerationID Gen;
        public readonly Si538xDieRevision Die_Rev;
        public readonly Si538xDeviceRevision Device_Rev;
        public readonly Si538xRegmapRevision Regmap_Rev;

        public Si538xDieRevisionInfo(Si538xGenerationID gen, Si538xDieRevision die_rev, Si538xDeviceRevision device_rev, Si538xRegmapRevision regmap_rev)
        {
            Gen = gen;
            Die_Rev = die_rev;
            Device_Rev = device_rev;
            Regmap_Rev = regmap_rev;
        }

    }

}
