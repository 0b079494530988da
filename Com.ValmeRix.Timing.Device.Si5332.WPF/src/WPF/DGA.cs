namespace WPF
{
    using Com.ValmeRix.Timing.Device.Si5332.Data;

    /// <summary>
    /// The pin I/O mode selector under the name the single pin view binds it by: XR is its
    /// SetPinConfig.
    /// </summary>
    public class DGA : PinIOModeSelector
    {
        public void XR(Si5332PinConfig pinConfig)
        {
            SetPinConfig(pinConfig);
        }
    }
}
