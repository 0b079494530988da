using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Si512x.IO;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc
{
	/// <summary>
	/// A Si512x CEVB and the device on it.
	/// </summary>
	public class Si512xAPI : CommonDeviceAPI1<Si512xMCU, Common1.IO.ICommonEVB1, Si512xDUT, Si512xRegisterMap>
	{
		public Si512xAPI()
		{
			Construct(false, Si512xUtils.Is_512x_EVB);
			Initialize_Board();
		}

		/// <summary>
		/// Wraps a board that USB discovery has already found.
		/// </summary>
		internal Si512xAPI(USBXpressDevice usb)
		{
			Construct(usb);
			Initialize_Board();
		}

		public static Si512xAPIFactory Factory
		{
			get { return Si512xAPIFactory.Instance; }
		}

		public static IList<Si512xAPI> APIs
		{
			get { return Factory.APIs; }
		}

		public static int Discover()
		{
			return Factory.Discover();
		}

		public Si512xCEVB CEVB { get; private set; }

		public override string Board_Label_Short
		{
			get { return "Si512x-EVB"; }
		}

		public override string Board_Label_Long
		{
			get { return string.Format("{0} (MCU {1})", Board_Label_Short, EVB.MCU_Board_Serial_Number); }
		}

		public override string Family_Label
		{
			get { return "Si512x"; }
		}

		public override PartFamilyID Part_Family_ID
		{
			get { return PartFamilyID.Si512xx; }
		}

		public override bool Supports_Write_CLI
		{
			get { return true; }
		}

		/// <summary>
		/// The MCU comes first, the CEVB is built on it, EVB aliases the CEVB, and the DUT needs EVB.
		/// </summary>
		private void Initialize_Board()
		{
			Board_Type = BoardTypeID.Customer;
			MCU = new Si512xMCU(USB);
			CEVB = new Si512xCEVB(MCU);
			EVB = CEVB;
			DUT = new Si512xDUT(EVB);
		}
	}
}
