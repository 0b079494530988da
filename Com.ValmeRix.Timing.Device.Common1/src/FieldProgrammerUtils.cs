/*
 * Recognises a Field Programmer board by finding a fixed marker in a USB device's serial number.
 */
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Common1.IO
{
    public static class FieldProgrammerUtils
    {
        public static string Unknown_or_NA_State_Label;

        public static bool Is_FP_Board(USBXpressDevice usb_device)
        {
            const string vendor_id = "ft_sl_fp";

            // The serial number is lower-cased first, so the lowercase marker matches in any
            // casing.
            return usb_device.Strings.SerialNumber.ToLower().Contains(vendor_id);
        }
    }
}
