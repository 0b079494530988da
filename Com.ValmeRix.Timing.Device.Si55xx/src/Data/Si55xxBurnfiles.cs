/*
 * Holds burn programming files keyed by file ID and names each exported file through
 * Si55xxUtils.Export_Filename under the burn category. It adds no per-file accessors of its own.
 */
using Com.ValmeRix.ExtensionMethods;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;


namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public class Si55xxBurnfiles : PyProgrammingData<Si55xxProgrammingFileID> {
        public override string Filename(Si55xxProgrammingFileID file_id, PyProgrammingFileSaveFormat file_format) {
            return Si55xxUtils.Export_Filename(PyProgrammingFileCategory.Burn, file_id, file_format);
        }
    }
}
