using System.IO;
using Com.ValmeRix.Timing.Device.Misc;
using HexFile = A.FirmwareImage;

namespace Com.ValmeRix.Timing.Device.Si538x
{
    /// <summary>
    /// The part's resources written out to files: an embedded image, a firmware boot record.
    /// </summary>
    public static class RegisterMaps
    {
        /// <summary>
        /// Writes the embedded resource at that path to the file.
        /// </summary>
        public static void SaveResourceToFile(string resource_path, string filename)
        {
            using (Stream source = MiscUtils.Get_Resource_Stream(typeof(RegisterMaps).Assembly, resource_path))
            using (Stream target = File.Create(filename))
            {
                source.CopyTo(target);
            }
        }

        /// <summary>
        /// Writes the firmware image for the processor to the file in the format given. The code
        /// states no other layout of a boot record than the image itself.
        /// </summary>
        public static void WriteBootRecord(global::Com.ValmeRix.Timing.Misc.ProcessorID processor, HexFile firmware, HexFile.Format format, string filename)
        {
            firmware.Save(format, filename);
        }
    }
}
