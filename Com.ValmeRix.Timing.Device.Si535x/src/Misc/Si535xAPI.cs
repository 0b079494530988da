/*
 * Exposes a Si535x evaluation board as a device API. Each constructor first runs the base
 * Construct and then Initialize_Board. Initialize_Board builds the MCU, then the CEVB on that MCU,
 * then the DUT on that EVB, in that order because each object needs the one before it. Labels come
 * from the string table. Discovery and the list of found APIs go through the shared factory
 * instance.
 */
using System;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Device.Si535x.IO;

namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
   public class Si535xAPI : CommonDeviceAPI1<Si535xMCU, Common1.IO.ICommonEVB1, Si535xDUT, Si535xRegisterMap>
   {
      #region Construction
      public Si535xAPI()
      {
         Construct(false, Si535xUtils.Is_535x_EVB);

         Initialize_Board(null);
      }


      /// <summary>
      /// DEFAULT and Unknown part IDs are rejected with an ArgumentException before any
      /// construction runs. The part ID is stored only after Construct(true, ...) has finished.
      /// </summary>
      public Si535xAPI(PartID part_id, BoardTypeID board_type = BoardTypeID.Customer)
      {
         if ((part_id == PartID.DEFAULT) || (part_id == PartID.Unknown))
            throw new ArgumentException(NativeInterop.StringTable.GetString(844) + part_id);
         
         Construct(true, Si535xUtils.Is_535x_EVB);

         _part_id = part_id;
         Initialize_Board(board_type);
      }


      /// <summary>
      /// The factory uses this constructor for a board found over USB. No part ID is stored on this
      /// path.
      /// </summary>
      internal Si535xAPI(USBXpressDevice usb)
      {
         Construct(usb);

         Initialize_Board(null);
      }
      #endregion


      #region DeviceAPI

      public static Si535xAPIFactory Factory
      {
         get{ return Si535xAPIFactory.Instance; }
      }

      public static IList<Si535xAPI> APIs
      {
         get { return Factory.APIs; }
      }
      #endregion


      #region ClockBuilderAPI

      public Si535xEEVB EEVB
      {
         get { return null; }
      }


      public Si535xCEVB CEVB
      {
         get { return _cevb; }
         private set { _cevb = value; }
      }


      public override string Board_Label_Short
      {
         get { return NativeInterop.StringTable.GetString(623) + Board_Form_Factor; }
      }


      public override string Board_Label_Long
      {  
         get
         {
            return NativeInterop.Formatter.Format(NativeInterop.StringTable.GetString(646), Board_Label_Short, EVB.MCU_Board_Serial_Number, Board_Form_Factor);
         }
      }
      #endregion


      #region DeviceAPI

      public override string Family_Label
      {
         get { return NativeInterop.StringTable.GetString(750); }
      }


      public override PartFamilyID Part_Family_ID
      {
         get { return PartFamilyID.Si535x; }
      }


      public override bool Supports_Write_CLI { get { return true; } }

      /// <summary>
      /// The board's form factor, which the board labels and status bar show: the board type,
      /// always the CEVB here.
      /// </summary>
      public string Board_Form_Factor
      {
         get { return Board_Type.ToString(); }
      }
      #endregion


      public static int Discover()
      {
         return Factory.Discover();
      }


      #region Implementation

      /// <summary>
      /// Board_Type is set to Customer before the MCU is made. Offline, an MCU is created and then
      /// an InvalidOperationException is thrown, so CEVB, EVB and DUT are never assigned. Online,
      /// the CEVB wraps the USB-backed MCU, is also published as EVB, and the DUT is built from
      /// that EVB.
      /// </summary>
      private void Initialize_Board(BoardTypeID? board_type)
      {
         Board_Type = BoardTypeID.Customer;

         if (Is_Offline)
            MCU = new Si535xMCU(true);
         else
            MCU = new Si535xMCU(USB);

         if (Is_Offline)
            throw new System.InvalidOperationException(NativeInterop.StringTable.GetString(763));
         else
            CEVB = new Si535xCEVB(MCU);

         EVB = CEVB;

         DUT = new Si535xDUT(EVB);
      }
      #endregion


      Si535xCEVB _cevb;

      PartID _part_id;
   }
}
