/*
 * Flashes firmware into a Si538x device reached through a USB-attached board, then checks that the
 * device answers with the expected part and version. Download first requires exactly one firmware
 * source. It then chooses a field-programmer or evaluation-board path, which sets Comms_Mode, the
 * I2C addresses, Board and FP_Device_Family. It converts the source into a boot file and splits it
 * into command records. If needed it diverts the device into its bootloader, writes each record
 * over I2C or bridged SPI, and polls I2C status between records. The private helpers read the
 * instance fields that Download sets, so they only work after that setup.
 */
using Bin = A.FirmwareImage;
using BinUtils = A.GFL;
using Stopwatch = System.Diagnostics.Stopwatch;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Threading;

using Com.ValmeRix.Timing.Core.Utils;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.USBXp;

namespace Com.ValmeRix.Timing.Device.Si538x.IO
{
  /// <summary>
  /// Instance fields are written by Download and read by the private helpers, so each call
  /// overwrites the state left by the previous one.
  /// </summary>
  public class Si538xFirmwareDownloader : ProgressReporter
  {
    public class InfoMessageEventArgs : EventArgs
    {
      /// <summary>
      /// True for messages raised during the verification scan after the flash has been written.
      /// </summary>
      public bool Is_Post_Download_Scan_Info;
      public string Message;
    }

    public class Options
    {
      public USBXpressDevice USB;
      public FieldProgrammerInterfacePrefs FP_Prefs;
      public Bin Firmware_Data;
      public byte[] Boot_Record_Data;
      /// <summary>
      /// When true the bootloader is addressed at 0x6C; otherwise it uses the same address as the
      /// device.
      /// </summary>
      public bool Has_Fixed_Bootloader_I2C_Address = true;
      public string Pathname;
      public FirmwareExportType File_Type;
      public Si538xFirmwareSpecification Expected_Version;
    }

    public event EventHandler<InfoMessageEventArgs> InfoMessage;

    /// <summary>
    /// Null when the family's sample part is not a Si538xPart.
    /// </summary>
    Si538xPart DUT_Part { get { return FP_Device_Family.Sample_Part as Si538xPart; } }

    /// <summary>
    /// Null when Board does not implement ICommonEVB1; Is_In_Bootloader throws in that case.
    /// </summary>
    BridgedSPIHelper BSPI
    {
      get
      {
        var common_evb = Board as ICommonEVB1;
        if (common_evb == null)
        {
          return null;
        }

        return common_evb.BSPI;
      }
    }
    /// <summary>
    /// Depends on FP_Device_Family and Comms_Mode, so it is only meaningful after Download has set
    /// both.
    /// </summary>
    bool Has_Bootloader_ID_Scan { get { return DUT_Part.Does_Supports_Bootloader_ID_Scan(Comms_Mode); } }

    byte Device_I2C_Address;
    byte Bootloader_I2C_Address;
    FieldProgrammerCommMode Comms_Mode;
    II2CBridgeCapableBoard Board;

    FieldProgrammerDeviceFamily FP_Device_Family;

    public Si538xFirmwareDownloader() { }

