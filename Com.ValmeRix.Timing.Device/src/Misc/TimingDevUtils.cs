/*
 * Builds text listing each .timproj project in a directory by name, with the sorted distinct
 * frequencies of its first device's outputs.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Misc;
using System.IO;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Misc
{
    public static class TimingDevUtils
    {
        public static string Create_Sample_Project_Entries (string project_dir)
        {
            var sb = new A.MGL();
            foreach (var ff in Directory.EnumerateFiles(project_dir, "*.timproj"))
            {
                sb.GZ("Name={0}", Path.GetFileNameWithoutExtension(ff));
                var pt = XmlSerializableClass<TimingProject>.ELZ(ff);
                // A project with no devices, or whose first device is not an ISingleDeviceDesign,
                // throws here.
                var der = (ISingleDeviceDesign)pt.Devices[0];
                // Only outputs included in the frequency plan count. Duplicates collapse and the
                // remaining values are sorted ascending before formatting.
                var esf = der.Config.Outputs.Where(uu => uu.Include_In_Freq_Plan).Select(uu => uu.Frequency).Distinct().OrderBy(uu => uu).Select(uu => uu.ToFreqString());
                sb.GZ("FreqsHz={0}", esf.ToSingleLineListString());

                sb.GZ();
            }
            return sb.ToString();
        }
    }
}
