using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.ObjectModel;
using Com.ValmeRix.Timing.Device.Firmware;
namespace A
{
    public class FirmwareUpgradeWindowData : NotifyPropertyChanged
    {
        public static string UA;
        public static string PA;
        public static string VA;
        public static string WF;
        public static string ZF;
        public static string FF;

        /// <summary>File path of firmware image file</summary>
        public String File_Path
        {
            get { return SLZ<String>(JWZ.ZZ(3435)); }
            set { TLZ(JWZ.ZZ(3435), value); }
        }
        /// <summary>
        /// AZ is the "no source chosen" state: neither radio matches it and the download path
        /// rejects it.
        /// </summary>
        public enum BuildFileType { WZ, ZZ, AZ }

        /// <summary>Build to download</summary>
        public BuildFileType Build_File_Type
        {
            get
            {
                return SLZ<BuildFileType>(JWZ.ZZ(3483));
            }
            // The setter's boolean result is discarded; change notification is left to TLZ.
            set
            {
                Boolean _;
                _ = TLZ(JWZ.ZZ(3483), value);
            }
        }


        /// <summary>Selected standard build</summary>
        public System.IO.FileInfo Standard_Build
        {
            get
            {
                return SLZ<System.IO.FileInfo>(JWZ.ZZ(3454));
            }
            set
            {
                Boolean _;
                _ = TLZ(JWZ.ZZ(3454), value);
            }
        }


        /// <summary>Board_ID of the board containing the EEPROM to program</summary>
        public String EEPROM_Board_ID
        {
            get { return SLZ<String>(JWZ.ZZ(3514)); }
            set { var _ = TLZ(JWZ.ZZ(3514), value); }
        }

        /// <summary>Where to save firmware image read from device</summary>
        public String Clone_File_Path
        {
            get { return SLZ<String>(JWZ.ZZ(3832)); }
            set
            {
                Boolean _;
                _ = TLZ(JWZ.ZZ(3832), value);
            }
        }

        /// <summary>
        /// A plain auto-property with no change notification; the window reads it only after an
        /// awaited compare, not through a binding.
        /// </summary>
        public BradeFen_USBX_FirmwareUpgrade_View.Compare_Results File_Compare_Results { get; set; }

        /// <summary>File path of firmware image file(s)</summary>
        public ObservableCollection<String> Compare_File_Names
        {
            get { return SLZ<ObservableCollection<String>>(JWZ.ZZ(3863)); }
            set { var _ = TLZ(JWZ.ZZ(3863), value); }
        }

        /// <summary>
        /// Construction starts in AZ with an empty compare list, so the compare and download
        /// buttons start disabled.
        /// </summary>
        public FirmwareUpgradeWindowData()
        {
            Build_File_Type = BuildFileType.AZ;
            File_Compare_Results = new BradeFen_USBX_FirmwareUpgrade_View.Compare_Results();
            // Set here, before the window subscribes to its CollectionChanged, so replacing this
            // collection later would silently drop that subscription.
            Compare_File_Names = new ObservableCollection<String>();
        }
    }
}
