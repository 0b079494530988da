using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// SiMock1-specific specialization of Part.
    /// </summary>
    public class SiMock1Part : Part
    {
        public SiMock1Part()
        {
            Family_ID = PartFamilyID.SiMock1;
        }

        /// <summary>
        /// A copy of this part, to start a variant from.
        /// </summary>
        internal SiMock1Part FZ()
        {
            return (SiMock1Part)Base_Clone();
        }
    }
}