    public void Download(Options opts)
    {
      if (opts.USB == null) throw new ArgumentException("a usb instance of type Com.ValmeRix.Timing.USBXp.USBXpressDevice as the first parameter ");

#region Check firmware source

      {
        // Counts the supplied sources; an empty Pathname counts as absent. For example, Pathname
        // plus Boot_Record_Data gives 2 and throws.
        int cnt = 0;
        if (!String.IsNullOrEmpty(opts.Pathname)) cnt += 1;
        if (opts.Firmware_Data != null) cnt += 1;
        if (opts.Boot_Record_Data != null) cnt += 1;
        if (cnt == 0) throw new ArgumentException("One of pathname, content, or boot record data must be supplied");
        if (cnt > 1) throw new ArgumentException("Only one of pathname, content, or boot record data may be supplied");
      }

#endregion

      Si538xAPIWrapper api_wrap = null;

      try
      {
#region FP_Prefs/communications handling

        BoardTypeID? dut_board_type;

        FieldProgrammerDeviceFamilyID FP_Family_ID;

        {
          // Balanced by the decrement in the outer finally, which also runs when setup throws.
          ++opts.USB.Skip_Polling; // Right now this is really just a multi-issue thing, for loading actual firmware. But, any other long blocking operation can use this.

          dut_board_type = TimingUtils.Board_Type(opts.USB); // For EVB versus USBFP can be different paths

          if (!dut_board_type.HasValue) throw new Exception("Unable to determine board type for:" + opts.USB);

          // Programming-board path: comms mode, address and family come from the caller's
          // FP_Prefs, and Board is the programmer held by the API wrapper.
          if (dut_board_type == BoardTypeID.Programming)
          {
            if ((opts.FP_Prefs.Comms_Mode == FieldProgrammerCommMode.Full_Indirect_Decorator_I2C) &&
                (opts.FP_Prefs.Family_ID == FieldProgrammerDeviceFamilyID.Si5380_Series))
              throw new NotSupportedException("No USB NVM A Batches of Si5380 Engineering Samples Have JTAG TDO Broken. See \"Attachment 1 Si5380_5388\" of Issues Over Time Spreadsheet");

            Comms_Mode = opts.FP_Prefs.Comms_Mode;
            Device_I2C_Address = opts.FP_Prefs.I2C_Address;

            api_wrap = new Si538xAPIWrapper(new FieldProgrammerDeviceAPI(opts.USB));
            Board = api_wrap.API_FP.FP;

            api_wrap.FP_Prefs = opts.FP_Prefs;
            FP_Family_ID = api_wrap.FP_Prefs.Family_ID = opts.FP_Prefs.Family_ID;

            api_wrap.API_FP.Configure_FP_From_Prefs();

            api_wrap.FP.Set_LED_Busy();
            api_wrap.FP.Clear_LED_Pass_Fail();
          }
          else
          {
            api_wrap = null;
            // Evaluation-board path: the board class follows the board type, and family, comms
            // mode and address come from the first known part whose ID matches the board.
            var mcu = new Si538xMCU(opts.USB);
            dut_board_type = TimingUtils.Board_Type(opts.USB);
            if (dut_board_type.HasValue)
            {
              switch (dut_board_type.Value)
              {
                case BoardTypeID.Customer: Board = new Si538xCEVB(mcu); break;
                case BoardTypeID.Engineering: Board = new Si538xEEVB(mcu); break;
                default: throw new AGLException("Unable to determine board type for:{0}", opts.USB);
              }
            }
            else
              throw new AGLException("Unable to determine board type for:{0}", opts.USB);

            var p = Si538xGlobals.Parts.Values.FirstOrDefault(Part_Matches_Board);
            if (p == null) throw new Exception(string.Format("Unable to look up part information for part {0} from board to associate it with a FP device family ", Board.Part_ID_Or_Fallback));
            FP_Family_ID = p.FP_Family_ID;
            Comms_Mode = p.EVB_DUT_Comms_Mode;
            Device_I2C_Address = p.EVB_DUT_I2C_Address;
          }

          Bootloader_I2C_Address = opts.Has_Fixed_Bootloader_I2C_Address ? (byte)0x6C : Device_I2C_Address;

          if (!TimingDeviceGlobals.Field_Programmer_Device_Families.ContainsKey(FP_Family_ID))
            throw new Exception("IPart to use for download firmware is not installed. Field programming support for family is not installed");

          FP_Device_Family = TimingDeviceGlobals.Field_Programmer_Device_Families[FP_Family_ID];
        }

#endregion


#region Make a hex hile and or Boot record and put in remove list - create boot record

        // Temporary files created below are collected here and deleted in the finally once the
        // boot file has been read into memory.
        var remove_list = new PelsaRel<string>();
        Si538xFirmwareSpecification fw_spec = null;
        bool in_hex, in_boot;
        string hex_or_bootfile;
        bool was_stream;
        // Sources held in memory are written to a temp file, and File_Type is overwritten to match
        // them. Only a Pathname source keeps the caller's File_Type.
        if (opts.Firmware_Data != null)
        {
          hex_or_bootfile = Path.GetTempFileName();
          opts.File_Type = FirmwareExportType.Valmerix_Hex;
          opts.Firmware_Data.Write(Bin.Format.Individual, hex_or_bootfile);
          in_hex = true;
          in_boot = false;
          remove_list.Add(hex_or_bootfile);
          was_stream = true;
        }
        else if (opts.Boot_Record_Data != null)
        {
          hex_or_bootfile = Path.GetTempFileName();
          opts.File_Type = FirmwareExportType.Valmerix_Boot_Record;
          File.WriteAllBytes(hex_or_bootfile, opts.Boot_Record_Data);
          in_hex = false;
          in_boot = true;
          remove_list.Add(hex_or_bootfile);
          was_stream = true;
        }
        else
        {
          if (!File.Exists(opts.Pathname)) throw new ArgumentException("File at path(" + opts.Pathname + ") does not exist");
          hex_or_bootfile = opts.Pathname;
          was_stream = false;
          // The extension test ignores case; any name not ending in .hex or .boot is rejected.
          in_hex = hex_or_bootfile.ToLower().EndsWith(".hex");
          in_boot = hex_or_bootfile.ToLower().EndsWith(".boot");
          if (!in_hex && !in_boot) throw new Exception("File pathname does not end in .hex or .boot");
        }

        List<List<byte>> boot_blocks = new List<List<byte>>();
        try
        {
          if (!was_stream) OnInfoMessage(false, "Generating boot file from {0} ", hex_or_bootfile);

          Begin_Indeterminate_Progress("Generating boot file");
          string boot_pathname;

          // Only this branch extracts a version. A parse failure is logged and leaves fw_spec
          // null, which disables both version comparisons.
          if (opts.File_Type == FirmwareExportType.Valmerix_Hex)
          {
            var parsed_fw_bin = opts.Firmware_Data ?? new Bin(opts.Pathname);
            try
            {
              fw_spec = new Si538xFirmwareSpecification(DUT_Part.Processor, parsed_fw_bin);
            }
            catch (Exception x)
            {
              Log.Exception(x, "Exception raised during hex firmware parse");
            }

            if (fw_spec != null && (opts.Expected_Version != null) && (fw_spec != opts.Expected_Version))
              throw new Exception("Different versions between expected (" + (opts.Expected_Version == null ? "?" : opts.Expected_Version.ToString())
                                                                                                                              + ") and the one to flash (" + (fw_spec == null ? "?" : fw_spec.ToString()) + ")");

            string pathname_to_bin;
            // Reached only when a .boot pathname is supplied while File_Type is Valmerix_Hex. The
            // record is first saved as a hex file so it can go through Convert_Hex_To_Boot.
            if (in_boot) // was passed just a boot record so save the boot record as a hex into our temp file to convert to a boot file (spec says all firmware has to be a hex file)
            {
              pathname_to_bin = Path.GetTempFileName();
              remove_list.Add(pathname_to_bin);
              BinUtils.SaveFile(Bin.Format.Valmerix_Boot_Record, hex_or_bootfile, Bin.Format.Individual, pathname_to_bin);
            }
            else
              pathname_to_bin = hex_or_bootfile;

            boot_pathname = Path.GetTempFileName();
            remove_list.Add(boot_pathname);
            HexUtils.Convert_Hex_To_Boot(DUT_Part.Processor, pathname_to_bin, boot_pathname);
          }
          else if (in_hex)
          {
            // A hex file with any other File_Type is converted directly, without reading a
            // version.
            boot_pathname = Path.GetTempFileName();
            remove_list.Add(boot_pathname);
            BinUtils.SaveFile(Bin.Format.Individual, hex_or_bootfile, Bin.Format.Valmerix_Boot_Record, boot_pathname);
          }
          else
          {
            // A boot file is used as-is and is not deleted afterwards, because it is not in
            // remove_list.
            boot_pathname = hex_or_bootfile;
          }

          const byte BOOTLOADER_COMMAND = 0x24;
          byte boot_command = BOOTLOADER_COMMAND;
          byte[] bytes_in = File.ReadAllBytes(boot_pathname);
          int pos = 0;

          // Each record is command byte 0x24, a count n, then n payload bytes, so it spans n+2
          // bytes. Example: 24 03 A B C gives end = 1+0+3 = 4, copies positions 0–4 and leaves pos
          // at 5. Any other lead byte throws.
          while (pos < bytes_in.Length)
          {
            if (bytes_in[pos] == boot_command)
            {
              List<byte> boot_block = new List<byte>();
              for (int end = 1 + pos + bytes_in[pos + 1]; pos <= end; ++pos) // cmd, num-bytes(n), plus the n payload bytes
                boot_block.Add(bytes_in[pos]);

              boot_blocks.Add(boot_block);
            }
            else
              throw new Exception("Procgramming File Error (?)");
          }
        }
        finally
        {
          foreach (var x in remove_list)
            FileUtils.Delete_File(x, true);
        }

#endregion

        // Parts that can scan for the bootloader are diverted only when not already in it; parts
        // that cannot scan are always diverted.
        bool do_divert = false;
        if (Has_Bootloader_ID_Scan)
        {
          if (Is_In_Bootloader())
          {
            OnInfoMessage(false, "Already in bootloader mode");
            do_divert = false;
          }
          else
          {
            OnInfoMessage(false, "Not in bootload state");
            do_divert = true;
          }
        }
        else
          do_divert = true;

        if (do_divert)
        {
          // Failures while sending the divert sequence are reported but swallowed, so the download
          // still proceeds.
          try
          {
            OnInfoMessage(false, "Sending to Bootloader Mode");
            foreach (var x in DUT_Part.Send_To_Bootloader_Sequence)
              Write_To_DUT(DUT_Part.Send_To_Bootloader_Reg_Addr, x);
            if (!Has_Bootloader_ID_Scan)
              OnInfoMessage(false, "(Done: No post-Bootloader-ready scan supported for this part, including the next artificial delay)");
          }
          catch
          {
            OnInfoMessage(false, "System did not execute a divert to the bootloader due to an internal error");
          }

          // check for "fast bootloader Load"
          if (Has_Bootloader_ID_Scan)
          {
            // Waits 100 ms and checks again; either result only produces a message and the
            // download continues.
            Thread.Sleep(100);
            if (Is_In_Bootloader())
              OnInfoMessage(false, "Already in bootloader mode");
            else
              OnInfoMessage(false, "...Continue with download since may not have yet resumed");
          }
        }


#region Send Boot blocks

        // The progress range 0..Count-1 matches the index i reported by Update_Progress.
        Begin_Progress(0, boot_blocks.Count - 1, "Flash Boot Bytes to DUT");
        for (int i = 0; i < boot_blocks.Count; ++i)
        {
          Update_Progress(i);
          List<byte> boot_block = boot_blocks[i];

          // In I2C mode the whole record goes to the bootloader address; every other mode uses the
          // bridged SPI helper.
          if (Comms_Mode == FieldProgrammerCommMode.Full_Indirect_Decorator_I2C)
          {
            Board.I2C_Write(Bootloader_I2C_Address, boot_block.ToArray());
          }
          else
          {
            BSPI.Write_To_Bootloader(boot_block.ToArray());
          }

          // Status is polled only in I2C mode. The third-last record gets up to 6000 ms for the
          // flash erase, the last is not polled, and others get 30 ms. Example: with 10 records,
          // i=7 waits up to 6 s and i=9 is not polled.
          if (Comms_Mode == FieldProgrammerCommMode.Full_Indirect_Decorator_I2C)
          {
            if (i == boot_blocks.Count - 3)
            {
              OnInfoMessage(false, "Waiting for the flash erase to complete...");
              Block_On_Write_Result(6000, "Last flash block timed out");
            }
            else if (i == boot_blocks.Count - 1)
            {
              OnInfoMessage(false, "Flash download complete");
            }
            else
              Block_On_Write_Result(30, "Timed out waiting for result of last block program(" + i);
          }
        }

#endregion

        End_Progress();
        OnInfoMessage(false, "Boot To Main Mode");

        OnInfoMessage(false, "Waiting for the device to initialize...");
        // Fixed 500 ms pause for the device to initialise before it is queried.
        Thread.Sleep(500);

        try
        {
          // On the evaluation-board path no wrapper exists yet, so one is created here; the
          // programmer path reuses its wrapper.
          if (api_wrap == null)
            api_wrap = new Si538xAPIWrapper(new Si538xAPI(opts.USB));
          else
            api_wrap.API.Ready_For_Programming(ReadyForProgrammingScan.Skip_Until_Elapsed_Time_Up); // FP/bootloader has been in this mode

          var part_and_grade = Si538xUtils.Read_Part_And_Grade(api_wrap.RP);
          if (part_and_grade.Part_ID == PartID.Undefined) throw new Exception("Device does not respond");
          OnInfoMessage(true, "Detected part id {0} ", part_and_grade.Part_ID);

          var release = api_wrap.DUT.Read_Firmware_Release();
          // A null fw_spec means the version could not be parsed, so the detected release is only
          // reported; otherwise a mismatch throws.
          if (fw_spec == null)
            OnInfoMessage(true, "Unable to extract version from firmware file. Detected firmware version " + release);
          else if (release != fw_spec)
            throw new Exception("Version downloaded to device was " + release + ". Firmware in file was " + fw_spec);
          else
            OnInfoMessage(true, "Detected firmware version: " + release);

          var design = api_wrap.DUT.Read_DESIGN_ID();
          OnInfoMessage(true, "Design ID used for download: " + (String.IsNullOrEmpty(design) ? "(none specified)" : design));

          // FP is non-null only on the programmer path, so the LEDs are only driven there.
          if (api_wrap.FP != null)
          {
            api_wrap.FP.Set_LED_Pass();
            api_wrap.FP.Set_LED_Ready(false);
          }
        }
        catch (Exception x)
        {
          Log.Exception(x, "Exception detected on post download scan");
          // Any verification failure is rethrown as an AGLException stating that the download
          // itself succeeded.
          throw new AGLException("Firmware Downloaded Sucessfully, but device is not responding - due to: {0}", x.Message);
        }
      }
      catch
      {
        // Sets the fail LED when a programmer wrapper exists, then rethrows the original
        // exception.
        if (api_wrap != null)
        {
          if (api_wrap.FP != null)
          {
            api_wrap.FP.Set_LED_Fail();
            api_wrap.FP.Set_LED_Ready(false);
          }
        }
        throw;
      }
      finally
      {
        --opts.USB.Skip_Polling;
      }
    }

