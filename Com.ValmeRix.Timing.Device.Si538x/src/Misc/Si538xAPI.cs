/*
 * Connects to an Si538x evaluation board, either through a USB device or offline for a given part,
 * and builds its objects in a fixed order. Each constructor first calls Construct and then
 * Init_Board. Init_Board creates the MCU, then one board object chosen by board type, then the
 * DUT. When a clock stick board exists, Board and RP route to it instead of the base members. The
 * label properties combine the board type, part, revision and, for firmware-based customer parts,
 * the firmware release, and _Write_Register_Allowed blocks writes to PTE registers in mostly
 * read-only mode.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using A;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
  public class Si538xAPI : CommonEEVBAP1<Si538xMCU, ICommonEVB1, Si538xEEVB, Si538xDUT, Si538xRegisterMap>, IDUTEVBDeviceAPI
  {
    /// <summary>
    /// Set only by the part-id constructor; Init_Board uses it to build the offline engineering or
    /// customer board.
    /// </summary>
    private PartID _Part_ID;

    /// <summary>
    /// Runs once before the type is first used, so the part family service is registered before any
    /// instance exists.
    /// </summary>
    static Si538xAPI()
    {
      PartFamilyServices.Register<Si538xPartFamilyService>();
    }

    public Si538xAPI()
    {
      Construct(false, new DoesSupportUSBXpressDeviceDelegate(Si538xUtils.Is_538x_EVB));
      // Passing null makes Init_Board read the board type from the USB device, and it throws if
      // the API is offline.
      Init_Board(null);
    }

    public Si538xAPI(PartID part_id, BoardTypeID board_type = BoardTypeID.Engineering)
    {
      // Unknown and Any_Good do not name a concrete part, so they are rejected before anything is
      // constructed.
      if ((part_id == PartID.Unknown) || (part_id == PartID.Any_Good))
        throw new ArgumentException("Unable to create Si538x API on non-real " + part_id.ToString());

      Construct(true, new DoesSupportUSBXpressDeviceDelegate(Si538xUtils.Is_538x_EVB));

      // Must be assigned before Init_Board, which reads it when building an offline board.
      _Part_ID = part_id;

      Init_Board(board_type);
    }

    internal Si538xAPI(USBXpressDevice usb)
    {
      Construct(usb);

      Init_Board(null);
    }

    public static Si538xAPIFactory Factory
    {
      get { return Si538xAPIFactory.Instance; }
    }

    public static IList<Si538xAPI> APIs
    {
      get { return Factory.APIs; }
    }

    public Si538xCEVB CEVB { get; private set; }

    IEVB IDUTEVBDeviceAPI.EVB
    {
      get { return Board; }
    }

    public Si538xClockStickEVB Clock_Stick { get; private set; }

    /// <summary>
    /// The ClockStick case in Init_Board never assigns EVB, so the clock stick object has to be
    /// returned from here.
    /// </summary>
    public override IBoard Board
    {
      get
      {
        if (Clock_Stick != null)
          return Clock_Stick;

        return base.Board;
      }
    }

    /// <summary>
    /// Same routing as Board: a clock stick does its own register programming.
    /// </summary>
    public override IRegisterProgrammerMultiByte RP
    {
      get
      {
        if (Clock_Stick != null)
          return Clock_Stick;

        return base.RP;
      }
    }

    public override String Family_Label
    {
      get { return XDF.ZZ(150178); }
    }

    public override PartFamilyID Part_Family_ID
    {
      get { return PartFamilyID.Si538x_4x; }
    }

    public Si538xArchID Arch_ID_Or_Fallback
    {
      get { return Si538xUtils.Architecture(Part_ID_Or_Fallback); }
    }

    public Si538xDieRevision Die_Revision
    {
      get { return DUT.Die_Revision; }
    }

    public Si538xGenerationID Gen
    {
      // Falls back to Unknown when the DUT has no part, which Device_Revision then passes to the
      // revision lookup.
      get { return (DUT.Part != null) ? DUT.Part.Gen_ID : Si538xGenerationID.Unknown; }
    }

    public Si538xDeviceRevision Device_Revision
    {
      get { return Si538xGlobals.Revisions.Device_Rev(Gen, Die_Revision); }
    }

    public override String Board_Label_Short
    {
      get
      {
        // Any board type not listed here throws instead of returning a label.
        switch (Board_Type)
        {
          case BoardTypeID.Engineering:
            return XDF.ZZ(150197) + Part_ID.ToString();

          case BoardTypeID.Customer:
            return DUT.Part_Name_With_Grade + XDF.ZZ(150214) + Device_Revision.ToString() + XDF.ZZ(150225);

          case BoardTypeID.Clock_Control_Module:
            return XDF.ZZ(150234);

          case BoardTypeID.ClockStick:
            return Part_ID.ToString() + XDF.ZZ(150267);

          default:
            throw new Exception(XDF.ZZ(150292));
        }
      }
    }

    public override String Board_Label_Long
    {
      get
      {
        if (Board_Type == BoardTypeID.Engineering)
          return XDF.ZZ(150197) + Part_ID.ToString() + " (" + EEVB.MCU_Board_Serial_Number + ") with "
                 + EEVB.DUT_Board.Part_ID.ToString() + " (" + EEVB.DUT_Board_Serial_Number;

        if (Board_Type != BoardTypeID.Customer)
          return Board_Label_Short;

        String r = Board_Label_Short; // Use short instead of long because Timing EEVB is the same as the long, except with serial numbers

        Si538xPart cpart = Part_Or_Fallback as Si538xPart;

        // The firmware is read only for firmware-based parts. A failed read is caught, so the
        // label is still returned with fallback text appended.
        if ((cpart != null) && cpart.Is_Firmware_Based)
        {
          try
          {
            r += XDF.ZZ(150416) + DUT.Read_Firmware_Release();
          }
          catch (Exception e)
          {
            EPK.DZ(e, XDF.ZZ(150427));

            r += XDF.ZZ(150518);
          }
        }

        return r;
      }
    }

    public override Boolean Supports_Write_CLI
    {
      get { return true; }
    }

    public static Int32 Discover()
    {
      return Factory.Discover();
    }

    public static void Undiscover()
    {
      Factory.Undiscover();
    }

    public override String ToString()
    {
      String sb = base.ToString();

      // The device revision is appended only when the die revision is known.
      if (Die_Revision != Si538xDieRevision.Unknown)
        sb += XDF.ZZ(150553) + Si538xGlobals.Revisions.Device_Rev(Gen, Die_Revision);

      return sb;
    }

    public override void Ready_For_Programming(ReadyForProgrammingScan scan)
    {
      base.Ready_For_Programming(scan);

      // After the base step, power is turned on unless the board's skip flag is set. Customer
      // boards enable the core and 3.3 V DUT regulators, and engineering boards set VDD_0 and
      // VDD12 to 3.3 V.
      if (Board_Type == BoardTypeID.Customer)
      {
        if (!CEVB.Skip_Regulator_Setup_In_Design_Sync)
        {
          CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_CORE, true, false);
          CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_3P3V, true, false);
        }
      }
      else if (Board_Type == BoardTypeID.Engineering)
      {
        if (!EEVB.Skip_Regulator_Setup_In_Design_Sync)
        {
          EEVB.Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDD_0, 3.3, true, false);
          EEVB.Set_Voltage_Regulator_Level(CommonEEVB1.RegulatorID.VDD12, 3.3, true, false);
        }
      }
    }

    public void Write_PTE_NVM_File_Volatile(String filename, Si538xPTENVMFile.WriteOptions opts)
    {
      Si538xPTENVMFile file = new Si538xPTENVMFile(filename);

      file.Write_Volatile(this, opts);
    }

    private void Init_Board(BoardTypeID? board_type)
    {
      // An offline API has no USB device to query, so it needs an explicit board type.
      if (Is_Offline)
      {
        if (!board_type.HasValue)
          throw new Exception(XDF.ZZ(150566));

        MCU = new Si538xMCU(true);
      }
      else
      {
        if (!board_type.HasValue)
        {
          // Online with no type given: the type comes from the USB device, and construction fails
          // if it is not recognized.
          board_type = TimingUtils.Board_Type(USB);

          if (!board_type.HasValue)
            throw new AGL(XDF.ZZ(150649), new Object[] { USB.Strings });
        }

        MCU = new Si538xMCU(USB);

        _Unique_ID = MCU.Read_Motherboard_Serial_Number(HexFormat.Coder);
      }

      Board_Type = board_type.Value;

      // Only Engineering and Customer set EVB. ClockStick sets Clock_Stick alone, and every other
      // type throws.
      switch (board_type.Value)
      {
        case BoardTypeID.Engineering:
          if (Is_Offline)
            EEVB = new Si538xEEVB(MCU, _Part_ID);
          else
            EEVB = new Si538xEEVB(MCU);

          EVB = EEVB;

          break;

        case BoardTypeID.Customer:
          if (Is_Offline)
            CEVB = new Si538xCEVB(MCU, _Part_ID);
          else
            CEVB = new Si538xCEVB(this);

          EVB = CEVB;

          break;

        case BoardTypeID.ClockStick:
          Clock_Stick = new Si538xClockStickEVB(MCU);

          break;

        default:
          throw new Exception(XDF.ZZ(150787));
      }

      // Built last because it takes this API, whose MCU and board objects now exist.
      DUT = new Si538xDUT(this);

      if (Is_Online)
      {
        // Only online customer boards with parts that are not firmware-based get PADPIO_PWR_SEL
        // set to 1. A failed write is caught, so construction still completes.
        if ((Board_Type == BoardTypeID.Customer) && !Si538xUtils.Is_Firmware_Based(Part_ID))
        {
          try
          {
            DUT.Write_Setting(Si5380Field.PADPIO_PWR_SEL, 1UL);
          }
          catch (Exception e)
          {
            EPK.IZ(XDF.ZZ(150844), e.Message);
          }
        }
      }
    }

    /// <summary>
    /// Returns false only in mostly read-only mode, once the run state is past Brand_New, and when
    /// some register at addr has NVM type PTE. For example, an address that maps to one plain
    /// register and one PTE register gives false.
    /// </summary>
    internal Boolean _Write_Register_Allowed(UInt32 addr)
    {
      if (Is_Mostly_Read_Only)
      {
        if (MiscU.Run_State != MiscU.RunState.Brand_New)
        {
          return Reg_Map.Registers_For_Address(addr).All(x => x.NVM_Type != NVMType.PTE);
        }
      }

      return true;
    }
  }
}
