/*
 * A combo box for picking the firmware release of a firmware MCU configuration. Its choices come
 * from the releases that the configuration's design reports as supported. When nothing is
 * selected, it shows a prompt to choose a release.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Com.ValmeRix.Timing.Device.Si538x.Data;
    using Com.ValmeRix.Timing.Device.Si538x.Misc;
    using Com.ValmeRix.Timing.Device.Si538x.Properties;
    using Com.ValmeRix.Timing.WPF.Controls;
    using DevExpress.Xpf.Core;

    public class Si538xFirmwareRevisionComboEditControl : ComboEditControl<Si538xFirmwareSpecification>
    {
        public Si538xFirmwareRevisionComboEditControl()
        {
        }

        public void Bind(Si538xFirmwareMCUConfig config)
        {
            // Select is lazy, so each release is wrapped in a Si538xFirmwareSpecification only
            // when the base Bind enumerates the sequence.
            var rels = config.Design.FW.Supported_Embedded_Firmware_Releases().Select(x => new Si538xFirmwareSpecification (x));
            this.Bind(config,AMF_Resources.Si538xFirmwareRevisionComboEditControl.FWRev,rels, false, false);
        }

        /// <summary>
        /// The same prompt is returned whatever the caption mode.
        /// </summary>
        protected override string Caption_For_None(ComboEditCaptionMode mode)
        {
            return AMF_Resources.Common.Form.ChooseFirmwareRelease;
        }
    }
}
