using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// Singleton factory that creates one Si512xAPI for each Si512x board it discovers.
	/// </summary>
	public class Si512xAPIFactory : CommonDeviceAPIFactory1<Si512xAPI>
	{
		private Si512xAPIFactory()
		{
		}

		/// <summary>
		/// The Si512x CEVB has no simulated form.
		/// </summary>
		public override bool Supports_Simulate_Mode
		{
			get { return false; }
		}

		public override PartFamilyID Family_ID
		{
			get { return PartFamilyID.Si512xx; }
		}

		protected override Si512xAPI Create(USBXpressDevice usb)
		{
			return new Si512xAPI(usb);
		}

		public override bool Supported(USBXpressDevice usb)
		{
			return Si512xUtils.Is_512x_EVB(usb);
		}

		protected override IEnumerable<Si512xAPI> Create_Simulate_Devices()
		{
			return new Si512xAPI[0];
		}

		internal static readonly Si512xAPIFactory Instance = new Si512xAPIFactory();
	}
}
