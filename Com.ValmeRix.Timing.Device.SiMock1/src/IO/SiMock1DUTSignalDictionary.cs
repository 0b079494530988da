using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.SiMock1.IO
{
    /// <summary>
    /// SiMock1 DUT signal dictionary by ID.
    /// </summary>
    public class SiMock1DUTSignalDictionary : DUTSignalDictionary<SiMock1PinID, SiMock1DUTSignal>
    {
        /// <summary>
        /// Creates a new instance.
        /// </summary>
        public SiMock1DUTSignalDictionary()
            : base()
        {
        }

        /// <summary>
        /// Returns the GUI label associated with the given signal ID as shown in wizard tables.
        /// </summary>
        /// <param name="id">Signal ID to get the label for.</param>
        protected override string GUI_Label(SiMock1PinID id)
        {
            // The pins listed below share one ID across two roles or use a longer name; their
            // labels keep only the short form shown in wizard tables.
            switch (id)
            {
                case SiMock1PinID.A1_SDO: return "SDO";
                case SiMock1PinID.A0_CS: return "CS";
                case SiMock1PinID.OE_0: return "OE0";
                case SiMock1PinID.OE_1: return "OE1";
                case SiMock1PinID.OE_2: return "OE2";
                case SiMock1PinID.OE_3: return "OE3";
                case SiMock1PinID.SDA_SDIO: return "SDIO";
                // Any other pin is labelled with its enum name unchanged, so renaming an enum
                // member changes its label in the wizard.
                default: return id.ToString();
            }
        }
    }
}
