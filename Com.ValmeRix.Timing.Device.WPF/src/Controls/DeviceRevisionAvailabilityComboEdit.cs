/*
 * Combo box for picking a device revision availability value. It lists four options with short
 * captions, in the order they are added.
 */
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class DeviceRevisionAvailabilityComboEdit:EnumComboEditControl<DeviceRevisionAvailability>
    {
        public DeviceRevisionAvailabilityComboEdit():base()
        {
            Add(DeviceRevisionAvailability.Yes_In_Original_And_Revision,"All");
            Add(DeviceRevisionAvailability.Yes_In_Revision_Only, "Revision Only");
            Add(DeviceRevisionAvailability.Yes_In_Original_Only, "Original Only");
            Add(DeviceRevisionAvailability.No, "None");
            // Finished_Adding is not called in the constructor; it runs from the Loaded handler
            // after all four items have been added.
            Loaded += DeviceRevisionAvailabilityComboEdit_Loaded;
        }

        private void DeviceRevisionAvailabilityComboEdit_Loaded(object sender, System.Windows.RoutedEventArgs e)
        {
            Finished_Adding();
        }
    }
}
