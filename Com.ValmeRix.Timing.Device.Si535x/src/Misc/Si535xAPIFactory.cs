/*
 * Creates Si535xAPI objects for USB devices that Si535xUtils.Is_535x_EVB accepts. The constructor
 * is private, so the static Instance is the only factory. Supports_Simulate_Mode reports false,
 * and Create_Simulate_Devices builds one API for the SI5350A_B01_GM part.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Misc;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Common1.API; 

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
   public class Si535xAPIFactory : CommonDeviceAPIFactory1<Si535xAPI>
   {
      #region Construction

      private Si535xAPIFactory()
      {
      }
      #endregion


      #region DeviceAPIFactory

      public override bool Supports_Simulate_Mode
      {
         get { return false; }
      }


      public override PartFamilyID Family_ID
      {
         get { return PartFamilyID.Si535x; }
      }

      protected override Si535xAPI Create(USBXpressDevice usb)
      {
         return new Si535xAPI(usb);
      }


      public override bool Supported(USBXpressDevice usb)
      {
         return Si535xUtils.Is_535x_EVB(usb);
      }

      protected override IEnumerable<Si535xAPI> Create_Simulate_Devices()
      {
         return new[] { new Si535xAPI(PartID.SI5350A_B01_GM) };
      }
      #endregion


      /// <summary>
      /// Si535xAPI.Factory returns this object, so every caller of that property shares one
      /// factory.
      /// </summary>
      internal static readonly Si535xAPIFactory Instance = new Si535xAPIFactory();
   }
}
