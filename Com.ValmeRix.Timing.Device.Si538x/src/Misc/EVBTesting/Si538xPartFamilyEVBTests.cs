/*
 * Runs hardware checks on an EVB through the shared EVBTesterData: reflashing the board MCU and
 * the 538x firmware, XA/XB mode, output LED legends, regulator voltage and current sweeps, digital
 * IO blinking, pad power selection and clock input LOS readback. Each public test casts data.API
 * to Si538xAPI, talks to the DUT, MCU and CEVB through it, and returns a bool. Write_Firmware
 * replaces data.API, so tests that run after it use the new device. Operator questions go out
 * through the static PromptMessage event and progress through LogMessage; with no subscriber, a
 * prompt returns the args' default Continue_Test and log lines are dropped. Voltage_Regulator_Test
 * fills the static Reg_Limits before Get_Regulator_Limits reads it.
 */
using RegisterValue = A.RegisterScriptWrite;
using OutputMessage = Com.ValmeRix.Timing.Misc.StringList;
using System;
using System.Linq;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Common1.API;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc.EVBTesting;
using Com.ValmeRix.Timing;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;
using System.IO;
using System.Threading;
using static Com.ValmeRix.Timing.Device.Misc.EVBTesting.EVBTestUtils;
using Com.ValmeRix.Timing.Logging;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc.EVBTesting {
  /// <summary>
  /// All state is static: the two events and Reg_Limits are shared by every caller in the process,
  /// so one test's limits or handlers are visible to any other test that runs after it.
  /// </summary>
  public static class Si538xPartFamilyEVBTests {
    #region "Inner Class"
    /// <summary>
    /// One RegulatorTestLimits per regulator kind and tested voltage. Get_Boards_Regulator_Limits
    /// fills the VDDA, VDDCore and VDDOutput fields per board group and then sets the three VDDS
    /// fields the same way for every supported board.
    /// </summary>
    public class Si538xBoardRegulatorLimits {
      public RegulatorTestLimits VDDCore1p8_Limits;
      public RegulatorTestLimits VDDCore2p5_Limits;
      public RegulatorTestLimits VDDCore3p3_Limits;
      public RegulatorTestLimits VDDA_Limits;
      public RegulatorTestLimits VDDS1p8_Limits;
      public RegulatorTestLimits VDDS2p5_Limits;
      public RegulatorTestLimits VDDS3p3_Limits;
      public RegulatorTestLimits VDDOutput1p8_Limits;
      public RegulatorTestLimits VDDOutput2p5_Limits;
      public RegulatorTestLimits VDDOutput3p3_Limits;
    }
    #endregion

    #region Fields

    /// <summary>
    /// Null until Get_Boards_Regulator_Limits runs for the first time. Get_Regulator_Limits
    /// dereferences it, so the limits have to be loaded first, as Voltage_Regulator_Test does on
    /// its third line.
    /// </summary>
    public static Si538xBoardRegulatorLimits Reg_Limits;

    #endregion

    #region "Event Handler"
    /// <summary>
    /// Raised with a null sender by both Log overloads. It carries only the event copy of a
    /// message; Logger.Info is a separate path that Voltage_Regulator_Test also writes to.
    /// </summary>
    public static event EventHandler<LogMessageEventArgs> LogMessage;
    /// <summary>
    /// SPrompt reads Continue_Test from the args as soon as Invoke returns, so a subscriber has to
    /// block until the operator answers and set Continue_Test before returning.
    /// </summary>
    public static event EventHandler<EVBTestUtils.PromptMessageEventArgs> PromptMessage;
    #endregion


    #region Methods

    #region "Tests"

    /// <summary>
    /// Unpacks the hex image, puts the current device into its bootloader, flashes it, resets it,
    /// then finds the board again by serial-number difference and stores a new Si538xAPI for it in
    /// data.API. The one-second sleeps leave time for USB re-enumeration between steps.
    /// </summary>
    public static bool Write_Firmware(EVBTesterData data) {
      USBXpressDevice dvc = data.USB;

      Log("Firmware: Retrieving new firmware bradefen hex file");
      StreamReader sr = new StreamReader(HMDeploy.Unpack(@"Si538x_firmware/Si538x_Latest.hex"));

      // launch the bootloader and update the firmware
      new MCUBootloader(dvc).Launch_Bootloader();
      Thread.Sleep(1000);
      var bootloader = dvc;
      // A device that already reports bootloader mode is flashed directly; otherwise
      // Get_Bootloader_Device picks the one device whose serial number was not listed before
      // rediscovery.
      if (!data.USB.Is_Bootloader)
        bootloader = Si538xPartFamilyEVBTests.Get_Bootloader_Device(USBXpressDevice.Devices);
      var btldr = new MCUBootloader(bootloader);
      MCUBootloader.FirmwareUpdateResult result = btldr.Perform_Firmware_Update(sr);
      btldr.Reset_Device();
      Thread.Sleep(1000);

      // After the reset the board enumerates again; the same serial-number lookup is used, and it
      // throws if zero or more than one new device appears.
      var dvc1 = Si538xPartFamilyEVBTests.Get_Bootloader_Device(USBXpressDevice.Devices);

      var api = new Si538xAPI(dvc1);
      // Every later test reads data.API, so from here on all calls go to the reflashed device
      // rather than the one passed in through data.USB.
      data.API = api;

      Thread.Sleep(500);

      return true;
    }

    /// <summary>
    /// Only parts whose EVB may carry either an XTAL or an XO get the question. Every path ends in
    /// Continue_Test with true, which rewrites the EVB design to volatile memory, so the test
    /// passes unless something throws.
    /// </summary>
    public static bool Burn_XA_XB(EVBTesterData data) {
      Si538xAPI api = (Si538xAPI)data.API;

      if (Si538xGlobals.Parts[api.Part_ID].EVB_May_Have_XTAL_Or_XO) {
        // Answering Yes ("XTAL based") selects XTAL and No selects ExtClock; keep the two
        // together if either changes.
        var mode_id = SPrompt(PromptMessageEventArgs.Buttons.YesNo, "Is this EVB XTAL Based?")
          ? Si538xXAXBConfig.ModeID.XTAL
          : Si538xXAXBConfig.ModeID.ExtClock;
        // Power-cycles the core regulator, and may burn NVM and throw from Set_2PPL_XA_XB_Mode
        // when the read-back mode differs from the chosen one.
        Set_EVB_XA_XB_Mode(api, mode_id);
        return Continue_Test(data, true);
      }

      return Continue_Test(data, true);
    }

    /// <summary>
    /// Drives every LED signal low, builds a one-line legend per output of the EVB design, and
    /// returns the operator's Yes or No answer to whether the LEDs match it.
    /// </summary>
    public static bool Output_Clocks_Test(EVBTesterData data) {
      Si538xAPI api = (Si538xAPI)data.API;

      // First ensure all LEDs are off
      var design = Load_EVB_Design(data);
      // Load_EVB_Design unpacks and restores the test project on every call, so this design object
      // is private to this test.
      foreach (var cnx in api.CEVB.Tables.DUT_Signals.Values) {
        // The match is on the signal's string form, so any DUT signal whose text contains the
        // substring LED is driven to Logic0.
        if (cnx.ToString().Contains("LED")) {
          api.CEVB.Set_DUT_Signal(cnx, SignalState.Logic0);
        }
      }

      // Then generate message
      var om = new OutputMessage();

      // One line per output in the design's order. A Synthesized output adds its frequency string
      // after "Name: "; any other mode adds " Disabled", so an output named X reads "X:  Disabled"
      // with two spaces.
      foreach (var cp in design.Config.Outputs) {  
        var str = cp.Name + ": ";
        if (cp.Mode == ClockConfigMode.Synthesized)
          str += cp.Frequency.ToFreqString();
        else str += " Disabled";
        om.Add(str);
      }
      string message = "Please verify LEDs of outputs are enabled/disabled as legend below" + Environment.NewLine + ": " + Environment.NewLine + ": " +
                            om.ToString();
      // True only when a PromptMessage handler sets Continue_Test to true on the args.
      return SPrompt(PromptMessageEventArgs.Buttons.YesNo, message);
    
    }

    /// <summary>
    /// For each CEVB regulator, steps through its levels, measures voltage and current after each
    /// step, checks both against the limit entry at the same position, then returns the regulator
    /// to its board default. An out-of-range value clears the result but does not stop the sweep,
    /// so every regulator and level is still logged.
    /// </summary>
    public static bool Voltage_Regulator_Test(EVBTesterData data) {
      Si538xAPI api = (Si538xAPI)data.API;
      var design = Load_EVB_Design(data);
      // Sets the static Reg_Limits for this board; an unsupported board ID throws
      // NotSupportedException here before any regulator is changed.
      Get_Boards_Regulator_Limits(api);

      bool return_value = true;
      foreach (var reg in api.CEVB.Tables.Regulators.Values) {
        var reg_id = reg.ID;

        // Depends only on the design, not on reg, so it has the same value on each pass of the
        // loop.
        bool is_fixed_regulator = design.Config.XA_XB.Mode == Si538xXAXBConfig.ModeID.ExtClock;

        // VDD_DUT_3P3V is left out of the sweep only when the design's XA/XB mode is ExtClock; in
        // any other mode it is tested like the rest.
        if (!(reg_id == Si538xCEVB.RegulatorID.VDD_DUT_3P3V && is_fixed_regulator)) {
          // Holds one entry or three entries, and count walks it in step with Levels(). The n-th
          // level is checked against the n-th limit, so Levels() must yield no more levels than
          // there are entries, or ElementAt throws ArgumentOutOfRangeException.
          var limitList = Get_Regulator_Limits(reg_id, api);
          int count = 0;
          foreach (var vlevel in api.CEVB.Tables.Regulators[reg_id].Levels()) {
            // With isSpecificVoltage left at true, a variable regulator is set to exactly vlevel
            // and enabled; a fixed-voltage regulator is only enabled and keeps its own level.
            Set_Regulator_Level(reg_id, api.CEVB, vlevel);
            // 100 ms settling time between changing the level and measuring it.
            Thread.Sleep(100);
            // Below is how we determined indexing of the limit list. CHANGING ABOVE .Values.Levels WILL BE REFLECTED
            // BELOW. Be careful when changing.
            var limits = limitList.ElementAt(count);

            //Measure the regulator voltage
            double regVoltage = api.CEVB.Measure_Regulator(reg_id).Voltage_Reg;
            // Voltage and current come from two separate Measure_Regulator calls, so they are not
            // one simultaneous sample.
            double regCurrent = api.CEVB.Measure_Regulator(reg_id).Current;

            string confirm = string.Format("Confirming EVB Regulator:{0} Voltage:{1}V within expected limits:{2}V to {3}V", reg_id, regVoltage, limits.Min_Voltage, limits.Max_Voltage);
            // The bounds are inclusive: a reading exactly equal to Min_Voltage or Max_Voltage
            // passes, and only a value strictly outside the range fails.
            if (regVoltage < limits.Min_Voltage || regVoltage > limits.Max_Voltage) {
              return_value = false;
              Log(LogLevel.Error, confirm);
            }
            else Log(LogLevel.Info, confirm);
            // The voltage line is also written to Logger whatever the outcome; the current line
            // below goes only to the LogMessage event.
            Logger.Info(confirm);

            confirm = string.Format("Confirming EVB Regulator:{0} Current:{1}A within expected limits:{2}A to {3}A", reg_id, regCurrent, limits.Min_Current, limits.Max_Current);
            if (regCurrent < limits.Min_Current || regCurrent > limits.Max_Current) {
              return_value = false;
              Log(LogLevel.Error, confirm);
            }
            else Log(LogLevel.Info, confirm);
            count++;
          }
          // isSpecificVoltage false makes Set_Regulator_Level choose the board default and ignore
          // the V1P80 argument: 3.3 V for VDD_S, and for VDD_2 or VDD_3 on the two listed parts,
          // 1.8 V for VDD_DUT_CORE, and no level change for the others before enabling.
          Set_Regulator_Level(reg_id, api.CEVB, Si538xCEVB.RegulatorVoltageID.V1P80, false);
        }
      }
      return return_value;
    }

    /// <summary>
    /// Compares the DUT's firmware release with the recommended embedded release of a default
    /// design, downloads that release as Intel hex when they differ, and reads the release back
    /// once to confirm. Only a second mismatch fails the test.
    /// </summary>
    public static bool Write_Latest_5383_FW(EVBTesterData data) {
      Si538xAPI api = data.API as Si538xAPI;

      // Determine Best FW
      var currentFW = api.DUT.Read_Firmware_Release();
      // The default design exists only to ask which firmware is recommended and to supply its
      // image; it is never written to the DUT.
      var defaultDesign = new Si538xDesign(api.Part_ID_Or_Fallback);
      // Fixed to revision D, so the recommended release and image are the revision-D ones whatever
      // revision the DUT reports.
      defaultDesign.Device_Revision = Si538xDeviceRevision.D;
      var latest = defaultDesign.FW.Recommended_Embedded_Firmware_Release();

      if (!currentFW.Equals(latest)) {
        Log("Firmware: Update 538x firmware");
        var options = new Si538xFirmwareDownloader.Options {
          USB = api.USB,
          Firmware_Data = defaultDesign.FW.Firmware_Embedded(latest),
          File_Type = FirmwareExportType.Intel
        };
        var downloader = new Si538xFirmwareDownloader();
        // The download goes over api.USB; the release is then read again through api.DUT to see
        // whether it took effect.
        downloader.Download(options);
        currentFW = api.DUT.Read_Firmware_Release();

        // There is no retry: one failed download returns false.
        if (!currentFW.Equals(latest)) {
          Log(LogLevel.Error, String.Format("Firmware: failed to flash latest firmware {0} to 538x MCU, current version is {1}", currentFW, latest));
          return false;
        }
        else {
          Log("Firmware: Pass- FW Update");
          return true;
        }
      }
      else {
        Log("Firmware: Pass: FW is the latest");
        return true;
      }
    }

    /// <summary>
    /// Builds per-part maps from DUT status pins to their INVERT fields, unlocks the DUT, toggles
    /// and reads back every MCU-driven pin, then blinks the INVERT fields of the DUT-driven pins
    /// for the operator. Parts other than Si5391A finish with INT_GPIO_Test, whose result becomes
    /// the result of this test.
    /// </summary>
    public static bool Digital_IO_Test(EVBTesterData data) {
      Si538xAPI api = data.API as Si538xAPI;

      #region Dictionary setup.
      // The below dictionaries store the DUT pin with the int that refers to its state AFTER it gets inverted
      // if that pin is invertible. In the setting, 0 means the pin state is NOT inverted, 1 means the pin
      // is inverted. 
      Dictionary<Si538xPinID, Si5380Field> si5380_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      // Each map is looked up by the pin ID in the switch below; a pin missing from the chosen map
      // throws KeyNotFoundException instead of being skipped.
      si5380_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);
      si5380_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S0_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5381_5383_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5381_5383_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5384_8_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5384_8_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);
      si5384_8_DefaultStates.Add(Si538xPinID.LOS_0, Si5380Field.S0_INVERT);
      si5384_8_DefaultStates.Add(Si538xPinID.LOS_1, Si5380Field.S1_INVERT);
      si5384_8_DefaultStates.Add(Si538xPinID.LOS_2, Si5380Field.S4_INVERT);
      si5384_8_DefaultStates.Add(Si538xPinID.LOS_3, Si5380Field.S3_INVERT);
      si5384_8_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S2_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5307_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5307_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S0_INVERT);
      si5307_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S5_INVERT);
      si5307_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S6_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5327_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5327_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S2_INVERT);
      si5327_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S6_INVERT);
      si5327_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S5_INVERT);
      si5327_DefaultStates.Add(Si538xPinID.LOL_C, Si5380Field.S4_INVERT);
      si5327_DefaultStates.Add(Si538xPinID.LOL_D, Si5380Field.S3_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5355_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5355_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S0_INVERT);
      si5355_DefaultStates.Add(Si538xPinID.LOL_T0, Si5380Field.S6_INVERT);
      si5355_DefaultStates.Add(Si538xPinID.LOL_T4, Si5380Field.S5_INVERT);
      si5355_DefaultStates.Add(Si538xPinID.LOS_0, Si5380Field.S1_INVERT);
      si5355_DefaultStates.Add(Si538xPinID.LOS_1, Si5380Field.S2_INVERT);
      si5355_DefaultStates.Add(Si538xPinID.LOS_2, Si5380Field.S3_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5351_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5351_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);
      si5351_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S0_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5356_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5356_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S2_INVERT);
      si5356_DefaultStates.Add(Si538xPinID.LOL_C, Si5380Field.S0_INVERT);
      si5356_DefaultStates.Add(Si538xPinID.LOL_D, Si5380Field.S1_INVERT);
      si5356_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S3_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5393_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5393_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5396_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5396_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);
      si5396_DefaultStates.Add(Si538xPinID.LOS_0, Si5380Field.S0_INVERT);
      si5396_DefaultStates.Add(Si538xPinID.LOS_1, Si5380Field.S1_INVERT);
      si5396_DefaultStates.Add(Si538xPinID.LOS_2, Si5380Field.S4_INVERT);
      si5396_DefaultStates.Add(Si538xPinID.LOS_3, Si5380Field.S3_INVERT);
      si5396_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S2_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5397B_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5397B_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);
      si5397B_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S0_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5398_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5398_DefaultStates.Add(Si538xPinID.LOL, Si5380Field.S6_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5397_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5397_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S0_INVERT);
      si5397_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S5_INVERT);
      si5397_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S6_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5399_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5399_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S4_INVERT);
      si5399_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S6_INVERT);
      si5399_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S5_INVERT);

      Dictionary<Si538xPinID, Si5380Field> si5395_5396_5371_5372_DefaultStates = new Dictionary<Si538xPinID, Si5380Field>();
      si5395_5396_5371_5372_DefaultStates.Add(Si538xPinID.LOS_XAXB, Si5380Field.S2_INVERT);
      si5395_5396_5371_5372_DefaultStates.Add(Si538xPinID.LOL_A, Si5380Field.S6_INVERT);
      si5395_5396_5371_5372_DefaultStates.Add(Si538xPinID.LOL_B, Si5380Field.S5_INVERT);
      si5395_5396_5371_5372_DefaultStates.Add(Si538xPinID.LOL_C, Si5380Field.S4_INVERT);
      si5395_5396_5371_5372_DefaultStates.Add(Si538xPinID.LOL_D, Si5380Field.S3_INVERT);
      #endregion

      // The Si5391A path writes two raw bytes to I2C address 0x6C on the external bus and switches
      // the DUT to I2C mode before it sets the FW83 fields and unlocks.
      if (api.DUT.Part_ID == PartID.Si5391A) {
        api.MCU.I2C_Write(I2CBus.External, 0x6C, new byte[] { 255, 0xA5 });
        api.CEVB.Set_DUT_To_I2C_Mode(SignalState.Logic0, SignalState.Logic1);
        #region Si5391A Unlock Registers
        // These are the current unlock registers. These can be read to see if the unlock succeeded.
        api.DUT.Write_Setting(Si5380Field.FW83_PPS_EN, 0);
        api.DUT.Write_Setting(Si5380Field.FW83_LOL_LOCK_DIS, 1);
        api.DUT.Write_Setting(Si5380Field.FW83_BRIDGE_ONLY, 1);
        // Both branches write UNLOCK twice in this order and then wait 50 ms before any pin is
        // touched.
        api.DUT.Write_Setting(Si5380Field.UNLOCK, 0xA3);
        api.DUT.Write_Setting(Si5380Field.UNLOCK, 0x27);
        Thread.Sleep(50);
        #endregion
      }
      else {
        #region old unlock registers
        api.DUT.Write_Setting(Si5380Field.UNLOCK, 0xA3);
        api.DUT.Write_Setting(Si5380Field.UNLOCK, 0x27);
        System.Threading.Thread.Sleep(50);
        #endregion
      }

      // Collects one INVERT field for each DUT-driven pin that is not a comm pin; two pins that
      // map to the same field just write it twice per blink.
      List<Si5380Field> FieldList = new List<Si5380Field>();
      bool loopCheck = true;

      // Generate a list of settings
      foreach (var cn in api.CEVB.Tables.DUT_Signals.Values) {

        //Check that the signal is not I2C Comm pin
        if (!cn.Is_Comm_Pin) {
          //RST pin is currently not a testable pin.
          if (cn.ID == Si538xPinID.RST)
            continue;

          //now check Direction of the signal (MCU or DUT), specifically if the MCU controls it.
          if (cn.MCU_Direction == SignalDirection.Output) {
            // MCU-driven pin: drive it high, wait 50 ms and read it back, then drive it low and
            // read again. The first pin that fails returns false right away, so no blinking and no
            // INT GPIO test follow.
            api.MCU.Set_GPO(cn.MCU_Port_Index, cn.MCU_Bit_Index, true);
            Thread.Sleep(50);
            if (!Si538xUtils.MCU_Pin_Is_High(api, cn.ID)) {
              Log(LogLevel.Error, cn.GUI_Label + " failed to toggle high");
              return false;
            }
            api.MCU.Set_GPO(cn.MCU_Port_Index, cn.MCU_Bit_Index, false);
            Thread.Sleep(50);
            if (Si538xUtils.MCU_Pin_Is_High(api, cn.ID)) {
              Log(LogLevel.Error, cn.GUI_Label + " failed to toggle low");
              return false;
            }
            Log(cn.GUI_Label + " Pass");
          }

          //here we're checking direction of DUT itself. Because this is dependent on part number,
          if (cn.MCU_Direction == SignalDirection.Input) {
            #region MCU Signal Direction switch statement
            // these are all individually tested on this EVB and in this test

            /* Because there are invertible bits, we want to read the best case that they're inverted
             * enough to where they read the correct values with current test, or we'd have to burn all
             * parts with a different mask for this test boards pin settings, and we don't want to do that. 
             */
            if (cn.ID == Si538xPinID.INTR) {
              // INTR always uses INTR_B_INVERT, whatever the part.
              FieldList.Add(Si5380Field.INTR_B_INVERT);
            }
            else {
              Si5380Field aField;
              // The map is chosen from the DUT's part ID. Any part without a case, Si5392 and
              // Si5393 among them, throws NotImplementedException here even though the regulator
              // limits list those parts.
              switch (api.DUT.Part_ID) {
                case PartID.Si5381:
                  aField = si5381_5383_DefaultStates[cn.ID];
                  break;
                case PartID.Si5382:
                  aField = si5384_8_DefaultStates[cn.ID];
                  break;
                case PartID.Si5380:
                case PartID.Si5383:
                case PartID.Si5384:
                  aField = si5380_DefaultStates[cn.ID];
                  break;
                case PartID.Si5385:
                case PartID.Si5386:
                  aField = si5381_5383_DefaultStates[cn.ID];
                  break;
                case PartID.Si5387:
                  aField = si5307_DefaultStates[cn.ID];
                  break;
                case PartID.Si5388:
                  aField = si5327_DefaultStates[cn.ID];
                  break;
                case PartID.Si5356:
                  aField = si5355_DefaultStates[cn.ID];
                  break;
                case PartID.Si5389:
                  aField = si5351_DefaultStates[cn.ID];
                  break;
                case PartID.Si5390:
                case PartID.Si5394:
                  aField = si5393_DefaultStates[cn.ID];
                  break;
                case PartID.Si5391A:
                  aField = si5356_DefaultStates[cn.ID];
                  break;
                case PartID.Si5395:
                  aField = si5381_5383_DefaultStates[cn.ID];
                  break;
                case PartID.Si5396:
                  aField = si5396_DefaultStates[cn.ID];
                  break;
                case PartID.Si5397:
                  aField = si5397B_DefaultStates[cn.ID];
                  break;
                case PartID.Si5398:
                  aField = si5398_DefaultStates[cn.ID];
                  break;
                case PartID.Si5399:
                  aField = si5397_DefaultStates[cn.ID];
                  break;
                case PartID.Si5372:
                  aField = si5399_DefaultStates[cn.ID];
                  break;
                case PartID.Si5371:
                  aField = si5395_5396_5371_5372_DefaultStates[cn.ID];
                  break;
                default:
                  throw new NotImplementedException(
                    String.Format("_still needs implementation for part {0}", api.DUT.Part_ID));
              }
              FieldList.Add(aField);
            }
            #endregion
          }
        }
      }

      loopCheck = true;
      bool retry = SPrompt(PromptMessageEventArgs.Buttons.OK, "Though all pins are tested, are you satisfied with" +
        "bypassing possible indications on pins LED3, LED4, and possibly LED2 for select parts?" +
        "These give an indeterminate response for unmodified firmware and are not tested by EVB Generation");
      // Each pass writes every collected field to 1 and then to 0 with 500 ms after each, eight
      // times, so about eight seconds of blinking. Yes ends the loop; No and then Yes to Retry
      // blinks again; No to both returns false.
      while (loopCheck) {
        for (int i = 0; i < 8; i++) {
          //Set the pins high
          foreach (Si5380Field sf in FieldList) {
            //write pin staes high
            api.DUT.Write_Setting(sf, 1);
          }
          Thread.Sleep(500);

          //Set the pins low
          foreach (Si5380Field sf in FieldList) {
            //write pin staes low
            api.DUT.Write_Setting(sf, 0);
          }
          Thread.Sleep(500);
        }


        if (SPrompt(PromptMessageEventArgs.Buttons.YesNo, "Are Digital IO Test LEDs Blinking On The EVB?")) {
          Log("Digital IO LED Visual: Confirmed");
          loopCheck = false;
        }
        else if (SPrompt(PromptMessageEventArgs.Buttons.YesNo,
          "Digital IO Test LEDs Not Blinking On EVB. Retry?")) {
          loopCheck = true;
        }
        else {
          Log("Digital IO Test LEDs Not Blinking On EVB.");
          return false;
        }
      }
      // For Si5391A the result is decided by the blinking alone; every other part also has to pass
      // INT_GPIO_Test.
      if (api.DUT.Part_ID == PartID.Si5391A) {
        return true;
      }
      else {
        return Si538xPartFamilyEVBTests.INT_GPIO_Test(data);
      }
    } //END Digital_IO_Test


    /* Method that verifies common LED combinations for this project 
     * These are prompted to the USER with a message option
     * to confirm the visual indications on boards capable of doing so.
     */
    public static bool Verify_LEDs(EVBTesterData data) {
      // Reads the board ID byte and checks it against three lists, in the order they are written
      // here. The lists share no IDs, so at most one matches: ID 14 shows the first notice, ID 3
      // the third, and ID 5 matches none and fails without any prompt.
      byte curEVBID = (data.API as Si538xAPI).CEVB.Read_Board_ID();
      #region Lists and series of if/else statements
      List<byte> SPF2643_SKIP = new List<byte>();
      SPF2643_SKIP.Add(12);
      SPF2643_SKIP.Add(14);
      SPF2643_SKIP.Add(16);
      SPF2643_SKIP.Add(32);
      SPF2643_SKIP.Add(40);
      SPF2643_SKIP.Add(42);
      SPF2643_SKIP.Add(44);
      SPF2643_SKIP.Add(46);

      List<byte> SPF3961_SKIP = new List<byte>();
      SPF3961_SKIP.Add(3);

      List<byte> SPF2681_1161_SKIP = new List<byte>();
      SPF2681_1161_SKIP.Add(41);
      SPF2681_1161_SKIP.Add(45);
      SPF2681_1161_SKIP.Add(47);
      SPF2681_1161_SKIP.Add(48);
      SPF2681_1161_SKIP.Add(0);
      SPF2681_1161_SKIP.Add(1);
      SPF2681_1161_SKIP.Add(2);
      SPF2681_1161_SKIP.Add(6);
      SPF2681_1161_SKIP.Add(11);
      SPF2681_1161_SKIP.Add(15);
      SPF2681_1161_SKIP.Add(17);
      #endregion

      Log("Verify LEDs: Prompting for LED Verification");
      // In each matching branch the notice passes only when the operator answers Yes; No logs the
      // same E_LED-1-101 error and returns false.
      if (SPF2643_SKIP.Contains(curEVBID)) {
        if (!SPrompt(PromptMessageEventArgs.Buttons.YesNo, "LED 3-4 with Si5391A+ can give an indeterminate response for LED3 and LED4 and cannot be tested")) {
          Log(LogLevel.Error, "E_LED-1-101 EVB LED test failed, could not confirm LED legend for this EVB");
          return false;
        }
        Log("Verify LEDs: Pass");
        return true;
      }
      else if (SPF2681_1161_SKIP.Contains(curEVBID)) {
        if (!SPrompt(PromptMessageEventArgs.Buttons.YesNo, "E_LED-1-172 LED 3 functionality cannot be tested with specified DUT")) {
          Log(LogLevel.Error, "E_LED-1-101 EVB LED test failed, could not confirm LED legend for this EVB");
          return false;
        }
        Log("Verify LEDs: Pass");
        return true;
      }
      else if (SPF3961_SKIP.Contains(curEVBID)) {
        if (!SPrompt(PromptMessageEventArgs.Buttons.YesNo, "E_LED-1-172 LED 1-0 have indeterminate indications from unmodified firmware and cannot be tested")) {
          Log(LogLevel.Error, "E_LED-1-101 EVB LED test failed, could not confirm LED legend for this EVB");
          return false;
        }
        Log("Verify LEDs: Pass");
        return true;
      }
      else {
        Log(LogLevel.Error, "Verify LEDs: E_LED-1-103 Test EVB For Expected LED confirmation not implemented for curEVBID {0}");
        return false;
      }

    }


    /* Method that sets a 538x's common mode voltage pin at 3.3.
     * If the part does not already select 3.3V pad power, the selector is written
     * into the last used NVM user bank and the register fields are checked after
     * the common mode voltage is set back to 1.8V. */
     public static bool Set_PADPIO_PWR_SEL(EVBTesterData data) {
      // Raises the DUT common mode to 3.3 V. If PADPIO_PWR_SEL already reads 1 the test passes at
      // once; otherwise the field is written into the last used NVM user bank, power is dropped
      // back to 1.8 V, and both written fields must still read 1.
      Si538xAPI api = data.API as Si538xAPI;

      // Need to assert the correct high voltage
      Set_Voltage_Common_Mode(api, 3.3);

      // Read if this part functions with the voltage selector
      if (api.DUT.Read_Setting(Si5380Field.PADPIO_PWR_SEL) == 1) {
        Log("PownPinIO Pwr Sel: Part sets 3.3V without previous programming");
        return Continue_Test(data, true);
      }

      // Zero banks leaves no last bank to write, so the test fails here without touching NVM.
      int num_NVM_User_Banks_Used = api.DUT.Read_Num_NVM_User_Banks_Used();

      if (num_NVM_User_Banks_Used == 0) {
        Log("PownPinIO Pwr Sel: There's no NVM banks available in this part after configuration, " +
          "there cannot be further subroutine testing.");
        return Continue_Test(data, false);
      }

      // Set the part to switch to 3.3V, can't burn other bit-fields, need last bank
      var block = api.DUT.Unlock_NVM();
      // The bank index is the used count minus one, so with two banks used bank 1 is written.
      // Convert.ToByte throws OverflowException for a count above 256.
      api.DUT.Enable_NVM_Writing((byte)Convert.ToByte(num_NVM_User_Banks_Used - 1), 0x00, NVMWriteOfVolatileOnlyRegisterAction.NoCopy);
      // The finally block relocks NVM with the block that Unlock_NVM returned and disables NVM
      // writing even when a Write_Setting throws, so the unlock and the relock always stay paired.
      try {
        api.DUT.Write_Setting(Si5380Field.ECC_DISABLE, 1);
        api.DUT.Write_Setting(Si5380Field.PADPIO_PWR_SEL, 1);
      }
      finally {
        api.DUT.Relock_NVM(block);
        api.DUT.Disable_NVM_Writing();
      }

      // Reset the part to 1.8 V
      Set_Voltage_Common_Mode(api, 1.8);

      // Now checking field b values
      if (api.DUT.Read_Setting(Si5380Field.PADPIO_PWR_SEL) == 0) {
        // This read comes after Set_Voltage_Common_Mode has power-cycled the DUT at 1.8 V, so a 1
        // here means the value was kept through the power cycle.
        Log("PownPinIO Pwr Sel: Unable to charge register bit field PADPIO_PWR_SEL");
        return Continue_Test(data, false);
      }

      // Now checking ecc disable field
      if (api.DUT.Read_Setting(Si5380Field.ECC_DISABLE) == 0) {
        Log("PownPinIO Pwr Sel: E_PAD-1-105 Reset of part to Common mode pin 1.8 unsuccessful");
        return Continue_Test(data, false);
      }
      // Every exit after the bank count is read goes through Continue_Test, so the EVB design is
      // written back to volatile memory whatever the result.
      Log("PownPinIO Pwr Sel: Pass");
      return Continue_Test(data, true);
    }


    /* Method to verify that A0/A1 settings are working on these parts
     */
    public static bool Clock_Inputs_Test(EVBTesterData data) {
      // Si5356 and Si5391A use Two_Test with fixed indexes; every other part uses Four_Test,
      // driven by the part's input list.
      Si538xAPI api = (Si538xAPI)data.API;
      if (api.Part_ID == PartID.Si5356 || api.Part_ID == PartID.Si5391A) {
        return Two_Test(data);
      }
      return Four_Test(data);
    }
    #endregion

    #region "Support"
    /* Support method that enables each generator clock that drives a DUT clock input
     * and checks the DUT LOS flags for that input.
     */
    private static bool Four_Test(EVBTesterData data) {
      // Uses the generator board in data.Gen_API to drive clocks into the DUT. For each DUT input
      // i it enables generator output i, then output i + 4, and expects LOS bit i of DUT register
      // 0xD (13) to read clear each time.
      Si538xAPI localAPI = (Si538xAPI)data.API;
      Si538xAPI geniAPI = data.Gen_API.API as Si538xAPI;

      var return_Value = true;
      Int32 int_timeVal = 500;
      // A single offline image is edited and written in full on every step, so an output left
      // Enabled would stay on in later writes; each one is disabled and written again before the
      // next step.
      Si538xEasyDUT test2PPLMin = new Si538xEasyDUT(PartID.Si5381, Si538xDieRevision.A2);

      // With input index 1, outputs 1 and 5 are enabled in turn and bit 1 of register 0xD is
      // checked after each.
      foreach (ClockInput ci in TimingDeviceGlobals.Parts[localAPI.Part_ID].Inputs) {
        // 1. Enable Disabled test (A0=0, A1=0)
        test2PPLMin.Set_Output_State(ci.Index, Si538xEasyDUT.OutputClockState.Enabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test2PPLMin).Write(geniAPI.DUT);
        // 500 ms for the DUT's LOS flag to settle before the read.
        Thread.Sleep(int_timeVal);
        //Now we can check the LOS pin
        if (localAPI.DUT.Read_Register(0xD).Bit(ci.Index)) {
          // A set bit means LOS is reported for that input and the test fails, but the loop keeps
          // going so every input is logged.
          return_Value = false;
          Log(LogLevel.Error, String.Format("A0=0 and A1=0 Test: FAIL: Register 13 Ckin_{0}_LOS Failed readback", ci.Index));
        }
        else {
          Log(String.Format("A0=0 and A1=0 Test: Register 13 Ckin_{0}_LOS Pass", ci.Index));
        }

        test2PPLMin.Set_Output_State(ci.Index, Si538xEasyDUT.OutputClockState.Disabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test2PPLMin).Write(geniAPI.DUT);

        // 2. Input Selection Test (A0=1, A1=0)
        test2PPLMin.Set_Output_State(ci.Index + 4, Si538xEasyDUT.OutputClockState.Enabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test2PPLMin).Write(geniAPI.DUT);
        Thread.Sleep(int_timeVal);
        localAPI.DUT.Read_Register(0xD).Bit(ci.Index);

        if (localAPI.DUT.Read_Register(0xD).Bit(ci.Index)) {
          return_Value = false;
          Log(LogLevel.Error, String.Format("A0=1 and A1=0 Test: FAIL: Register 13 CKIN{0}_LOS Failed Readback", ci.Index));
        }
        else {
          Log(String.Format("A0=1 and A1=0 Test: Register 13 Ckin_{0}_LOS Pass", ci.Index));
        }
        test2PPLMin.Set_Output_State(ci.Index + 4, Si538xEasyDUT.OutputClockState.Disabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test2PPLMin).Write(geniAPI.DUT);
      }

      return return_Value;
    }

    /* Same as above, just only on the parts that even have this, DUT is four-pll  */
    private static bool Two_Test(EVBTesterData EVBTestData) {
      // Fixed four indexes: output i and then output i + 4 are each checked against bit i of
      // register 0xD with 1500 ms of settling. Output 8 is then checked against register 0xC bit 6
      // and output 9 against bit 7, each expected to read clear.
      Si538xAPI localAPI = EVBTestData.API as Si538xAPI;
      Si538xAPI genAPI = EVBTestData.Gen_API.API as Si538xAPI;
      var return_value = true;
      var delayTime = 1500;
      Si538xEasyDUT test4PPLRegulator = new Si538xEasyDUT(PartID.Si5381, Si538xDieRevision.A2);

      // 1. Enable Disabled test (A0=0, A1=0)
      for (int i = 0; i < 4; i++) {
        test4PPLRegulator.Set_Output_State(i, Si538xEasyDUT.OutputClockState.Enabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);
        Thread.Sleep(delayTime);
        if (localAPI.DUT.Read_Register(0xD).Bit(i)) {
          return_value = false;
          // Index 3 uses its own message text in both the pass and the fail branch; the result is
          // handled the same way as for indexes 0 to 2.
          if (i == 3) {
            Log(LogLevel.Error, "A0=0 and A1=0 Test: FAIL: 0xD GPIO4_LOS (54305L?) must be checked manually");
          }
          else {
            Log(LogLevel.Error, String.Format("A0=0 and A1=0 Test: FAIL: 0xD Register GPIO{0}_LOS Failed readback", i));
          }

        }
        else {
          if (i == 3) {
            Log("A0=0 and A1=0 Test: 0xD GPIO 4_LOS Pass (54305L?)");
          }
          else {
            Log(String.Format("A0=0 and A1=0 Test: 0xD Register GPIO{0}_LOS Pass", i));
          }
        }

        test4PPLRegulator.Set_Output_State(i, Si538xEasyDUT.OutputClockState.Disabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);

        // 2. Input Selection Test (A0=1, A1=0)
        test4PPLRegulator.Set_Output_State(i + 4, Si538xEasyDUT.OutputClockState.Enabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);
        Thread.Sleep(delayTime);
        if (localAPI.DUT.Read_Register(0xD).Bit(i)) {
          return_value = false;
          if (i == 3) {
            Log(LogLevel.Error, "A0=0 and A1=0 Test: FAIL: 0xD GPIO4_LOS (54305L?) must be checked manually");
          }
          else {
            Log(LogLevel.Error, String.Format("A0=0 and A1=0 Test: FAIL: 0xD Register GPIO{0}_LOS Failed readback", i));
          }

        }
        else {
          if (i == 3) {
            Log("A0=0 and A1=0 Test: 0xD GPIO 4_LOS Pass (54305L?)");
          }
          else {
            Log(String.Format("A0=0 and A1=0 Test: 0xD Register GPIO{0}_LOS Pass", i));
          }

        }
        test4PPLRegulator.Set_Output_State(i + 4, Si538xEasyDUT.OutputClockState.Disabled);
        ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);
      }


      //Test A0 transistion to A1 and A1 transition to A0
      test4PPLRegulator.Set_Output_State(8, Si538xEasyDUT.OutputClockState.Enabled);
      ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT); //assert A0 =1, A1 = 0
      Thread.Sleep(delayTime);
      // 0xC is register 12 in the log text; bit 6 is tested after output 8 and bit 7 after output
      // 9, each output being disabled again before the next step.
      if (localAPI.DUT.Read_Register(0xc).Bit(6)) {
        return_value = false;
        Log(LogLevel.Error, String.Format("Transition A0 to A1 Test: FAIL: Register 12 bit 6 failed readback"));
      }
      else {
        Log(String.Format("Transition A0 to A1 Test: Register 12 GPIO8 bit 6 Pass"));
      }
      test4PPLRegulator.Set_Output_State(8, Si538xEasyDUT.OutputClockState.Disabled);  //Assert off
      ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);

      test4PPLRegulator.Set_Output_State(9, Si538xEasyDUT.OutputClockState.Enabled);
      ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);  //assert A0=0 A1=1
      Thread.Sleep(delayTime);
      if (localAPI.DUT.Read_Register(0xc).Bit(7)) {
        return_value = false;
        Log(LogLevel.Error, String.Format("Transition A1 to A0 Test: FAIL: Register 12 bit 7 failed readback"));
      }
      else {
        Log(String.Format("Transition A1 to A0 Test: Register 12 GPIO9 bit 7 Pass"));
      }
      test4PPLRegulator.Set_Output_State(9, Si538xEasyDUT.OutputClockState.Disabled);
      ((Com.ValmeRix.Timing.Device.IO.OfflineDUT)test4PPLRegulator).Write(genAPI.DUT);  //Assert off

      return return_value;
    }

    /* Support method that writes the INT GPIO registers, checks their readback and
     * checks that a DUT reset clears them again. */
    private static bool INT_GPIO_Test(EVBTesterData data) {
      // Writes 255 to each of eight registers, expects each to read back 255, pulses RST, and then
      // expects each to read something other than 255. The first failing register returns false
      // without checking the rest.
      Si538xAPI api = data.API as Si538xAPI;
      List<RegisterValue> registers = new List<RegisterValue>();
      // A new RegisterValue is made for each address, so the entries cover 619 to 626.
      for (uint address = 619; address <= 626; address++) {
        RegisterValue register = new RegisterValue();
        register.Address = address;
        register.Value = 255;
        registers.Add(register);
      }
      // Written as one batch; the readback loop below then reads each address on its own.
      api.DUT.Write_Registers(registers, false, false);
      foreach (RegisterValue reg in registers) {
        if (api.DUT.Read_Register(reg.Address) != 255) {
          Log("INT GPIO Test: Register readback failed");
          return false;
        }
      }

      // RST is held low for 50 ms and the reads start right after it goes high, with no wait in
      // between.
      api.CEVB.Set_DUT_Signal(Si538xPinID.RST, false);
      Thread.Sleep(50);
      api.CEVB.Set_DUT_Signal(Si538xPinID.RST, true);
      foreach (RegisterValue reg in registers) {
        // To pass, all eight registers must read something other than 255 after the reset.
        if (api.DUT.Read_Register(reg.Address) == 255) {
          Log("INT GPIO Test: Register readback failed");
          return false;
        }
      }
      Log("INT GPIO Test: Pass");
      return true;
    }


    /* These support methods set the XA/XB mode of the DUT and toggle the DUT core
     * regulator so that the new setting takes effect. */
    #region assist when asserting to what type of regulator it can have based on first prompt.
    private static void Set_EVB_XA_XB_Mode(Si538xAPI api, Si538xXAXBConfig.ModeID XA_XB_Mode) {
      // ExtClock maps to 1 and any other mode to 0. The core regulator is power-cycled first so
      // that the read reflects what the DUT loads at power-up, and NVM is burned only when that
      // value differs.
      byte mode_Value = XA_XB_Mode == Si538xXAXBConfig.ModeID.ExtClock ? (byte)1 : (byte)0;

      Toggle_DUT_VDDCore_Regulator(api);
      if (api.DUT.Read_Setting(Si5380Field.XOSC_EXTCLK_SEL) != mode_Value) {
        Set_2PPL_XA_XB_Mode(api, mode_Value);
      }
    }

    private static void Set_2PPL_XA_XB_Mode(Si538xAPI api, byte XA_XB_Mode) {
      // Throws when three NVM user banks are already used; otherwise writes the field, burns a
      // user bank, waits 300 ms, power-cycles the core and throws if the field still does not read
      // back the requested value.
      if (api.DUT.Read_Num_NVM_User_Banks_Used() == 3) {
        throw new Exception("Error: four-test support not enabled");
      }
      api.DUT.Write_Setting(Si5380Field.XOSC_EXTCLK_SEL, XA_XB_Mode);
      api.DUT.Burn_User_NVM_Bank();
      System.Threading.Thread.Sleep(300);
      Toggle_DUT_VDDCore_Regulator(api);
      if (api.DUT.Read_Setting(Si5380Field.XOSC_EXTCLK_SEL) != XA_XB_Mode) {
        throw new Exception(String.Format("Failed to set reject reading back from 0x0501 multi-check as {0}", XA_XB_Mode));
      }

    }
    #endregion

    #region Toggle DUT Vdd Core Regulator
    /// <summary>
    /// Records the part-and-grade name, turns VDD_DUT_CORE off for 250 ms and back on, waits 500
    /// ms, and throws if the name read afterwards differs, so a DUT that does not come back
    /// correctly stops the calling test.
    /// </summary>
    private static void Toggle_DUT_VDDCore_Regulator(Si538xAPI api) {
      var regulatorName = Get_Voltage_Regulator_Name(api);
      api.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_CORE, false, false);
      Thread.Sleep(250);
      api.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_CORE, true, false);
      Thread.Sleep(500);
      // - OK to throw from core routine because this is a critical error
      if (Get_Voltage_Regulator_Name(api) != regulatorName) {
        throw new Exception("Failed to configure the regulator correctly");
      }
    }
    #endregion

    #region Misc. Support
    /* Sets EVB to a desires guarenteed output voltage to actuate the common mode pins on the Si538x DUT*/
    private static void Set_Voltage_Common_Mode(Si538xAPI api, double common_mode) {
      // Both DUT regulators go off together for 250 ms; the 3P3V one comes back on first, then the
      // core is set to common_mode and enabled, with another 250 ms before the caller reads the
      // DUT.
      api.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_3P3V, false, false);
      api.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_CORE, false, false);
      Thread.Sleep(250);
      api.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.VDD_DUT_3P3V, true, false);
      api.CEVB.Set_Voltage_Regulator_Level(Si538xCEVB.RegulatorID.VDD_DUT_CORE, common_mode, true, false);
      Thread.Sleep(250);
    }

    private static string Get_Voltage_Regulator_Name(Si538xAPI api) {
      var partGrade = api.DUT.Read_Part_And_Grade();
      // The base part name and the grade letter string are joined with no separator;
      // Toggle_DUT_VDDCore_Regulator compares only this joined string.
      return partGrade.Part_Name_Base + partGrade.Grade_Letter_String;
    }

    /// <summary>
    /// Shorthand for Info level; the two-argument overload below takes any level.
    /// </summary>
    private static void Log(string message) {
      var handler = LogMessage;
      if (handler == null) return;
      handler(null, new LogMessageEventArgs(LogLevel.Info, message));
    }

    private static void Get_Boards_Regulator_Limits(Si538xAPI api) {
      // The limit group is chosen by the CEVB board ID. Each case replaces Reg_Limits with a new
      // object; the first two constructor arguments differ by group, while the last two are the
      // same voltage windows in every group.
      switch (api.CEVB.Board_ID) {
        case PartID.Si5380:
        case PartID.Si5381:
        case PartID.Si5382:
        case PartID.Si5383:
        case PartID.Si5384:
        case PartID.Si5385:
        case PartID.Si5386:
        case PartID.Si5389:
        case PartID.Si5395:
        case PartID.Si5396:
        case PartID.Si5397:
        case PartID.Si5398:
          Reg_Limits = new Si538xBoardRegulatorLimits {
            VDDA_Limits = new RegulatorTestLimits(0.085, 0.14, 3.2, 3.4),
            VDDCore1p8_Limits = new RegulatorTestLimits(0.085, 0.14, 1.75, 1.85),
            VDDCore2p5_Limits = new RegulatorTestLimits(0.085, 0.14, 2.43, 2.57),
            VDDCore3p3_Limits = new RegulatorTestLimits(0.085, 0.14, 3.2, 3.4),
            VDDOutput1p8_Limits = new RegulatorTestLimits(0.008, 0.035, 1.75, 1.85),
            VDDOutput2p5_Limits = new RegulatorTestLimits(0.008, 0.035, 2.43, 2.57),
            VDDOutput3p3_Limits = new RegulatorTestLimits(0.008, 0.035, 3.2, 3.4)
          };
          break;
        case PartID.Si5387:
        case PartID.Si5388:
        case PartID.Si5356:
        case PartID.Si5391A:
        case PartID.Si5399:
        case PartID.Si5371:
          Reg_Limits = new Si538xBoardRegulatorLimits {
            VDDA_Limits = new RegulatorTestLimits(0.090, 0.18, 3.2, 3.4),
            VDDCore1p8_Limits = new RegulatorTestLimits(0.1, 0.32, 1.75, 1.85),
            VDDCore2p5_Limits = new RegulatorTestLimits(0.1, 0.32, 2.43, 2.57),
            VDDCore3p3_Limits = new RegulatorTestLimits(0.1, 0.32, 3.2, 3.4),
            VDDOutput1p8_Limits = new RegulatorTestLimits(0.008, 0.020, 1.75, 1.85),
            VDDOutput2p5_Limits = new RegulatorTestLimits(0.008, 0.020, 2.43, 2.57),
            VDDOutput3p3_Limits = new RegulatorTestLimits(0.008, 0.020, 3.2, 3.4)
          };
          break;
        case PartID.Si5390:
        case PartID.Si5392:
        case PartID.Si5393:
        case PartID.Si5394:
          Reg_Limits = new Si538xBoardRegulatorLimits {
            VDDA_Limits = new RegulatorTestLimits(-0.01, 0.15, 3.2, 3.4),
            VDDCore1p8_Limits = new RegulatorTestLimits(0.125, 0.32, 1.75, 1.85),
            VDDCore2p5_Limits = new RegulatorTestLimits(0.125, 0.32, 2.43, 2.57),
            VDDCore3p3_Limits = new RegulatorTestLimits(0.125, 0.32, 3.2, 3.4),
            VDDOutput1p8_Limits = new RegulatorTestLimits(0.012, 0.040, 1.75, 1.85),
            VDDOutput2p5_Limits = new RegulatorTestLimits(0.012, 0.040, 2.43, 2.57),
            VDDOutput3p3_Limits = new RegulatorTestLimits(0.012, 0.040, 3.2, 3.4)
          };
          break;
        case PartID.Si5372:
          Reg_Limits = new Si538xBoardRegulatorLimits {
            VDDA_Limits = new RegulatorTestLimits(0.090, 0.18, 3.2, 3.4),
            VDDCore1p8_Limits = new RegulatorTestLimits(0.1, 0.32, 1.75, 1.85),
            VDDCore2p5_Limits = new RegulatorTestLimits(0.1, 0.32, 2.43, 2.57),
            VDDCore3p3_Limits = new RegulatorTestLimits(0.1, 0.32, 3.2, 3.4),
            VDDOutput1p8_Limits = new RegulatorTestLimits(0.008, 0.035, 1.75, 1.85),
            VDDOutput2p5_Limits = new RegulatorTestLimits(0.008, 0.035, 2.43, 2.57),
            VDDOutput3p3_Limits = new RegulatorTestLimits(0.008, 0.035, 3.2, 3.4)
          };
          break;
        default:
          // Reg_Limits keeps whatever it held from an earlier call when this throws.
          throw new NotSupportedException(string.Format("Limits for part {0} not supported", api.Part_ID));
      }

      // The VDDS limits are set after the switch, so they are the same for every supported board.
      Reg_Limits.VDDS1p8_Limits = new RegulatorTestLimits(0.003, 0.015, 1.75, 1.85);
      Reg_Limits.VDDS2p5_Limits = new RegulatorTestLimits(0.003, 0.015, 2.43, 2.57);
      Reg_Limits.VDDS3p3_Limits = new RegulatorTestLimits(0.003, 0.015, 3.2, 3.4);
    }

    /// <summary>
    ///   Sets the voltage regulator to the given level, or, if isSpecificVoltage is false,
    ///   to its default level on the board, and enables it.
    /// </summary>
    private static void Set_Regulator_Level(
      Si538xCEVB.RegulatorID regulator_ID, Si538xCEVB cevb, Si538xCEVB.RegulatorVoltageID voltageID = Si538xCEVB.RegulatorVoltageID.V1P80, bool isSpecificVoltage = true) {
      // Get the regulator info through the regulator id choice 
      var reg = cevb.Tables.Regulators.Values.FirstOrDefault(m => m.ID == regulator_ID);
      // Fixed-voltage regulators are only enabled. Otherwise an explicit voltageID is used when
      // isSpecificVoltage is true, or else the board default. Because && binds tighter than ||,
      // VDD_S gets 3.3 V on any board, while VDD_2 and VDD_3 get it only when the CEVB part is
      // Si5382 or Si5396.
      var pid = cevb.Part_ID;
      if (reg.Is_Fixed_Voltage) {
        cevb.Set_Voltage_Regulator_Enable(regulator_ID, true, false);
        return;
      } else if (isSpecificVoltage) {
        cevb.Set_Voltage_Regulator_Level(regulator_ID, voltageID, true, false);
      } else if ((pid == PartID.Si5382 || pid == PartID.Si5396) && (regulator_ID == Si538xCEVB.RegulatorID.VDD_2 || regulator_ID == Si538xCEVB.RegulatorID.VDD_3) || regulator_ID == Si538xCEVB.RegulatorID.VDD_S) {
        cevb.Set_Voltage_Regulator_Level(regulator_ID, Si538xCEVB.RegulatorVoltageID.V3P30, true, false);
      } else if (regulator_ID == Si538xCEVB.RegulatorID.VDD_DUT_CORE) {
        cevb.Set_Voltage_Regulator_Level(regulator_ID, Si538xCEVB.RegulatorVoltageID.V1P80, true, false);
      }
      // Regulators that match no default branch keep their current level and are only enabled
      // here.
      cevb.Set_Voltage_Regulator_Enable(regulator_ID, true, false);

    }

    /* Returns the test limits of a regulator, one entry per voltage level it is tested at */
    private static IEnumerable<RegulatorTestLimits> Get_Regulator_Limits(Si538xCEVB.RegulatorID regulator_ID, Si538xAPI api) {
      // The checks run in order and the first match wins: the VDDS kind gives three entries (1.8,
      // 2.5, 3.3), a fixed-voltage regulator gives only the VDDA entry, VDD_DUT_CORE gives the
      // three core entries, and everything else gives the three output entries.
      var pid = api.Part_ID;
      // Same && / || precedence as in Set_Regulator_Level, so VDD_S gets the VDDS limits on any
      // part, even if it is also marked fixed-voltage.
      if ((pid == PartID.Si5382 || pid == PartID.Si5396) && (regulator_ID == Si538xCEVB.RegulatorID.VDD_2 || regulator_ID == Si538xCEVB.RegulatorID.VDD_3) || regulator_ID == Si538xCEVB.RegulatorID.VDD_S) {
        return new RegulatorTestLimits[] { Reg_Limits.VDDS1p8_Limits, Reg_Limits.VDDS2p5_Limits, Reg_Limits.VDDS3p3_Limits };
      }
      if (api.CEVB.Tables.Regulators.Values.FirstOrDefault(m => m.Is_Fixed_Voltage && m.ID == regulator_ID) != null) {
        return new RegulatorTestLimits[] { Reg_Limits.VDDA_Limits };
      }
      if (regulator_ID == Si538xCEVB.RegulatorID.VDD_DUT_CORE) {
        return new RegulatorTestLimits[] { Reg_Limits.VDDCore1p8_Limits, Reg_Limits.VDDCore2p5_Limits, Reg_Limits.VDDCore3p3_Limits };
      }
      return new RegulatorTestLimits[] { Reg_Limits.VDDOutput1p8_Limits, Reg_Limits.VDDOutput2p5_Limits, Reg_Limits.VDDOutput3p3_Limits };
    }

    /* Writes the EVB test design to the DUT and passes the test result on */
    private static bool Continue_Test(EVBTesterData data, bool result) {
      // Writes the EVB test design to volatile DUT memory with no validation and returns result
      // unchanged; an exception from the write reaches the caller instead of a result.
      Si538xAPI api = data.API as Si538xAPI;
      Load_EVB_Design(data).Write(api, DUTWriteValidationMode.None, DeviceTarget.Volatile);
      return result;
    }

    /* Gets the USB device that was newly discovered, for programming with current Bootloader Tester */
    internal static USBXpressDevice Get_Bootloader_Device(IEnumerable<USBXpressDevice> original) {
      // Takes a snapshot of the serial numbers before Discover(null) refreshes
      // USBXpressDevice.Devices; new devices are those whose serial was not in the snapshot.
      // Before {A, B} and after {A, B, C} gives C, while after {A, B} throws "No bootloader was
      // found".
      var serialNumbers = USBXpressDevice.Devices
        .Select((mdevice) => mdevice.Strings.SerialNumber)
        .ToArray();
      USBXpressDevice.Discover(null);
      // devices is a lazy Where, so each Count() and First() below enumerates Devices again.
      var devices = USBXpressDevice.Devices
        .Where((mdevice) => !serialNumbers.Contains(mdevice.Strings.SerialNumber));
      if (devices.Count() > 1)
        throw new Exception("Please reinsert all but the bootloader EVB to assert the firmware update");
      if (devices.Count() == 0)
        throw new Exception("No bootloader was found");
      return devices.First();
    }


    private static Si538xDesign Load_EVB_Design(EVBTesterData data) {
      string path = data.Family_Service.EVB_Test_Project(data.API).Test_Project_Path;
      Logger.Info("restore Si538x EVB Test Project...");

      // Each call unpacks the project path and restores a new Si538xDesign, so changes made to one
      // returned design are not seen by the next call.
      return Si538xDesign.Restore(HMDeploy.Unpack(path));
    }

    private static void Log(LogLevel logLevel, string message) {
      var handler = LogMessage;
      if (handler == null) return;
      handler(null, new LogMessageEventArgs(logLevel, message));
    }

    /* Event handler operability to send to the GUI messages requiring user interaction,
     * which leaves the GUI's state uninterrupted and operationable by the user.       */
    private static bool SPrompt(PromptMessageEventArgs.Buttons buttons, string message) {
      // Runs synchronously on the calling thread. Without a subscriber, args.Continue_Test keeps
      // the default that PromptMessageEventArgs sets, and that default is what the test gets back.
      var args = new PromptMessageEventArgs(buttons, message);
      var handler = PromptMessage;

      // Reading the event into a local first means that a subscriber removed at this moment cannot
      // cause a null call between the check and the invoke.
      handler?.Invoke(null, args);
      return args.Continue_Test;
    }

    #endregion

    #endregion

    #endregion

  }
}
