using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.SiMock2.Misc
{
    /// <summary>
    /// SiMock2-specific specialization of Part.
    /// </summary>
    public class SiMock2Part : Part
    {
        public SiMock2Part()
        {
            Family_ID = PartFamilyID.SiMock2;
            Show_In_Wizard = SiMockSetup.Show_In_Wizard;
            Supported_By_Wizard = SiMockSetup.Show_In_Wizard;
        }

        /// <summary>
        /// A copy of this part, to start a variant from.
        /// </summary>
        internal SiMock2Part FZ()
        {
            return (SiMock2Part)Base_Clone();
        }
    }
}
