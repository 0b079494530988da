/*
 * Combo box for a firmware export type: the constructor adds the header and array options with
 * their display labels, then calls Finished_Adding after the last one.
 */
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.WPF.Controls;
using System;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public class FirmwareExportTypeComboEdit : EnumComboEditControl<FirmwareExportType>
    {
        public FirmwareExportTypeComboEdit()
        {
            this.Add(FirmwareExportType.VALMERIX_DEVICE_SETTING_HEADER, "Header File (.h)");
            this.Add(FirmwareExportType.VALMERIX_DEVICE_SETTING_ARRAY, "Array File (.c)");
            this.Finished_Adding();
        }
    }
}
