/*
 * Combo editor for choosing a firmware specification: Bind offers the releases the design's
 * firmware supports, and Caption_For_None gives the text shown when nothing is chosen.
 */
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Revision
{
	public class Si55xxFirmwareRevisionComboEditControl : ComboEditControl<Si55xxFirmwareSpecification>
	{
		public Si55xxFirmwareRevisionComboEditControl()
		{
		}

		public void Bind(Si55xxFirmwareConfig config)
		{
			// Each supported release is cast and passed to the Si55xxFirmwareSpecification
			// constructor, so the list holds new objects built from the releases.
			var embedded_revisions = config.Design.FW.Supported_Embedded_Firmware_Releases().Select(revision => new Si55xxFirmwareSpecification((Si55xxFirmwareSpecification)revision));
			Bind(config, YFK.ZZ(13114), embedded_revisions, false, false);
		}

		protected override string Caption_For_None(ComboEditCaptionMode mode)
		{
			return YFK.ZZ(10152);
		}
	}
}
