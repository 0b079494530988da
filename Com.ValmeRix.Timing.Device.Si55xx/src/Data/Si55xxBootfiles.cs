/*
 * Exposes the boot programming files kept in the inherited Data collection, with one read-only
 * property per file ID looked up through Get_Nullable. It also names exported files under the boot
 * category.
 */
using Com.ValmeRix.ExtensionMethods;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
    public class Si55xxBootfiles : PyProgrammingData<Si55xxProgrammingFileID>
    {
        public Byte[] File_EVB_Bootloader_Patch { get {
            return Data.Get_Nullable(Si55xxProgrammingFileID.Bootloader001Patch);
        } }
        public Byte[] File_Zalvolix { get {
            return Data.Get_Nullable(Si55xxProgrammingFileID.ZalvolixPlan);
        } }
        public Byte[] File_User { get {
            return Data.Get_Nullable(Si55xxProgrammingFileID.UserPlan);
        } }
        public Byte[] File_Application { get {
            return Data.Get_Nullable(Si55xxProgrammingFileID.Application);
        } }

        /// <summary>
        /// Only the category sets boot and burn file names apart. The file ID and save format pass
        /// straight to Si55xxUtils.Export_Filename.
        /// </summary>
        public override String Filename(Si55xxProgrammingFileID file_id, PyProgrammingFileSaveFormat file_format) {
            return Si55xxUtils.Export_Filename(PyProgrammingFileCategory.Boot, file_id, file_format);
        }
    }
}
