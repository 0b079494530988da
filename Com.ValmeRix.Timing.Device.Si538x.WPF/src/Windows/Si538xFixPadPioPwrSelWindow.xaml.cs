/*
 * Repairs the PIO power setting of a single connected timing card from a WPF window. When Go is
 * clicked, Perform_Action runs on a worker task. It finds the card, sets both regulators to 3.3 V
 * and returns early if OPIOP already reads 1. Otherwise it writes OP241B_PIO_PU_EN and OPIOP into
 * the last used NVM user bank, drops the regulators to 1.8 V and reads both fields back. The
 * chosen card's API is kept in a field so the click handler can undo the Skip_Polling increment
 * once the task ends.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media.Animation;
using System.Threading;
using System.Threading.Tasks;

using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Common1.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Logging;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.WPF.DepProp.Control;
using SiLogger = Com.ValmeRix.Timing.Misc.Log;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Windows
{
  public partial class Si538xFixPadPioPwrSelWindow : Window
  {
    /// <summary>
    /// Subscribes to a static logger event, so the Closed handler must remove it or the event keeps
    /// a reference to this window after it closes.
    /// </summary>
    public Si538xFixPadPioPwrSelWindow()
    {
      InitializeComponent();

      this.Icon = SiApp.Engine.Icon;
      this.Closed += Si538xFixPadPioPwrSelWindow_Closed;

      TimingLogger.AllMessages += TimingLogger_AllMessages;
    }
    private void Si538xFixPadPioPwrSelWindow_Closed(object sender, EventArgs e)
    {
      TimingLogger.AllMessages -= TimingLogger_AllMessages;
    }
    private void TimingLogger_AllMessages(object sender, AllMessagesEventArgs e)
    {
      // Only device-sourced messages are copied into the application log.
      if (e.Source == LogSource.Device)
      {
        SiLogger.Message(e.Message);
      }
    }

    #region Event Handlers

    /// <summary>
    /// The button stays disabled while the worker task runs, which prevents overlapping runs. The
    /// regulator sleeps in Perform_Action run off the UI thread, and the dialogs shown after the
    /// await run back on it.
    /// </summary>
    private async void Button_Go_Click(object sender, RoutedEventArgs e)
    {
      UIUtils.Cursor_Busy();
      this.Button_Go.IsEnabled = false;

      try
      {
        String rs = await Task.Run(() => Perform_Action());

        MessageWindow.Do_Show_Dialog(MessageWindow.MessageButtons.OK, DialogPictureID.Info, rs, "Changes");
      }
      catch (Exception ex)
      {
        MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Error");
      }

      // Reached after both success and a caught error, so the button always comes back.
      this.Button_Go.IsEnabled = true;
      UIUtils.Cursor_Normal();

      // The field is still null if no card was ever chosen; otherwise this balances the increment
      // made in Perform_Action.
      if (TimingCardAPI != null)
      {
        TimingCardAPI.Skip_Polling--;
      }
    }

    #endregion

    /// <summary>
    /// Assigned on the worker thread and read on the UI thread after the await.
    /// </summary>
    Si538xAPI TimingCardAPI;

    String Perform_Action()
    {
      try
      {
        // Any discovery failure is reported with the same generic message.
        Si538xAPI.Discover();
      }
      catch
      {
        throw new Exception("no devices found");
      }

      // Zero or several matching cards are rejected, so everything after this works on exactly one
      // card.
      IEnumerable<Si538xAPI> APIs = Si538xAPI.APIs.Where(api => api.Board_Type == BoardTypeID.TimingCardOrEVB);
      if (!APIs.Any())
      {
        throw new Exception("None of the devices connected to your system is a timing card and thus this application cannot fix the PIO power supply.");
      }
      if (APIs.Count() > 1)
      {
        throw new Exception("It is restricted to connect only one timing card to be able to use this utility.");
      }

      TimingCardAPI = APIs.First();

      TimingCardAPI.Skip_Polling++;

      Set_VDD_VIO_Voltage(3.3);

      SiLogger.Message("Check to see if PIO_PU power is already fixed.");

      // A value of 1 returns success without writing NVM, and the regulators are left at 3.3 V.
      ulong tv = TimingCardAPI.DUT.Read_Setting(Si5380Field.OPIOP);
      if (tv == 1UL)
      {
        return "PIO - VDD power was already fixed.\n\nIt looks like programming the PIO - VDD PIN_SDNF.OP241B_PIO_PU_EN and OPIOP.OPIOP register bits went through without any issues.\n\nUnless you made accidental changes to your NVM power-fail register field values, this timing card doesn't need further modification.\n\nPlease inspect for any solder bridging or bad solder joints.";
      }

      SiLogger.Message("Programming the NVM lock fail registers (to be used later).");

      int bank_cnt = TimingCardAPI.DUT.Read_Num_NVM_User_Banks_Used();
      if (bank_cnt == 0)
      {
        throw new Exception("It seems like NVM is not programmed.");
      }

      // For example, 3 used banks gives bank index 2.
      byte bank_0= (byte) (bank_cnt -1);  //Program user registers in the last user bank.

      // The token returned here must be passed back to Relock_NVM.
      Si538xDUT.NVMRelock ri = TimingCardAPI.DUT.Unlock_NVM();
      TimingCardAPI.DUT.Enable_NVM_Writing(bank_0, 0, NVMWriteOfVolatileOnlyRegisterAction.CausesExceptions);
      
      // The finally block relocks and disables NVM writing even if either write throws.
      try
      {
        SiLogger.Message("Fixing NVM power-fail registers.");

        TimingCardAPI.DUT.Write_Setting(Si5380Field.OP241B_PIO_PU_EN, 1UL);

        SiLogger.Message("Activating the fixed values.");

        TimingCardAPI.DUT.Write_Setting(Si5380Field.OPIOP, 1UL);
      }
      finally
      {
        TimingCardAPI.DUT.Relock_NVM(ri);
        TimingCardAPI.DUT.Disable_NVM_Writing();
      }

      // The fields are read back after the regulators change to 1.8 V, as the message below refers
      // to a power cycle.
      Set_VDD_VIO_Voltage(1.8);

      //Verify.
      SiLogger.Message("Verifying fixed values.");

      if (TimingCardAPI.DUT.Read_Setting(Si5380Field.OPIOP) == 0UL)
      {
        throw new Exception("Looks like we couldn't write the PIO_PU register.");
      }

      SiLogger.Message("Check to see if OPIOP and OP241B_PIO_PU_EN fields are correct after the power-cycle.");

      if (TimingCardAPI.DUT.Read_Setting(Si5380Field.OP241B_PIO_PU_EN) == 0UL)
      {
        throw new Exception("OP241B_PIO_PU_EN doesn't seem to also be set.");
      }

      return "PIO - VDD power has been fixed.\n\nYou are done! Please inspect this timing card and confirm there are no bad solder joints or solder bridging. Afterwards install this timing card in your setup for further use.";
    }

    /// <summary>
    /// Disables R1 and then R0, waits 250 ms, sets both to the given level, then waits another 250
    /// ms. It needs TimingCardAPI to be assigned first and blocks its thread for about half a
    /// second.
    /// </summary>
    void Set_VDD_VIO_Voltage(Double voltage)
    {
      SiLogger.Message("Disabling PIO_PU then Setting Regulator 1 Voltage To {0} V & Then Enabling PIO_PU.");

      this.TimingCardAPI.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.R1, false, false);
      this.TimingCardAPI.CEVB.Set_Voltage_Regulator_Enable(Si538xCEVB.RegulatorID.R0, false, false);

      Thread.Sleep(250);

      SiLogger.Message("Setting Regulator 0,1 Voltage To {0} V", voltage);

      this.TimingCardAPI.CEVB.Set_Voltage_Regulator_Level(Si538xCEVB.RegulatorID.R1, voltage, true, false);
      this.TimingCardAPI.CEVB.Set_Voltage_Regulator_Level(Si538xCEVB.RegulatorID.R0, voltage, true, false);

      Thread.Sleep(250);
    }
  }
}
