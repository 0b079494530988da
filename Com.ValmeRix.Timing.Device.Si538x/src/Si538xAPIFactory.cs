/*
 * Singleton factory for the Si538x family: it builds an Si538xAPI for each USBXpress device that
 * Si538xUtils reports as a 538x evaluation board, and offers one simulated Si5380 on a Solo board.
 */
using System.Collections.Generic;
using System.Windows;
using Com.ValmeRix.Timing.Device.Common1;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Si538x.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x
{
	public class Si538xAPIFactory : CommonDeviceAPIFactory1<Si538xAPI>
	{
		internal static readonly Si538xAPIFactory Instance = new Si538xAPIFactory();
		/// <summary>Instance under the name Si538xAPI.Factory reads.</summary>
		internal static Si538xAPIFactory _Factory { get { return Instance; } }
		/// <summary>
		/// The constructor is private, so Instance and _Factory are the only factory objects.
		/// </summary>
		private Si538xAPIFactory():base()
		{ }

		public override PartFamilyID Family_ID {
			get {
				return PartFamilyID.Si538x_4x;
			}
		}

		protected override Si538xAPI Create(USBXpressDevice usb)
		{
			return new Si538xAPI(usb);
		}

		public override bool Supported(USBXpressDevice usb) {
			return Si538xUtils.Is_538x_EVB(usb);
		}

		protected override IEnumerable<Si538xAPI> Create_Simulate_Devices()
		{
			// A single simulated device is offered, an Si5380 on a Solo board.
			return new Si538xAPI[] { new Si538xAPI(PartID.Si5380, BoardTypeID.Solo) };
		}
	}
}
