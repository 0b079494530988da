/*
 * Drives the Si52200 evaluation board through the shared CommonEEVB1 base. It fixes the board
 * identity, maps its six regulators to and from the common regulator IDs, and declares the DUT's
 * board-ID inputs and its output-enable, power-down and SA outputs. Detect_DUT_And_Configure_Comms
 * powers VDDIO and VDD, then sets up an I2C-only link with a fixed page register, which the
 * page-and-address method depends on. The DUT_I2C_Write override watches writes to that register
 * and keeps the last page byte in XL, so each new page byte is built from the one last written.
 */
using System;
using System.Threading;
using Msg = Com.ValmeRix.Timing.Misc.Log;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.USBXp;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Si52200.Data;



namespace Com.ValmeRix.Timing.Device.Si52200.IO
{
   // The members stand in ISi52200EEVB.cs; this part adds the base interface.
   public partial interface ISi52200EEVB : ICommonEEVB1<Si52200DUTSignal, Si52200DUTSignalDictionary>
   {   
   }

   
   public class Si52200EEVB :  CommonEEVB1<Si52200Design, Si52200EEVB.RegulatorID,
                                           Si52200PinID, Si52200DUTSignal, Si52200DUTSignalDictionary,
                                           CommonEEVB1.DUTBoardInfo, CommonEEVB1.DUTBoardList, CommonEEVB1.DUTBoardActualInfo>, ISi52200EEVB
   {
      /// <summary>
      /// Board-level regulators; VFORCE is the one paired with the common DUTSignals ID in both
      /// Map_Regulator_ID methods.
      /// </summary>
      public enum RegulatorID
      {
         VDD, VDDR, VDDX,
         VFORCE, VDDA, VDDIO
      }

      /// <summary>
      /// Selectable levels in rising order, so ordinal comparisons follow voltage; the 25 voltages
      /// take ordinals 0 through 24 and Off takes 25.
      /// </summary>
      public enum AnalogVoltage
      {
         V0P90,   // 0.9V
         V0P95,   // 0.95V
         V1P00,   // 1.0V
         V1P05,   // 1.05V

         V1P10,   // 1.1V
         V1P35,   // 1.35V
         V1P42,   // 1.42V
         V1P50,   // 1.5V

         V1P57,   // 1.57V
         V1P62,   // 1.62V
         V1P65,   // 1.65V
         V1P71,   // 1.71V

         V1P80,   // 1.8V
         V1P89,   // 1.89V
         V1P98,   // 1.98V
         V2P25,   // 2.25V

         V2P37,   // 2.37V
         V2P50,   // 2.5V
         V2P62,   // 2.62V
         V2P75,   // 2.75V

         V2P97,   // 2.97V
         V3P14,   // 3.14V
         V3P30,   // 3.3V
         V3P46,   // 3.46V

         V3P63,   // 3.63V
         Off
      }

      // For interface:
      CommonEEVB1.DUTBoardActualInfo ISi52200EEVB.DUT_Board { get { return DUT_Board; } }
      /// <summary>
      /// Explicit ISi52200EEVB members that forward to the inherited members of the same name.
      /// </summary>
      int ISi52200EEVB.Fast_Mode { get { return Fast_Mode; } set { Fast_Mode = value; } }
      void ISi52200EEVB.Set_DUT_Signal(Si52200PinID pin_id, bool signal_state) { Set_DUT_Signal(pin_id, signal_state); }
      void ISi52200EEVB.Set_DUT_Signal(Si52200PinID pin_id, SignalState signal_state) { Set_DUT_Signal(pin_id, signal_state); }
      SignalState ISi52200EEVB.Read_DUT_Signal(Si52200PinID pin_id) { return Read_DUT_Signal(pin_id); }

      /// <summary>
      /// Last byte written to the page register, captured by DUT_I2C_Write;
      /// Set_DUT_Page_And_Address builds the next page byte from it, and it is 0 until the first
      /// such write.
      /// </summary>
      byte XL;

      /// <summary>
      /// Runs base.Construct2 with null once the base constructor has taken the MCU.
      /// </summary>
      public Si52200EEVB(CommonMCU1 mcu) : base(mcu) { base.Construct2(null); }
      /// <summary>
      /// Creates its own CommonMCU1, passing true, and chains to the MCU constructor.
      /// </summary>
      public Si52200EEVB() : this(new CommonMCU1(true)) { }

      public override bool DUT_Board_Has_I2C_SEL { get { return false; } }
      protected override int Num_Address_Bytes { get { return 2; } }  // PLL is only chipset that uses 2 address bytes

      public override PartID Board_ID { get { return PartID.Si52200; } }

      public override CommonEEVBBoardIdentificationType Board_Identification_Type
                   { get { return CommonEEVBBoardIdentificationType.EEPROM; } }


      /// <summary>
      /// Common ID to board ID; any common ID other than the six listed returns null.
      /// </summary>
      public override RegulatorID? Map_Regulator_ID(CommonEEVB1.RegulatorID regulator_id)
      {
         switch (regulator_id)
         {
            case CommonEEVB1.RegulatorID.VDD: return RegulatorID.VDD;
            case CommonEEVB1.RegulatorID.VDDR: return RegulatorID.VDDR;
            case CommonEEVB1.RegulatorID.VDDX: return RegulatorID.VDDX;

            case CommonEEVB1.RegulatorID.DUTSignals: return RegulatorID.VFORCE;
            case CommonEEVB1.RegulatorID.VDDA: return RegulatorID.VDDA;
            case CommonEEVB1.RegulatorID.VDDIO: return RegulatorID.VDDIO;

            default: return null;
         } 
      }

      /// <summary>
      /// Inverse of the mapping above; all six board IDs are covered, so null comes back only for a
      /// value cast from outside the enum.
      /// </summary>
      public override CommonEEVB1.RegulatorID? Map_Regulator_ID(RegulatorID regulator_id)
      {
         switch (regulator_id)
         {
            case RegulatorID.VDD: return CommonEEVB1.RegulatorID.VDD;
            case RegulatorID.VDDR: return CommonEEVB1.RegulatorID.VDDR;
            case RegulatorID.VDDX: return CommonEEVB1.RegulatorID.VDDX;

            case RegulatorID.VFORCE: return CommonEEVB1.RegulatorID.DUTSignals;
            case RegulatorID.VDDA: return CommonEEVB1.RegulatorID.VDDA;
            case RegulatorID.VDDIO: return CommonEEVB1.RegulatorID.VDDIO;

            default: return null;
         }
      }

      protected override void Define_DUT_Boards()
      {
         // Registers one DUT board, code 0x40 for the Si52200, under the name shown.
         Tables.DUT_Boards.Add_Code(PartID.Si52200, 0x40, "vCORE Probe Board", 0);
      }

      /// <summary>
      /// Selects the register page, then optionally sends the register offset. Addresses above 0x3F
      /// pass high_bit_needed as true to Set_Bit on XL, and 0x80 is added to form the offset byte:
      /// 0x10 gives false and 0x90, while 0x45 gives true and 0xC5.
      /// </summary>
      protected override byte Set_DUT_Page_And_Address(UInt32 address, bool write_reg_byte)
      {
         bool high_bit_needed = (address > 0x3F);
         byte page_data = ByteFuncs.Set_Bit(0, XL, high_bit_needed);

         address += 0x80;

         // Goes through the override below, so XL takes page_data before the offset byte is sent;
         // PAGE_Register_Address must already be set by Detect_DUT_And_Configure_Comms.
         DUT_I2C_Write(new byte[] { PAGE_Register_Address, page_data });
         if (write_reg_byte) DUT_I2C_Write(new byte[] { (byte)address });

         // Returns the offset byte whether or not it was written, so a caller passing false can
         // send it itself.
         return (byte)address;
      }

      /// <summary>
      /// Every DUT I2C write passes here; the first byte is read unconditionally, so an empty array
      /// throws IndexOutOfRangeException.
      /// </summary>
      protected override void DUT_I2C_Write(params byte[] data)
      {
         if (data[0] == PAGE_Register_Address)
         {
            // A lone page-address byte carries no value and leaves XL unchanged.
            if (data.Length > 1)
            {
               XL = data[1];
            }
         }

         base.DUT_I2C_Write(data);
      }

      /// <summary>
      /// Sets the DUT up as an Si52200 on I2C without probing it; the settings after the try block
      /// run even when the regulators fail.
      /// </summary>
      protected override void Detect_DUT_And_Configure_Comms()
      {
         try
         {
            Set_Voltage_Regulator_Enable(RegulatorID.VDDIO, true);   // VDDIO always ON
            Set_Voltage_Regulator_Enable(RegulatorID.VDD, true);     // Until we know better

            // Sleeps for the base-reported settle time so the rails are up before the I2C settings
            // below are used.
            int settle_time_ms = Regulator_Settle_Time(true);
            Thread.Sleep(settle_time_ms);
         }
         catch (System.Exception ex)
         {
            // A regulator failure is only logged; detection still marks the part present.
            Msg.Error("ERROR: Cannot enable regulators: {0}", ex.Message);
         }
         Part_ID = PartID.Si52200;
         Part_ID_Or_Fallback = Part_ID;
         Supports_DUT_C1 = false;
         Supports_DUT_I2C = true;
         Supports_DUT_SPI = false;
         Supports_DUT_Mode_Config = false;   // Causes problems detecting Regmap support
         // Must be set before any page selection, since DUT_I2C_Write compares each first byte
         // against it.
         PAGE_Register_Address = 0xBF;
         _DUT_Communication_Mode = DUTCommunicationMode.I2C;
         // The forced address and the DUT_I2C config both use 0x69 and must be changed together.
         Forced_DUT_I2C_Address = 0x69;
         DUT_I2C = new DUTI2CConfig() { Address = 0x69 };
         DUT_Command_Mode = DUTCommandMode.SPEC;
         // Slot 0 of Tables.Devices gets a second device at 0x6A on the bridge bus, replacing any
         // entry already there.
         const CommonEEVB1.I2CDevice VCO_PLL1 = 0;
         var device = new I2CDeviceInfo() { Address = 0x6A, Bus = I2CBus.Bridge, ID = VCO_PLL1 };
         Tables.Devices[VCO_PLL1] = device;
         Set_I2C_Speed(I2CSpeed.Speed100k);    // Fast mode is failing for some reason
      }


      /// <summary>
      /// Board-ID straps are active-high inputs, with Board_ID_0 to Board_ID_3 taking the second
      /// positional number 3 down to 0; every output is push-pull.
      /// </summary>
      protected override void Do_Define_DUT_Signals(Si52200DUTSignalDictionary table)
      {

         table.Add(Si52200PinID.Board_ID_0, "Header J15-3", 0, 3, pin: 3, gpio_bit: 7, direction: SignalDirection.Input,
                   event_logic_mode: LogicMode.Active_High);
         table.Add(Si52200PinID.Board_ID_1, "Header J15-5", 0, 2, pin: 4, gpio_bit: 5, direction: SignalDirection.Input,
                   event_logic_mode: LogicMode.Active_High);
         table.Add(Si52200PinID.Board_ID_2, "Header J15-7", 0, 1, pin: 5, gpio_bit: 3, direction: SignalDirection.Input,
                   event_logic_mode: LogicMode.Active_High);
         table.Add(Si52200PinID.Board_ID_3, "Header J15-9", 0, 0, pin: 6, gpio_bit: 1, direction: SignalDirection.Input,
                   event_logic_mode: LogicMode.Active_High);

         // OE0B to OE11B idle active-low; from one to the next the pin number falls by 1 and
         // gpio_bit rises by 2, so OE0B is pin 38, bit 9 and OE1B is pin 37, bit 11.
         table.Add(Si52200PinID.OE0B, "Header P1-2", 2, 0, pin: 38, gpio_bit: 9, direction: SignalDirection.Output, 
                   idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE1B, "Header P2-2", 2, 1, pin: 37, gpio_bit: 11, direction: SignalDirection.Output,
                   idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE2B, "Header P3-2", 2, 2, pin: 36, gpio_bit: 13, direction: SignalDirection.Output,
                   idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE3B, "Header P4-2", 2, 3, pin: 35, gpio_bit: 15, direction: SignalDirection.Output, 
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE4B, "Header P10-2", 2, 4, pin: 34, gpio_bit: 17, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE5B, "Header P11-2", 2, 5, pin: 33, gpio_bit: 19, direction: SignalDirection.Output,
                   idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE6B, "Header P12-2", 2, 6, pin: 32, gpio_bit: 21, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE7B, "Header P13-2", 2, 7, pin: 31, gpio_bit: 23, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE8B, "Header P16-2", 3, 0, pin: 30, gpio_bit: 25, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE9B, "Header P17-2", 3, 1, pin: 29, gpio_bit: 27, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE10B, "Header P18-2", 3, 2, pin: 28, gpio_bit: 29, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         table.Add(Si52200PinID.OE11B, "Header P19-2", 3, 3, pin: 27, gpio_bit: 31, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);


         // PWRDNB continues that sequence at pin 26, bit 33.
         table.Add(Si52200PinID.PWRDNB, "Header P15-2", 3, 4, pin: 26, gpio_bit: 33, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_Low, gpio_mode: GPOMode.PushPull);
         // SA alone idles active-high.
         table.Add(Si52200PinID.SA, "Header P20-2", 3, 5, pin: 25, gpio_bit: 35, direction: SignalDirection.Output,
                  idle_mode: LogicMode.Active_High, gpio_mode: GPOMode.PushPull);
      }
   }
}
