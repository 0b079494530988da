/*
 * Holds one-byte firmware API command codes as named fields, listed loosely rather than in numeric
 * order.
 */
namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// The fields are static but not const, so a switch cannot use them as case labels; compare
    /// them with == instead.
    /// </summary>
    public static class Si55xxFWAPICmd
    {
        /// <summary>
        /// All 23 codes are distinct, for example SIO_TEST is 0x0A and SIO_INFO is 0x0B; a new code
        /// must not reuse an existing one.
        /// </summary>
        public static byte SIO_TEST = 0x0A;
        public static byte SIO_INFO = 0x0b;
        public static byte APPS_AVAILABLE = 0x10;
        public static byte APP_SELECT = 0x11;
        public static byte HOST_LOAD = 0xF9;
        public static byte BOOT = 0xFE;
        public static byte GET_PART_INFO = 0x20;
        public static byte NVM_READ = 0x21;
        public static byte NVM_STATUS = 0x22;
        public static byte BOOT_LOG = 0x24;
        public static byte CRC_CHECK = 0x28;
        public static byte RESTART = 0x06;
        public static byte NVM_LOAD_DATA = 0xF7;
        public static byte NVM_BURN_VERIFY = 0xF8;
        public static byte NVM_FILE_DUMP = 0xFB;
        public static byte VERSION = 0x01;
        public static byte METADATA = 0x08;
        public static byte PHASE_READOUT = 0x48;
        public static byte FREQUENCY_READOUT = 0x49; 
        public static byte FIXED_STEP_FINC = 0x4c; 
        public static byte FIXED_STEP_FDEC = 0x4d;
        public static byte JESD_SYSREF_PULSER = 0x58;
        public static byte MANUAL_INPUT_CLOCK_SELECT  = 0x31;
    }

}
