using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Pin-keyed signal type for Si55xx; all behaviour but the communication-pin test comes from the
    /// generic base.
    /// </summary>
    public class Si55xxDUTSignal : DUTSignal<Si55xxPinID>
    {
        public Si55xxDUTSignal() : base() { }

        // The I2C select pin sets how the part talks to the host, as on the other families.
        public override bool Is_Comm_Pin { get { return ID == Si55xxPinID.DIGPAD3_I2C_SEL; } }
    }

    public class Si55xxDUTSignalDictionary : DUTSignalDictionary<Si55xxPinID, Si55xxDUTSignal>
    {
        public Si55xxDUTSignalDictionary() : base() { }

        protected override string GUI_Label(Si55xxPinID id)
        {
            return id.ToString();
        }
    }
}
