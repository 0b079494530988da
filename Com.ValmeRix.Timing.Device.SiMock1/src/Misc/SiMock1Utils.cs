using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.SiMock1.Misc
{
    /// <summary>
    /// SiMock1-specific utilities.
    /// </summary>
    public static class SiMock1Utils
    {
        /// <summary>
        /// Determines whether the specified USB device connection refers to the Si53xx EVB.
        /// </summary>
        /// <param name="usb_device">Device to test.</param>
        /// <returns>True if it is a SiMock1 EVB, false otherwise.</returns>
        public static bool Is_EVB(USBXpressDevice usb_device)
        {
            // Every connection is reported as not being this EVB, so no USB device is matched to
            // this family here.
            return false;
        }
    }
}