    // Wait for sucessful or unsucessful complete to verify page programming succesful, or up to timeout_in_ms elapsed
    void Block_On_Write_Result(int timeout_in_ms, string timeout_error_msg)
    {
      var sw = new Stopwatch(); sw.Start();
      // Shortens the I2C timeout to 2 so that a busy device makes the read time out quickly; the
      // finally restores 100 on every exit.
      Board.Timeout_I2C = 2;
      bool delayed = false;
      try
      {
        while (true)
        {
          try
          {
            // 0x40 means success. 0x41 and 0x43 get specific wording, and any other reply throws
            // at once without a retry.
            byte last = Board.I2C_Read(Bootloader_I2C_Address, 1)[0];
            if (last != 0x40)
            {
              throw new Exception(String.Format("Device replied {0} ({1}) to last write, instead of success code 0x40", last == 0x41 ? "too small" : (last == 0x43 ? "bad crc" : "a non-standard response"), last));
            }
            return;
          }
          catch (MCUResponseTimeoutException)
          {
            // A read timeout means the bootloader is still busy. Throwing needs both elapsed time
            // ≥ timeout and an earlier retry, so even a zero timeout retries once.
            if ((sw.Elapsed.TotalMilliseconds >= timeout_in_ms) && delayed) throw new Exception(timeout_error_msg);
            delayed = true;
            Thread.Sleep(2);
          }
        }
      }
      finally
      {
        Board.Timeout_I2C = 100;
      }
    }

