using Com.ValmeRix.Timing.Device.Common1.IO;

namespace Com.ValmeRix.Timing.Device.Si55xx.IO
{
    /// <summary>
    /// Pin-keyed signal type for Si55xx; all behaviour comes from the generic base.
    /// </summary>
    public class Si55xxDUTSignal : DUTSignal<Si55xxPinID>
    {
        public Si55xxDUTSignal() : base() { }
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
