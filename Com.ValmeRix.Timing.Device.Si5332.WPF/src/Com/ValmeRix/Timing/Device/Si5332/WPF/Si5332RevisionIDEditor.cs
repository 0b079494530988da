/*
 * Combo editor that binds the design's device revision property and offers exactly revisions A and
 * B, in that order.
 */
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.Misc;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si5332;

namespace Com.ValmeRix.Timing.Device.Si5332.WPF
{
    public class Si5332RevisionIDEditor : ComboEditControl<Si5332DeviceRevision>
    {
        public Si5332RevisionIDEditor()
        {
        }

        public void Bind(Si5332Design design)
        {
            Bind(design, SingleDeviceDesign.Device_Revision_Key, new Si5332DeviceRevision[] { Si5332DeviceRevision.A, Si5332DeviceRevision.B }, false, false);
        }
        
        protected override string Caption_Fixed(ComboEditCaptionMode mode, Si5332DeviceRevision item)
        {
            // The caption is the enum value's name, so revision A shows as "A" both inline and in
            // the list.
            return $"{item}";
        }
    }
}
