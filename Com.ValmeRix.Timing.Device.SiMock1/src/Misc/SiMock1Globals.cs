using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// The shared SiMock1 tables: parts and register map.
    /// </summary>
    public static class SiMock1Globals
    {
        public static readonly SiMock1PartDictionary Parts = new SiMock1PartDictionary();

        private static SiMock1RegisterMap reg_map;

        /// <summary>
        /// Created on first read and shared after that.
        /// </summary>
        public static SiMock1RegisterMap Reg_Map
        {
            get
            {
                if (reg_map == null)
                    reg_map = new SiMock1RegisterMap();
                return reg_map;
            }
        }

        /// <summary>
        /// Every part and revision has one production baseline.
        /// </summary>
        public static int Latest_Production_Baseline_ID(PartID part_id, SiMock1DeviceRevision revision)
        {
            return 1;
        }
    }
}
