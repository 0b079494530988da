/*
 * Builds the status map for these devices on top of the Si5500 register map variant for a given
 * revision. It then loads the status group definitions from an embedded spreadsheet resource.
 * Snapshots and group info objects come from the factory overrides, so the base map creates
 * device-specific types.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using System.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Data;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    public class Si55xxStatusMap : StatusMap<Si55xxRegisterMap, Si55xxStatusSnapshot>
    {
        internal Si55xxStatusMap(Si55xxRegmapRevision revision) :
            base(Si55xxGlobals.Reg_Map(Si55xxRegmapVariant.Si5500, revision))
        {

            // The resource stream is located through the Si55xxAPIWrapper type rather than through
            // this class.
            Stream stream = typeof(Si55xxAPIWrapper).LoadResource("Si55xx.Status.xlsx");
            this.Load_From_XLS(stream);


        }

        public override Si55xxStatusSnapshot Take_Snapshot(IDUT dut)
        {
            // The cast throws InvalidCastException for any IDUT that is not an Si55xxDUT.
            return new Si55xxStatusSnapshot ((Si55xxDUT)dut);
        }

	    protected override StatusGroupInfo Create_Setting_Info()
	    {
		    return new Si55xxStatusInfo();
	    }	


	    /// <summary>
	    /// This passes straight to the base class and adds no behaviour of its own.
	    /// </summary>
	    protected override void Define_Setting_Info (StatusGroupInfo group, SettingInfo info, SettingType type, string prefix, string orig_pattern)
	    {
		    base.Define_Setting_Info (group, info, type, prefix, orig_pattern);
	    }	
    

        public class Si55xxStatusInfo : StatusMap<Si55xxRegisterMap, Si55xxStatusSnapshot>.StatusGroupInfo
        {
           
        }
     

    }
}