    /// <summary>
    /// I2C mode writes one byte through the bridged indirect path at the device address; other
    /// modes use the board's multi-byte register programmer.
    /// </summary>
    void Write_To_DUT(ushort reg_addr, byte value)
    {
      if (Comms_Mode == FieldProgrammerCommMode.Full_Indirect_Decorator_I2C)
      {
        ((IBridgedRegisterProgrammer)Board).Write_DUT_Bytes_Indirect_I2C(Device_I2C_Address, reg_addr, 1, value);
      }
      else
        (Board as IRegisterProgrammerMultiByte).Write_DUT_Bytes(reg_addr, value);
    }

    protected virtual
    void OnInfoMessage(bool is_post_download_scan_info, string format, params object[] args)
    {
      // Copies the handler to a local before the null check, so the check and the invocation see
      // the same delegate.
      EventHandler<InfoMessageEventArgs> evt = InfoMessage;
      if (evt != null)
      {
        // Message text is built with StringUtils.Safe_Format from the format and args.
        var evt_args = new InfoMessageEventArgs { Is_Post_Download_Scan_Info = is_post_download_scan_info, Message = StringUtils.Safe_Format(format, args) };
        evt(this, evt_args);
      }
    }

    bool Is_In_Bootloader()
    {
      // Throws when the part has no bootloader ID scan or the board has no bridged SPI helper;
      // otherwise the part's ID sequence is checked over SPI.
      var bootloader_id = DUT_Part;
      if (!bootloader_id.Supports_Bootloader_ID_Scan)
        throw new Exception(string.Format("The firmware downloader does not support this bootloader sequence for the part {0} - assumption not yet verified ", bootloader_id.ID));
      if (BSPI == null)
        throw new Exception("Attempted to check for bootloader mode on a system without that capability - contact tech support as this should not occur");
      return BSPI.Is_Bootloader_Ready(bootloader_id.Bootloader_ID_Sequence);
    }

    bool Part_Matches_Board(Si538xPart p)
    {
      // Used with FirstOrDefault, so the first match in Si538xGlobals.Parts.Values order wins.
      return p.ID == Board.Part_ID_Or_Fallback;
    }
  }
}
