using Com.ValmeRix.Timing.Device.OPN;

namespace ESX.OPN
{
    public static class OPNUtil
    {
        /// <summary>
        /// The name of a plan file kind in messages to the user.
        /// </summary>
        public static string File_Label(FileID fileType)
        {
            switch (fileType)
            {
                case FileID.PTE: return "production test file";
                case FileID.SingleDeviceDesign: return "design file";
                case FileID.Report: return "design report";
                case FileID.Summary: return "design summary";
                case FileID.NVM: return "NVM file";
                case FileID.Project: return "project file";
                case FileID.PrivateAddendum: return "private addendum";
                case FileID.PublicAddendum: return "public addendum";
                default: return fileType.ToString();
            }
        }
    }
}
