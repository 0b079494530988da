/*
 * Controls an evaluation board for a clock device by mapping its own regulator IDs to the shared
 * base-class regulator IDs and routing four DUT pins, DP1 to DP4, through MCU port writes chosen
 * by DUT board type (QFN, FiveBy or Unknown) and by DUT target. Set_DP_Config is where pin routing
 * is applied to hardware, and where the stored pin configuration and the communication mode are
 * updated. The DUT_Target and DUT_Comm_Mode setters both work by building a pin configuration and
 * passing it to Set_DP_Config. The digital and analog DP helpers only work after a pin has been
 * configured in the matching mode. Regulator IDs, DUT signal tables and the analog regulator each
 * depend on the detected board type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CommonIO = Com.ValmeRix.Timing.Device.Common1.IO;
using CommonRegulatorID = Com.ValmeRix.Timing.Device.Common1.IO.CommonEEVB1.RegulatorID;
using DUTCommandMode = Com.ValmeRix.Timing.Device.IO.DUTCommandMode;
using DUTCommunicationMode = Com.ValmeRix.Timing.Device.IO.DUTCommunicationMode;
using F32xGPIOMode = Com.ValmeRix.Timing.Device.IO.F32xGPIOMode;
using GPOMode = Com.ValmeRix.Timing.Device.IO.GPOMode;
using LogicMode = Com.ValmeRix.Timing.Misc.LogicMode;
using SignalState = Com.ValmeRix.Timing.Misc.SignalState;
using SignalDirection = Com.ValmeRix.Timing.Device.Misc.SignalDirection;
using PartID = Com.ValmeRix.Timing.Device.Misc.PartID;
using Si5302Design = Com.ValmeRix.Timing.Device.Si5302.Data.Si5302Design;
using DeviceException = A.AGL;
using StringFormatter = A.HYL;

namespace Com.ValmeRix.Timing.Device.Si5302.IO
{
   /// <summary>
   /// Si5302 Evaluation vBoard. This class provides methods for interacting with the Si5302 EVB.
   /// </summary>
   public class Si5302EEVB : CommonIO.CommonEEVB1<Si5302Design, Si5302EEVB.RegulatorID, Si5302PinID, Si5302DUTSignal, Si5302DUTSignalDictionary, Si5302EEVB.DUTBoardInfo, Si5302EEVB.DUTBoardInfoList, Si5302EEVB.ActualDUTBoardInfo>, ISi5302EEVB
   {
      /// <summary>
      /// One row per common regulator ID, with 14 distinct common IDs. Each row names the board
      /// regulator used on a FiveBy board and the one used on a QFN board. Null means that board
      /// type has nothing on that rail. Both Map_Regulator_ID overloads search this list, and the
      /// constructor turns off exactly the common rails that are null in the detected board's
      /// column.
      /// </summary>
      public readonly List<RegulatorMapping> Regulator_Map = new List<RegulatorMapping> {
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_DVDD, RegulatorID.VDD_DUT0, RegulatorID.VDD0_DUT0),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_SVDD, RegulatorID.VDD_DUT1, RegulatorID.VDD1_DUT0),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_SVDD2, RegulatorID.VDD_DUT2, RegulatorID.VDD2_DUT0),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_SVDD3, RegulatorID.VDD_DUT3, RegulatorID.VDD3_DUT0),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_P3DVDD, RegulatorID.VDD_TERM1, RegulatorID.VDD0_DUT1),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_P3SVDD, RegulatorID.VDD_TERM2, RegulatorID.VDD1_DUT1),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_VCOPWR, RegulatorID.VC_CTRL1, RegulatorID.VDD2_DUT1),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_P3VCOPWR, null, RegulatorID.VDD3_DUT1),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_VCOPWR2, RegulatorID.VC_CTRL2, RegulatorID.VC_CTRL),
                                                                                        new RegulatorMapping (CommonRegulatorID.NC, null, null),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_P1V8, null, RegulatorID.VC_TERM),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_AUX1, null, null),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_AUX2, null, null),
                                                                                        new RegulatorMapping (CommonRegulatorID.VDD_REFCLK, RegulatorID.VDD_REFCLK, RegulatorID.VDD_REFCLK)
                                                                                       };

      /// <summary>
      /// Last pin configuration applied by Set_DP_Config. Public reads go through DUT_DP_Config,
      /// which hands out copies, so callers cannot change this instance.
      /// </summary>
      private DUTPinConfig _DUT_DP_Config;
      private Byte _I2C_Address;
      /// <summary>
      /// Selected DUT target, 0 to 3, starting at 0. It decides which routing branch Set_DP_Config
      /// takes and which regulator serves analog DPs.
      /// </summary>
      private Byte _DUT_Target;
      /// <summary>
      /// Written only inside Set_DP_Config and derived from DP1's mode. The DUT_Comm_Mode setter
      /// never stores it directly.
      /// </summary>
      private Si5302CommMode _DUT_Comm_Mode;

      /// <summary>
      /// Derived from the target by DUT_DP_Config_Mode: targets 0 and 2 are Software and any other
      /// target is Manual. Manual pin control is refused in Software mode.
      /// </summary>
      [Serializable]
      public enum DPConfigMode
      {
         Manual,
         Software
      }

      /// <summary>
      /// Type of the DUT board, taken from the board table. Unknown leads to permissive paths: both
      /// signal tables are defined, and regulator mapping back to board IDs yields null.
      /// </summary>
      public enum DUTBoardType
      {
         QFN,
         FiveBy,
         Unknown
      }

      /// <summary>
      /// Role of one DP. Set_DP_Config requires DP1 and DP2 to be I2C together or not at all, and
      /// DP1's mode alone fixes the communication mode.
      /// </summary>
      [Serializable]
      public enum PinMode
      {
         C1,
         I2C,
         Analog,
         Digital,
         NC
      }

      /// <summary>
      /// Each name other than Off encodes a voltage in volts, with 'P' as the decimal point. The
      /// Set_Voltage_Regulator_Level overload parses these names. Off is handled separately by
      /// Set_DP_Analog, because the name "Off" does not parse as a number.
      /// </summary>
      [Serializable]
      public enum AnalogVoltage
      {
         V1P62,
         V1P71,
         V1P80,
         V1P89,
         V1P98,
         V2P25,
         V2P37,
         V2P50,
         V2P62,
         V2P75,
         V2P97,
         V3P14,
         V3P30,
         V3P46,
         V3P63,
         Off
      }

      /// <summary>
      /// The first eight members appear only in the FiveBy column of Regulator_Map. VDD0_DUT0
      /// through VC_TERM appear only in the QFN column. VDD_REFCLK is used on both board types.
      /// </summary>
      [Serializable]
      public enum RegulatorID
      {
         VDD_DUT0,
         VDD_DUT1,
         VDD_DUT2,
         VDD_DUT3,
         VDD_TERM1,
         VDD_TERM2,
         VC_CTRL1,
         VC_CTRL2,
         VDD0_DUT0,
         VDD1_DUT0,
         VDD2_DUT0,
         VDD3_DUT0,
         VDD0_DUT1,
         VDD1_DUT1,
         VDD2_DUT1,
         VDD3_DUT1,
         VC_CTRL,
         VC_TERM,
         VDD_REFCLK
      }

      /// <summary>
      /// Holds the mode of DP1 to DP4 in a dictionary keyed 1 to 4, with every pin NC on
      /// construction. The key set never changes, so it also defines which DP numbers are valid.
      /// </summary>
      public class DUTPinConfig
      {
         private Dictionary<int, PinMode> _cfg = new Dictionary<int, PinMode> {
                                   {1, PinMode.NC},
                                   {2, PinMode.NC},
                                   {3, PinMode.NC},
                                   {4, PinMode.NC}
                                };

         public DUTPinConfig () { }

         /// <summary>
         /// Copies all four modes through the properties, giving an independent dictionary.
         /// DUT_DP_Config relies on this to hand out and keep private copies.
         /// </summary>
         public DUTPinConfig (DUTPinConfig config)
         {
            DP1 = config.DP1;
            DP2 = config.DP2;
            DP3 = config.DP3;
            DP4 = config.DP4;
         }

         public PinMode DP1
         {
            get
            {
               return Get (1);
            }
            set
            {
               Set (1, value);
            }
         }

         public PinMode DP2
         {
            get
            {
               return Get (2);
            }
            set
            {
               Set (2, value);
            }
         }

         public PinMode DP3
         {
            get
            {
               return Get (3);
            }
            set
            {
               Set (3, value);
            }
         }

         public PinMode DP4
         {
            get
            {
               return Get (4);
            }
            set
            {
               Set (4, value);
            }
         }

         /// <summary>
         /// Throws ArgumentException for any number outside 1 to 4, for example Get(5) or Get(0),
         /// before the dictionary is read.
         /// </summary>
         public PinMode Get (int dp_num)
         {
            Validate_DP_Num (dp_num);

            return _cfg [dp_num];
         }

         /// <summary>
         /// Only overwrites one of the four existing keys. Validation stops a Set from adding a
         /// fifth pin.
         /// </summary>
         public void Set (int dp_num, PinMode mode)
         {
            Validate_DP_Num (dp_num);

            _cfg [dp_num] = mode;
         }

         /// <summary>
         /// True when at least one of the four pins is Analog. Set_DP_Config then switches the
         /// analog regulator off, and Set_DP_Analog refuses to run unless this is true.
         /// </summary>
         public Boolean Has_Analog
         {
            get
            {
               return _cfg.Values.Any (mode => mode == PinMode.Analog);
            }
         }

         public override string ToString ()
         {
            return StringFormatter.GZ ("DP1 = {0}, DP2 = {1}, DP3 = {2}, DP4 = {3}", DP1, DP2, DP3, DP4);
         }

         private void Validate_DP_Num (Int32 dp_num)
         {
            if (!_cfg.ContainsKey (dp_num))
               throw new ArgumentException ("DP" + dp_num.ToString () + " is not valid.");
         }
      }

      /// <summary>
      /// Board table entry that adds the board type to the base entry's name and ID-voltage fields.
      /// It is filled by DUTBoardInfoList.Add.
      /// </summary>
      public class DUTBoardInfo : CommonIO.CommonEEVB1.DUTBoardInfo
      {
         private DUTBoardType _type;

         public DUTBoardInfo () { }

         public DUTBoardType Type
         {
            get
            {
               return _type;
            }
            set
            {
               _type = value;
            }
         }
      }

      public class ActualDUTBoardInfo : CommonIO.CommonEEVB1.DUTBoardActualInfo
      {
         private DUTBoardType _type;

         /// <summary>
         /// When info is null, Type is not assigned and keeps the enum default, QFN, the first
         /// member. Otherwise the type is copied from the matched table entry.
         /// </summary>
         public ActualDUTBoardInfo (DUTBoardInfo info, double actual_voltage) : base (info, actual_voltage, -1)
         {
            if (info != null) // is a valid DUT board
            {
               Type = info.Type;
            }
         }

         public DUTBoardType Type
         {
            get
            {
               return _type;
            }
            set
            {
               _type = value;
            }
         }
      }

      public class DUTBoardInfoList : CommonIO.CommonEEVB1.DUTBoardList<DUTBoardInfo>
      {
         public DUTBoardInfoList ()
         {

         }

         /// <summary>
         /// Every board added this way gets the same ID voltage margin of 0.3 around its nominal ID
         /// voltage.
         /// </summary>
         public void Add (DUTBoardType type, String board, double id_voltage)
         {
            base.Add (new DUTBoardInfo { Type = type, Board = board, ID_Voltage_Nominal = id_voltage, ID_Voltage_Margin = 0.3 });
         }
      }

      /// <summary>
      /// A single row of Regulator_Map. A null board ID means the common rail has no regulator on
      /// that board type.
      /// </summary>
      public class RegulatorMapping
      {
         public readonly CommonRegulatorID Common_Reg_ID;
         public readonly RegulatorID? FiveBy_Reg_ID;
         public readonly RegulatorID? QFN_Reg_ID;

         public RegulatorMapping (CommonRegulatorID common_reg_id, RegulatorID? fiveby_reg_id, RegulatorID? qfn_reg_id)
         {
            Common_Reg_ID = common_reg_id;
            FiveBy_Reg_ID = fiveby_reg_id;
            QFN_Reg_ID = qfn_reg_id;
         }

         /// <summary>
         /// Picks the column for the given board type. An Unknown board always yields null, as does
         /// a row whose column is null. For example, the VDD_P3VCOPWR row gives VDD3_DUT1 on QFN
         /// and null on FiveBy.
         /// </summary>
         public RegulatorID? Reg_ID (DUTBoardType dut_board_type)
         {
            switch (dut_board_type)
            {
               case DUTBoardType.QFN:
                  return QFN_Reg_ID;
               case DUTBoardType.FiveBy:
                  return FiveBy_Reg_ID;
            }
            return null;
         }
      }

      #region ----- Constructor and Destructor -----
      /// <summary>
      /// Creates its own MCU object for the base class. The argument passed to it comes from the
      /// MCU class and is not explained here.
      /// </summary>
      public Si5302EEVB () :
         this (new CommonIO.CommonMCU1 (true))
      {

      }

      public Si5302EEVB (CommonIO.CommonMCU1 mcu) :
         base (mcu)
      {
         // The base class is expected to have identified the DUT board by this point, because the
         // rest of the constructor reads DUT_Board.Type.
         Construct2 (null);

         // The backing field starts at 0, so this assignment differs and runs the full setter,
         // which creates the DUT I2C settings and raises the address-changed hook.
         DUT_I2C_Address = 0x55;
         _DUT_Target = 0;
         // Applies a C1-only pin setup for target 0. This also sets the initial communication mode
         // to C1, because Set_DP_Config derives it from DP1.
         Set_DP_Config (new DUTPinConfig {
                                             DP1 = PinMode.C1,
                                             DP2 = PinMode.NC,
                                             DP3 = PinMode.NC,
                                             DP4 = PinMode.NC,
                                          });

         // disable the regulators that the DUT board does not use
         if (DUT_Board.Type != DUTBoardType.Unknown) // have a board type
         {
            // NC, VDD_AUX1 and VDD_AUX2 are null in both Regulator_Map columns, so neither known
            // board type uses them.
            Set_Voltage_Regulator_Enable (CommonRegulatorID.NC, false, false);
            Set_Voltage_Regulator_Enable (CommonRegulatorID.VDD_AUX1, false, false);
            Set_Voltage_Regulator_Enable (CommonRegulatorID.VDD_AUX2, false, false);
         }

         if (DUT_Board.Type == DUTBoardType.FiveBy)
         {
            // These two rails are null only in the FiveBy column, so they are turned off only on a
            // FiveBy board.
            Set_Voltage_Regulator_Enable (CommonRegulatorID.VDD_P3VCOPWR, false, false);
            Set_Voltage_Regulator_Enable (CommonRegulatorID.VDD_P1V8, false, false);
         }
      }
      #endregion

      #region ----- Properties -----
      public override Boolean DUT_Board_Has_I2C_SEL
      {
         get
         {
            return false;
         }
      }

      /// <summary>
      /// DUT register addresses are sent as two bytes on this board.
      /// </summary>
      protected override Int32 Num_Address_Bytes
      {
         get
         {
            return 0x02;
         }
      }

      public override PartID Board_ID
      {
         get
         {
            return PartID.Si5302;
         }
      }

      /// <summary>
      /// Both accessors copy. Changing the returned object has no effect until it is passed back to
      /// Set_DP_Config.
      /// </summary>
      public DUTPinConfig DUT_DP_Config
      {
         get
         {
            return new DUTPinConfig (_DUT_DP_Config);
         }
         private set
         {
            _DUT_DP_Config = new DUTPinConfig (value);
         }
      }

      /// <summary>
      /// Targets 0 and 2 are the ones where Set_DP_Config routes DUT pins in software. On FiveBy,
      /// targets 1 and 3 only touch the I2C lines, and on QFN target 1 routes nothing.
      /// </summary>
      public DPConfigMode DUT_DP_Config_Mode
      {
         get
         {
            switch (DUT_Target)
            {
               case 0:
               case 2:
                  return DPConfigMode.Software;
               default:
                  return DPConfigMode.Manual;
            }
         }
      }

      public Si5302CommMode DUT_Comm_Mode
      {
         get
         {
            return _DUT_Comm_Mode;
         }
         set
         {
            // Setting the current mode again does nothing, so the hardware is not rewritten.
            if (value == _DUT_Comm_Mode) return;

            // Starts from a copy of the current pins so that DP3 and DP4 keep their modes through
            // the change.
            DUTPinConfig temp = DUT_DP_Config;

            switch (value)
            {
               case Si5302CommMode.None:
                  // Leaving I2C has to clear DP2 as well as DP1, because Set_DP_Config rejects a
                  // setup where only one of DP1 and DP2 is I2C.
                  if (_DUT_Comm_Mode == Si5302CommMode.I2C)
                  {
                     temp.DP1 = PinMode.NC;
                     temp.DP2 = PinMode.NC;
                  }
                  else
                  {
                     temp.DP1 = PinMode.NC;
                  }
                  break;
               case Si5302CommMode.I2C:
                  temp.DP1 = PinMode.I2C;
                  temp.DP2 = PinMode.I2C;
                  break;
               case Si5302CommMode.C1:
                  temp.DP1 = PinMode.C1;
                  temp.DP2 = PinMode.NC;
                  break;
            }

            // This call stores the new pins and sets _DUT_Comm_Mode from DP1. If the routing
            // throws, the mode is left as it was.
            Set_DP_Config (temp);
         }
      }

      /// <summary>
      /// 0 = QFN, or 5x5 without I2C, or 5x5 first device in pair with I2C
      /// 1 = 5x5 without I2C, or 5x5 second device in pair
      /// 2 = 5x5 with I2C, or 5x5 third device in pair with I2C
      /// 3 = 5x5 with I2C, or 5x5 fourth device in pair
      /// </summary>
      public override Byte DUT_Target
      {
         get
         {
            return _DUT_Target;
         }
         set
         {
            // The new target is stored before the pins are re-applied. If Set_DP_Config then
            // throws, for example for target 2 on a QFN board, the target stays at the new value.
            if (value == _DUT_Target) return;
            _DUT_Target = value;
            Do_Update_DUT_Target ();
         }
      }

      /// <summary>
      /// 0 = QFN or 5x5 without I2C or 5x5 first device in pair with I2C
      /// 1 = 5x5 without I2C or 5x5 second device in pair
      /// 2 = 5x5 with I2C or 5x5 third device in pair with I2C
      /// 3 = 5x5 with I2C or 5x5 fourth device in pair
      /// </summary>
      public override Byte[] DUT_Target_Values
      {
         get
         {
            // FiveBy boards offer four targets. QFN and Unknown boards offer only targets 0 and 1.
            switch (DUT_Board.Type)
            {
               case DUTBoardType.FiveBy:
                  return new Byte[] { 0, 1, 2, 3 };
            }
            return new Byte[] { 0, 1 };
         }
      }

      public Byte DUT_I2C_Address
      {
         get
         {
            return _I2C_Address;
         }
         set
         {
            // An unchanged address returns early. A new address replaces the DUT I2C settings with
            // a fresh object that carries only the address, then notifies the base class.
            if (value == _I2C_Address) return;
            _I2C_Address = value;

            DUT_I2C = new CommonIO.DUTI2CConfig {
                                              Address = value
                                           };
            DUT_I2C_Address_Changed (value);
         }
      }
      #endregion

      /// <summary>
      /// Board regulator to common rail. Offline, a match in either column is accepted. Otherwise
      /// only the detected board's column is searched, and an Unknown board gets null. For example,
      /// VC_CTRL on QFN matches the VDD_VCOPWR2 row, and the same ID on a FiveBy board finds no row
      /// and yields null.
      /// </summary>
      public override CommonRegulatorID? Map_Regulator_ID (RegulatorID regulator_id)
      {
         var mapping = (Is_Offline ? Regulator_Map.FirstOrDefault (m => m.FiveBy_Reg_ID == regulator_id || m.QFN_Reg_ID == regulator_id) :
               DUT_Board.Type == DUTBoardType.FiveBy ? Regulator_Map.FirstOrDefault (m => m.FiveBy_Reg_ID == regulator_id) :
               DUT_Board.Type == DUTBoardType.QFN ? Regulator_Map.FirstOrDefault (m => m.QFN_Reg_ID == regulator_id) : null);

         return mapping == null ? (CommonRegulatorID?)null : mapping.Common_Reg_ID;
      }

      /// <summary>
      /// Common rail to board regulator. It finds the row for the common ID and picks the column
      /// for the current board. For example, VDD_SVDD gives VDD_DUT1 on FiveBy and VDD1_DUT0 on
      /// QFN.
      /// </summary>
      public override RegulatorID? Map_Regulator_ID (CommonRegulatorID regulator_id)
      {
         var mapping = Regulator_Map.FirstOrDefault (m => m.Common_Reg_ID == regulator_id);

         return mapping == null ? (RegulatorID?)null : mapping.Reg_ID (DUT_Board.Type);
      }

      #region ----- MCU Config -----
      /// <summary>
      /// Applies a full pin configuration. It checks the I2C pairing, writes MCU routing for the
      /// board type and target, stores the configuration, derives the communication mode from DP1
      /// and, if any pin is analog, turns the analog regulator off. With Fast_Mode above zero the
      /// log caption is left empty and is not formatted.
      /// </summary>
      public void Set_DP_Config (DUTPinConfig config)
      {
         String caption = Fast_Mode > 0 ? "" : StringFormatter.GZ ("Set_DP_Config ( {0} )", config);
         Run_And_Log_Void (caption, () =>
         {
            // For example, DP1 = I2C with DP2 = NC is rejected, and so is DP1 = C1 with DP2 = I2C.
            // Only both-I2C or neither-I2C setups pass.
            if (((config.DP1 == PinMode.I2C && config.DP2 != PinMode.I2C) || (config.DP1 != PinMode.I2C && config.DP2 == PinMode.I2C)))
               throw new DeviceException ("Invalid DP configuration - DP1 and DP2 must be both set to I2C or neither set to I2C - ({0}).", config);

            // An Unknown board matches neither branch, so no routing is written, but the
            // configuration and communication mode are still updated below.
            if (DUT_Board.Type == DUTBoardType.QFN)
            {
               switch (DUT_Target)
               {
                  // Target 1 on a QFN board writes no routing. The configuration is only recorded.
                  case 1:
                     break;
                  case 0:
                  {
                     #region ----- TARGET=0 (QFN) -----
                     // turn off VC_CTRL regulator
                     Set_Voltage_Regulator_Enable (RegulatorID.VC_CTRL, false, false);

                     // select DUT0_PIN or DUT0_OE
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.Analog) && (config.DP4 == PinMode.Digital))
                     {
                        MCU.Set_GPO (2, 1, true); // DUT0_PIN
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.Digital) && (config.DP4 == PinMode.Analog))
                     {
                        MCU.Set_GPO (2, 1, false); // DUT0_OE
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.Digital) && (config.DP4 == PinMode.Digital))
                     {
                        MCU.Set_GPO (2, 1, false); // DUT0_OE
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.NC) && (config.DP4 == PinMode.Analog))
                     {
                        MCU.Set_GPO (2, 1, false); // DUT0_OE
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput); // route VDD_DUT0 on Si5302 evb to DP4
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.NC) && (config.DP4 == PinMode.Digital))
                     {
                        MCU.Set_GPO (2, 1, false); // DUT0_OE
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput); // route VDD_DUT0 on Si5302 evb to DP4
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.Analog) && (config.DP4 == PinMode.NC))
                     {
                        MCU.Set_GPO (2, 1, true); // DUT0_PIN
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput); // route VDD_DUT0 on Si5302 evb to DP4
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.Digital) && (config.DP4 == PinMode.NC))
                     {
                        MCU.Set_GPO (2, 1, true); // DUT0_PIN
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput); // route VDD_DUT0 on Si5302 evb to DP4
                     }
                     if ((DUT_Target == 0) && (config.DP3 == PinMode.NC) && (config.DP4 == PinMode.NC))
                     {
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput); // route VDD_DUT0 on Si5302 evb to DP4
                     }

                     // select DUT0_OE2 or I2C_EN
                     if ((DUT_Target == 0) && (config.DP1 == PinMode.I2C) && (config.DP2 == PinMode.I2C))
                     {
                        MCU.Set_GPO (2, 3, true); // I2C_EN on Si5302 board - I2C mode
                     }
                     if ((DUT_Target == 0) && ((config.DP1 == PinMode.C1) || (config.DP1 == PinMode.Digital)) && (config.DP2 == PinMode.Digital))
                     {
                        MCU.Set_GPO (2, 3, false); // DUT0_OE2 on Si5302 board - C1/GPIO mode
                     }
                     if ((DUT_Target == 0) && ((config.DP1 == PinMode.C1) || (config.DP1 == PinMode.Digital)) && (config.DP2 == PinMode.NC))
                     {
                        MCU.Set_GPO (2, 3, false); // DUT0_OE2 on Si5302 board - force to low for OE mode
                        MCU.Configure_GPIO (2, 4, F32xGPIOMode.InputOrOpenDrainOutput); // route GPIO_4 on Si5302 board to RST - else DUT is always in reset
                     }
                     if ((DUT_Target == 0) && (config.DP1 == PinMode.NC) && (config.DP2 == PinMode.Digital)) // read back OE as GPIO - pin 1 is NC, pin 2 is digital
                     {
                        MCU.Set_GPO (2, 3, false);
                        MCU.Configure_GPIO (2, 2, F32xGPIOMode.InputOrOpenDrainOutput); // route OE on Si5302 board to RST - else DUT is always in reset
                     }

                     // comm mode
                     if ((config.DP1 == PinMode.C1) && (DUT_Target == 0))
                        MCU.Set_GPO (2, 3, false); // C1 mode
                     if ((config.DP1 == PinMode.I2C) && (DUT_Target == 0))
                        MCU.Set_GPO (2, 3, true); // I2C mode
                     if ((DUT_Comm_Mode == Si5302CommMode.I2C) && (DUT_Target == 1))
                        MCU.Set_GPO (2, 3, false);
                     #endregion
                     break;
                  }
                  default:
                     throw new DeviceException ("Unsupported Target={0} for {1} DUT board.", DUT_Target, DUT_Board.Type);
               }
            }
            else if (DUT_Board.Type == DUTBoardType.FiveBy)
            {
               // Both FiveBy analog regulators are switched off before any routing, on every
               // target, so an analog level never survives a pin change.
               Set_Voltage_Regulator_Enable (RegulatorID.VC_CTRL1, false, false);
               Set_Voltage_Regulator_Enable (RegulatorID.VC_CTRL2, false, false);

               switch (DUT_Target)
               {
                  // The DP1 block runs before the DP2 block, and both write port 3 bits 0 and 3,
                  // so DP2's values win on those shared bits. For example, DP1 = Analog with DP2 =
                  // Digital ends with bit 1 high from DP1, and bits 0 and 2 low and bit 3 high
                  // from DP2.
                  case 0:
                  {
                     #region ----- TARGET=0 (5x5) -----
                     // for DUT.PIN1, DUT0
                     if (config.DP1 == PinMode.Analog)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 1, true);
                        MCU.Set_GPO (3, 2, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     if (config.DP1 == PinMode.Digital)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 1, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     if (config.DP1 == PinMode.C1)
                     {
                        MCU.Set_GPO (2, 0, true);
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 1, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     // This also runs when only DP2 is I2C. The pairing check above means that
                     // happens only when DP1 is I2C too.
                     if ((config.DP1 == PinMode.I2C) || (config.DP2 == PinMode.I2C))
                     {
                        MCU.Set_GPO (3, 3, false);
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 0, true);
                     }
                     if (config.DP1 == PinMode.NC)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Configure_GPIO (2, 0, F32xGPIOMode.InputOrOpenDrainOutput);
                        MCU.Set_GPO (3, 1, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     // for DUT.PIN2, DUT0
                     if (config.DP2 == PinMode.Analog)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 1, false);
                        MCU.Set_GPO (3, 2, true);
                        MCU.Set_GPO (3, 3, true);
                     }
                     if (config.DP2 == PinMode.Digital)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 2, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     if (config.DP2 == PinMode.NC)
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Configure_GPIO (2, 1, F32xGPIOMode.InputOrOpenDrainOutput);
                        MCU.Set_GPO (3, 2, false);
                        MCU.Set_GPO (3, 3, true);
                     }
                     #endregion
                     break;
                  }
                  case 1:
                  {
                     #region ----- TARGET=1 (5x5) -----
                     // for DUT.PIN1, DUT1 - ignored in this target mode
                     // for DUT.PIN2, DUT1 - ignored in this target mode
                     if ((config.DP1 == PinMode.I2C) || (config.DP2 == PinMode.I2C))
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 4, false);
                     }
                     #endregion
                     break;
                  }
                  // Same layout as target 0, moved to port 3 bits 4 to 7, with port 2 bits 4 and 5
                  // as the released lines.
                  case 2:
                  {
                     #region ----- TARGET=2 (5x5) -----
                     // for DUT.PIN1, DUT2
                     if (config.DP1 == PinMode.Analog)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 5, true);
                        MCU.Set_GPO (3, 6, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     if (config.DP1 == PinMode.Digital)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 5, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     if (config.DP1 == PinMode.C1)
                     {
                        MCU.Set_GPO (2, 4, true);
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 5, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     // Clears port 3 bit 0, the target-0 I2C line, and sets bit 4, so only one of
                     // the two targets is left enabled for I2C.
                     if ((config.DP1 == PinMode.I2C) || (config.DP2 == PinMode.I2C))
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 7, false);
                        MCU.Set_GPO (3, 4, true);
                     }
                     if (config.DP1 == PinMode.NC)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Configure_GPIO (2, 4, F32xGPIOMode.InputOrOpenDrainOutput);
                        MCU.Set_GPO (3, 5, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     // for DUT.PIN2, DUT2
                     if (config.DP2 == PinMode.Analog)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 5, false);
                        MCU.Set_GPO (3, 6, true);
                        MCU.Set_GPO (3, 7, true);
                     }
                     if (config.DP2 == PinMode.Digital)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Set_GPO (3, 6, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     if (config.DP2 == PinMode.NC)
                     {
                        MCU.Set_GPO (3, 4, false);
                        MCU.Configure_GPIO (2, 5, F32xGPIOMode.InputOrOpenDrainOutput);
                        MCU.Set_GPO (3, 6, false);
                        MCU.Set_GPO (3, 7, true);
                     }
                     #endregion
                     break;
                  }
                  case 3:
                  {
                     #region ----- TARGET=3 (5x5) -----
                     // for DUT.PIN1, DUT3 - ignored in this target mode
                     // for DUT.PIN2, DUT3 - ignored in this target mode
                     if ((config.DP1 == PinMode.I2C) || (config.DP2 == PinMode.I2C))
                     {
                        MCU.Set_GPO (3, 0, false);
                        MCU.Set_GPO (3, 4, false);
                     }
                     #endregion
                     break;
                  }
                  default:
                     throw new DeviceException ("Unsupported Target={0} for {1} DUT board.", DUT_Target, DUT_Board.Type);
               }
            }

            // update board state
            _DUT_DP_Config = config;

            // The previous mode is kept so that OnDUTModeUpdated runs only on a real change.
            var orig_mode = DUT_Comm_Mode;

            // Only DP1 decides the mode. Analog, Digital and NC on DP1 all give None, with the
            // base communication mode set to Unconfigured.
            switch (config.DP1)
            {
               case PinMode.C1:
                  _DUT_Communication_Mode = DUTCommunicationMode.C1;
                  _DUT_Comm_Mode = Si5302CommMode.C1;
                  break;
               case PinMode.I2C:
                  _DUT_Communication_Mode = DUTCommunicationMode.I2C;
                  _DUT_Comm_Mode = Si5302CommMode.I2C;
                  break;
               default:
                  _DUT_Communication_Mode = DUTCommunicationMode.Unconfigured;
                  _DUT_Comm_Mode = Si5302CommMode.None;
                  break;
            }

            if (orig_mode != _DUT_Comm_Mode)
               OnDUTModeUpdated ();

            // The nested call runs after the store above, so its Has_Analog check passes. It
            // switches off the regulator that feeds analog DPs for this board and target.
            if (config.Has_Analog) // disable analog when chaning config
               Set_DP_Analog (AnalogVoltage.Off);
         });
      }

      /// <summary>
      /// Drives a single Digital-mode DP. It throws if the pin is in any other mode. Depending on
      /// the board and pin, the level goes either to a DUT signal or to a regulator, where Logic0
      /// turns the regulator off and any other state sets it to 3.3 V and enables it.
      /// </summary>
      public void Set_DP_Digital (Int32 dp_num, SignalState state)
      {
         String caption = Fast_Mode > 0 ? "" : StringFormatter.GZ ("Set_DP_Digital ( DP{0} = {1} )", dp_num, state);
         Run_And_Log_Void (caption, () =>
         {
            PinMode mode = DUT_DP_Config.Get (dp_num);
            if (mode != PinMode.Digital)
               throw new DeviceException ("Cannot set DP{0} digital param when mode = {1}", dp_num, mode);

            DP_DigitalSettings settings = Get_DP_Digital_Settings (dp_num);
            if (settings.Is_DUT_Signal)
            {
               Set_DUT_Signal (settings.DUT_Signal, state);
            }
            else
            {
               if (state == SignalState.Logic0)
                  Set_Voltage_Regulator_Enable (settings.Regulator, false, false);
               else
                  Set_Voltage_Regulator_Level (settings.Regulator, 3.3, true, false);
            }
         });
      }

      // An analog DP level by its name: V1P62 is 1.62 V.
      void Set_Voltage_Regulator_Level (RegulatorID regulator, AnalogVoltage voltage, bool enable_after_set, bool pause_for_settle_time)
      {
         // For example, V2P37 becomes "2P37" after the first character is dropped, then "2.37",
         // which parses to 2.37 volts. The invariant culture makes the '.' parse the same on every
         // locale. Off would become "ff" and fail to parse, so callers must handle Off first.
         double volts = double.Parse (voltage.ToString ().Substring (1).Replace ('P', '.'), System.Globalization.CultureInfo.InvariantCulture);
         Set_Voltage_Regulator_Level (regulator, volts, enable_after_set, pause_for_settle_time);
      }

      /// <summary>
      /// Sets or removes the level on analog DPs. It throws unless at least one pin is Analog. One
      /// regulator feeds all analog pins, and Get_SPPPB_Regulator picks it from the board type and
      /// target.
      /// </summary>
      public void Set_DP_Analog (AnalogVoltage voltage)
      {
         String caption = Fast_Mode > 0 ? "" : StringFormatter.GZ ("Set_DP_Analog ( {0} )", voltage);
         Run_And_Log_Void (caption, () =>
         {
            if (!DUT_DP_Config.Has_Analog) // no analog mode DPs
               throw new Exception ("No analog DPs configured");

            RegulatorID sp_ppb_regulator = Get_SPPPB_Regulator ();

            if (voltage == AnalogVoltage.Off)
            {
               Set_Voltage_Regulator_Enable (sp_ppb_regulator, false, false);
            }
            else
            {
               Set_Voltage_Regulator_Level (sp_ppb_regulator, voltage, true, false);
            }
         });
      }

      /// <summary>
      /// Measures the voltage of the same regulator that Set_DP_Analog drives. No analog mode is
      /// required before the read.
      /// </summary>
      public Double Read_DP_Analog ()
      {
         String caption = Fast_Mode > 0 ? "" : "Read_DP_Analog ( )";
         return Run_And_Log_And_Return<Double> (caption, Private_Read_Analog_Module);
      }

      /// <summary>
      /// This command sets the control pin, DUT.C1 according to the state.
      /// </summary>
      /// <param name="state"> Low or high level. </param>
      public void Set_Manual_C1 (SignalState state)
      {
         String caption = "Set_Manual_C1 ( " + state.ToString () + " )";
         Run_And_Log_Void (caption, () =>
         {
            // The check throws for targets 0 and 2, the Software mode targets, so this only
            // proceeds on targets 1 and 3 and on any other Manual target.
            Validate_DUT_Not_QFN_Target ();

            Si5302PinID id;
            if (DUT_Board.Type == DUTBoardType.QFN)
            {
               id = Si5302PinID.C1_DUT1;
            }
            else
            {
               // On boards other than QFN, target 1 uses the CTRL0 pin and every other allowed
               // target uses the CTRL2 pin.
               id = (DUT_Target == 1) ? Si5302PinID.C1_I2C_CTRL0 : Si5302PinID.C1_I2C_CTRL2;
            }

            Set_DUT_Signal (id, state);
         });
      }

      /// <summary>
      /// FS is labeled, INT_OUT in C1 mode and OE in I2C mode.
      /// </summary>
      public void Set_Manual_OE_FS (SignalState state)
      {
         String caption = "Set_Manual_OE_FS ( " + state.ToString () + " )";
         // The logged action is empty. The validation, pin choice and signal write below run after
         // it, outside the logging wrapper.
         Run_And_Log_Void (caption, () => { });

         Validate_DUT_Not_QFN_Target ();

         Si5302PinID id;
         if (DUT_Board.Type == DUTBoardType.QFN)
         {
            id = Si5302PinID.OE_DUT1;
         }
         else
         {
            // Picks the pin the same way as Set_Manual_C1: target 1 uses the CTRL0 variant and any
            // other allowed target the CTRL2 variant.
            id = (DUT_Target == 1) ? Si5302PinID.OE_VC_CTRL0 : Si5302PinID.OE_VC_CTRL2;
         }

         Set_DUT_Signal (id, state);
      }
      #endregion

      #region ----- _Config tables -----
      /// <summary>
      /// Lists the two known boards with their nominal ID voltages. Each entry gets the fixed 0.3
      /// margin from DUTBoardInfoList.Add.
      /// </summary>
      protected override void Define_DUT_Boards ()
      {
         this.Tables.DUT_Boards.Add (DUTBoardType.FiveBy, "Generic - 5x5", 1.335);
         this.Tables.DUT_Boards.Add (DUTBoardType.QFN, "Kyoto - QFN", 2.235);

         this.Tables.DUT_Boards.Validate ();
      }
      #endregion

      #region ----- Abstract Implementation -----
      /// <summary>
      /// No probing is done here. The part is always reported as this device, C1, I2C and mode
      /// configuration are enabled, SPI is not, and hardware command mode is used.
      /// </summary>
      protected override void Detect_DUT_And_Configure_Comms ()
      {
         Part_ID_Or_Fallback = Part_ID = PartID.Si5302;
         base.Supports_DUT_C1 = true;
         base.Supports_DUT_I2C = true;
         base.Supports_DUT_SPI = false;
         base.Supports_DUT_Mode_Config = true;
         PAGE_Register_Address = 0xFF;
         DUT_Command_Mode = DUTCommandMode.Hardware_Command;
      }
      #endregion

      #region ----- Impl -----
      /// <summary>
      /// A QFN board gets the first list, a FiveBy board the second, and an Unknown board gets
      /// both. The two lists reuse the same numeric columns under different signal IDs. For
      /// example, OE_DUT0 and PIN1_DUT0 share their first three values.
      /// </summary>
      protected override void Do_Define_DUT_Signals (Si5302DUTSignalDictionary table)
      {
         if ((DUT_Board.Type == DUTBoardType.QFN) || (DUT_Board.Type == DUTBoardType.Unknown)) // offline doesn't have any DUT boards, so define signals for all possible and hope for the best
         {
            table.Add (Si5302PinID.OE_DUT0, "", 0x02, 0x00, 0x09, 0x00, SignalDirection.Output, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.OE_VC_CTRL0, "", 0x02, 0x01, 0x0B, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.C1_DUT0, "", 0x02, 0x02, 0x0D, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.C1_I2C_CTRL0, "", 0x02, 0x03, 0x0F, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN4_DUT0, "", 0x02, 0x04, 0x11, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.OE_DUT1, "", 0x02, 0x05, 0x13, 0x00, SignalDirection.Output, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.C1_DUT1, "", 0x02, 0x06, 0x15, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
         }

         if ((DUT_Board.Type == DUTBoardType.FiveBy) || (DUT_Board.Type == DUTBoardType.Unknown)) // offline doesn't have any DUT boards, so define signals for all possible and hope for the best
         {
            table.Add (Si5302PinID.PIN1_DUT0, "", 0x02, 0x00, 0x09, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN2_DUT0, "", 0x02, 0x01, 0x0B, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN1_DUT1, "", 0x02, 0x02, 0x0D, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN2_DUT1, "", 0x02, 0x03, 0x0F, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN1_DUT2, "", 0x02, 0x04, 0x11, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN2_DUT2, "", 0x02, 0x05, 0x13, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN1_DUT3, "", 0x02, 0x06, 0x15, 0x00, SignalDirection.Input, LogicMode.Active_High, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.PIN2_DUT3, "", 0x02, 0x07, 0x17, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.I2C_EN_DUT0, "", 0x03, 0x00, 0x19, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT0_SEL_PIN1, "", 0x03, 0x01, 0x1B, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT0_SEL_PIN2, "", 0x03, 0x02, 0x1D, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT0_PIN_DISABLE, "", 0x03, 0x03, 0x1F, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.I2C_EN_DUT2, "", 0x03, 0x04, 0x21, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT2_SEL_PIN1, "", 0x03, 0x05, 0x23, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT2_SEL_PIN2, "", 0x03, 0x06, 0x25, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
            table.Add (Si5302PinID.DUT2_PIN_DISABLE, "", 0x03, 0x07, 0x27, 0x00, SignalDirection.Output, LogicMode.Active_Low, GPOMode.QuasiBidirectional);
         }
      }

      /// <summary>
      /// Converts a DUT target into the target used for C1 traffic. On QFN, 0 becomes 1 and 1
      /// becomes 3, and any other value throws NotSupportedException. FiveBy and Unknown boards
      /// pass the value through unchanged.
      /// </summary>
      protected override byte C1_Target (byte dut_target)
      {
         if (DUT_Board.Type == DUTBoardType.QFN)
         {
            switch (dut_target)
            {
               case 0:
                  return 1;
               case 1:
                  return 3;
            }
            throw new NotSupportedException ();
         }
         else // 5x5
         {
            return dut_target;
         }
      }

      private Si5302PinID Get_Dynamic_DUT_Signal_Name (Int32 dut_num)
      {
         // The signal is looked up by matching a signal ID's name to this composed text, e.g.
         // PIN1_DUT2 for DP1 on target 2. If no ID has that name, the call throws.
         var signal_name = "PIN" + dut_num.ToString () + "_DUT" + DUT_Target.ToString ();
         // Scans the defined signals in order and compares each ID's name as text. On a QFN board
         // no PINn_DUTm entries exist, so this lookup throws.
         var signal = Tables.DUT_Signals.Values.FirstOrDefault (i => i.ID.ToString () == signal_name);
         if (signal == null)
            throw new DeviceException ("Unsupported DUT Signal for DUT{0}, Target{1} ({2}).", dut_num, DUT_Target, DUT_Board.Type);

         return signal.ID;
      }

      /// <summary>
      /// Re-applies the stored configuration so the routing follows the newly selected target.
      /// </summary>
      private void Do_Update_DUT_Target ()
      {
         Set_DP_Config (DUT_DP_Config);
      }

      /// <summary>
      /// Throws on targets 0 and 2, where pins are routed in software, so manual pin helpers only
      /// run on Manual targets.
      /// </summary>
      private void Validate_DUT_Not_QFN_Target ()
      {
         if (DUT_DP_Config_Mode == DPConfigMode.Software)
            throw new DeviceException ("Cannot retrieve the active signal in (software mode) Target={0} when the default register has one pin set to C1 and the other NC.", DUT_Target);
      }

      /// <summary>
      /// Explicit interface members that forward to the matching base-class members.
      /// </summary>
      ActualDUTBoardInfo ISi5302EEVB.DUT_Board { get { return base.DUT_Board; } }

      int ISi5302EEVB.Fast_Mode { get { return base.Fast_Mode; } set { base.Fast_Mode = value; } }

      void ISi5302EEVB.Set_DUT_Signal (Si5302PinID id, Boolean state)
      {
         base.Set_DUT_Signal (id, state);
      }

      void ISi5302EEVB.Set_DUT_Signal (Si5302PinID id, SignalState state)
      {
         base.Set_DUT_Signal (id, state);
      }

      SignalState ISi5302EEVB.Read_DUT_Signal (Si5302PinID id)
      {
         return base.Read_DUT_Signal (id);
      }

      protected override ActualDUTBoardInfo Create_Actual_DUT_Board_Info (DUTBoardInfo info, double actual_id_voltage)
      {
         return new ActualDUTBoardInfo (info, actual_id_voltage);
      }

      /// <summary>
      /// Chooses the regulator that feeds analog DPs. QFN always uses VC_CTRL. Other board types
      /// use VC_CTRL1 for targets 0 and 1 and VC_CTRL2 for targets 2 and 3, and any other target
      /// falls through to NotImplementedException.
      /// </summary>
      private RegulatorID Get_SPPPB_Regulator ()
      {
         switch (DUT_Board.Type)
         {
            case DUTBoardType.QFN:
               return RegulatorID.VC_CTRL; // note "CTRL" vs. "CTRL1" or "CTRL2"
            default:
            {
               switch (DUT_Target)
               {
                  case 0:
                  case 1:
                     return RegulatorID.VC_CTRL1;
                  case 2:
                  case 3:
                     return RegulatorID.VC_CTRL2;
               }
               break;
            }
         }
         throw new NotImplementedException ();
      }

      private Double Private_Read_Analog_Module () { return Measure_Regulator_Voltage (Get_SPPPB_Regulator ()); }
      #endregion

      /// <summary>
      /// Result of resolving a Digital-mode DP. Is_DUT_Signal decides whether Set_DP_Digital uses
      /// DUT_Signal or Regulator.
      /// </summary>
      private class DP_DigitalSettings
      {
         public Boolean Is_DUT_Signal;
         public Boolean Is_Voltage_Regulator;
         public Si5302PinID DUT_Signal;
         public RegulatorID Regulator;
      }

      private DP_DigitalSettings Get_DP_Digital_Settings (Int32 dp_num)
      {
         return Get_DP_Digital_Settings (dp_num, DUT_DP_Config);
      }

      /// <summary>
      /// Resolves a DP against the given configuration rather than the stored one. It throws
      /// ArgumentException unless that pin is Digital.
      /// </summary>
      private DP_DigitalSettings Get_DP_Digital_Settings (Int32 dp_num, DUTPinConfig config)
      {
         if (config.Get (dp_num) != PinMode.Digital)
            throw new ArgumentException ("DP Num must be configured as Digital");

         var settings = new DP_DigitalSettings ();
         switch (DUT_Board.Type)
         {
            case DUTBoardType.QFN:
            {
               #region ----- DUT_Board.Type == QFN -----
               switch (dp_num)
               {
                  case 1:
                     settings.Is_DUT_Signal = true;
                     settings.DUT_Signal = Si5302PinID.C1_DUT0;
                     break;
                  case 2:
                     settings.Is_DUT_Signal = true;
                     settings.DUT_Signal = Si5302PinID.PIN4_DUT0;
                     break;
                  case 3:
                     settings.Is_DUT_Signal = true;
                     settings.DUT_Signal = Si5302PinID.OE_DUT0;
                     break;
                  // On QFN, DP4 drives the VC_CTRL regulator when DP3 is also Digital. Otherwise
                  // it shares the OE_DUT0 signal with DP3.
                  case 4:
                     if (config.DP3 == PinMode.Digital)
                     {
                        settings.Is_Voltage_Regulator = true;
                        settings.Regulator = RegulatorID.VC_CTRL;
                     }
                     else
                     {
                        settings.Is_DUT_Signal = true;
                        settings.DUT_Signal = Si5302PinID.OE_DUT0;
                     }
                     break;
                  default:
                     throw new NotImplementedException ();
               }
               #endregion
               break;
            }
            default:
            {
               #region ----- DUT_Board.Type == FiveBy -----
               // FiveBy and Unknown boards have only two digital DPs per target, so DP3 and DP4
               // are rejected. For example, DP2 on target 2 resolves by name to PIN2_DUT2.
               if (dp_num >= 3)
                  throw new DeviceException ("Invalid DP{0} for 5x5 DUT", dp_num);

               settings.Is_DUT_Signal = true;
               settings.DUT_Signal = Get_Dynamic_DUT_Signal_Name (dp_num);
               #endregion
               break;
            }
         }
         return settings;
      }
   }
}
