/*
 * Drives a field programmer board over USB through its MCU: it detects which socket daughterboard
 * is fitted, switches the DUT supply regulators, drives the status LEDs, reads the ADC and sets
 * the DUT link to I2C or SPI. Socket state lives in Socket and regulator state lives in the
 * Tables.Regulators entries. Detect_Socket updates the first and powers the DUT off when no socket
 * matches, while Set_DUT_Power updates the second and raises DUTPowerChanged. The constructor runs
 * one detection, then re-detects after each USB polling cycle while Auto_Detect_Socket_Change is
 * set. Set_Comms_And_Power_Up checks the socket, picks a comms mode and powers the DUT only when
 * socketed.
 */
namespace Com.ValmeRix.Timing.Device.Common1.IO
{
  using System;
  using System.Linq;
  using System.Threading;
  using Com.ValmeRix.Timing.Misc;
  using Com.ValmeRix.Timing.Device;
  using Com.ValmeRix.Timing.Device.Misc;
  using Com.ValmeRix.Timing.Device.Data;
  using Com.ValmeRix.Timing.Device.IO;
  using Com.ValmeRix.Timing.USBXp;
  using static Com.ValmeRix.Timing.Device.IO.FieldProgrammer;

  public class FieldProgrammerEVB :
    CommonEVB1<ISingleDeviceDesign, RegulatorID, FieldProgrammerRegulatorVoltageID>,
    IFieldProgrammer,
    II2CBridgeCapableBoard
  {

    //==================================================================================
    #region // Fields

    //==================================================================================
    private FieldProgrammerDeviceAPI API;
    /// <summary>
    /// Nesting count of Set_LED_Busy calls not yet matched by Set_LED_Ready; only the 0 to 1 step
    /// starts the blink timer.
    /// </summary>
    private int _LED_Busy_Count;
    /// <summary>
    /// Blink phase read and then flipped by each timer tick; it is set to true when the timer
    /// starts, so the first tick writes FLASH.
    /// </summary>
    private bool Is_LED_On;
    /// <summary>
    /// Non-null only while busy; Set_LED_Ready nulls it, which stops the Elapsed handler from
    /// restarting it.
    /// </summary>
    private System.Timers.Timer LED_Timer;

    #endregion


    //==================================================================================
    #region // Construction

    //==================================================================================
    public FieldProgrammerEVB(FieldProgrammerDeviceAPI api) : base(api.MCU)
    {
      this.API = api;
      // Tables must exist before the calls below, because each of them looks up regulator or
      // signal settings in it.
      this.Tables = new InfoTables();
      this.Auto_Detect_Socket_Change = true;
      // The constant 3.3 is resolved through Tables.Regulator_Voltages by the double overload.
      // With enable_after_set true, the regulator is switched on with no settle pause.
      this.Set_Voltage_Regulator_Level(RegulatorID.VDDA_VDDS, 3.3, true, false);
      this.Set_DUT_To_SPI_Mode(SPIMode.MASTER);
      // With force false and a count of 0, the count drops to -1 and is then reset to 0, so the
      // board starts with no timer and the ReadyBusy LED in its Off state.
      this.Set_LED_Ready(false);
      this.Clear_LED_Pass_Fail();
      // The result is discarded. The call still sets Socket, may raise SocketChanged, and turns
      // DUT power off when no socket code matches.
      var socket_info = this.Detect_Socket();
      // The handler is attached only after the first detection, so later USB polling cycles re-run
      // Detect_Socket whenever Auto_Detect_Socket_Change is true.
      this.USB.DeviceChangePollingCycleCompleted += this.USB_DeviceChangePollingCycleCompleted;
    }

    #endregion


    //==================================================================================
    #region // Events

    //==================================================================================
    public event EventHandler<SocketChangedEventArgs> SocketChanged;
    public event EventHandler<DUTPowerChangedEventArgs> DUTPowerChanged;

    #endregion


    //==================================================================================
    #region // Properties

    //==================================================================================
    public InfoTables Tables { get; private set; }
    public SocketInfo Socket { get; private set; }
    /// <summary>
    /// Socketed and wired are exclusive and depend only on whether Socket is null.
    /// </summary>
    public bool Is_Socketed =>  (this.Target == FieldProgrammerTarget.Socket);
    public bool Is_Wired => (this.Target == FieldProgrammerTarget.Wire);
    public FieldProgrammerTarget Target => ((this.Socket != null) ? FieldProgrammerTarget.Socket : FieldProgrammerTarget.Wire);
    /// <summary>
    /// Socket is dereferenced only in the socketed branch, so a null Socket gives "Wired".
    /// </summary>
    public string Target_Label => ((this.Is_Wired) ? "Wired" : "Socket: " + this.Socket.Label);

    /// <summary>
    /// Used by the regulator methods in this class for their optional pauses: 10 after switching
    /// on, 5 after switching off. The Regulator_Settle_Time override further down returns 100 and
    /// is not called here.
    /// </summary>
    public static int REGULATOR_SETTLE_TIME(bool turned_on) => ((turned_on) ? 10 : 5);

    public override bool DUT_Board_Has_I2C_SEL => true;
    public override PartID Board_ID => this.Part_ID;
    public new FieldProgrammerMCU MCU => (FieldProgrammerMCU)base.MCU;
    IFieldProgrammerMCU IFieldProgrammer.MCU => this.MCU;
    public override PartID Part_ID_Or_Fallback
    {
      get => this.Part_ID;
      // Part_ID_Or_Fallback always mirrors Part_ID, and any attempt to assign it throws.
      protected set => throw new NotSupportedException();
    }

    /// <summary>
    /// A new array is built on each read, so callers cannot alter the order seen by later reads.
    /// </summary>
    public override RegulatorID[] Regulator_Power_Off_Order => new RegulatorID[] {
      RegulatorID.VDDA_VDDS,
      RegulatorID.VDD,
      RegulatorID.VDDIO,
    };
    /// <summary>
    /// Power-on reuses the same sequence as power-off, starting with VDDA_VDDS and ending with
    /// VDDIO.
    /// </summary>
    public override RegulatorID[] Regulator_Power_On_Order => this.Regulator_Power_Off_Order;

    public bool Auto_Detect_Socket_Change { get; set; }
    /// <summary>
    /// Reads the cached Enabled flags, not the hardware. If only one of VDD and VDDIO is enabled,
    /// this reports off.
    /// </summary>
    public bool Is_Socket_DUT_Power_On => ((this.Tables.Regulators[RegulatorID.VDD].Enabled) && (this.Tables.Regulators[RegulatorID.VDDIO].Enabled));

    protected override int Num_Address_Bytes => 2;

    #endregion


    //==================================================================================
    #region // Low level functions

    //==================================================================================
    public SocketInfo Detect_Socket()
    {
      SocketInfo result, old_socket;
      // The board-ID read and the Socket swap happen under the USB lock, so old_socket and result
      // come from one consistent step. The event and power-off below run after the lock is
      // released.
      using (this.USB.Lock())
      {
        var socket_code = this.MCU.Read_Board_ID(EEPROMTarget.Daughterboard);
        // An unrecognised code yields null, which the rest of this class treats as a wired target.
        result = this.Tables.Sockets.FirstOrDefault(info => (info.Code == socket_code));
        old_socket = this.Socket;
        this.Socket = result;
      }
      // When both are null nothing changed, and this guard also keeps the ID comparison below from
      // dereferencing null.
      if (result != null || old_socket != null)  // Detect if there is no change
      {
        // The null and non-null cases are tested first, so the ID comparison only runs when both
        // sockets exist. Swapping one socket for another with the same ID raises no event.
        if ((result == null && old_socket != null) ||
            (result != null && old_socket == null) ||
            (old_socket.ID != result.ID))
        {
          this.OnSocketChanged(new SocketChangedEventArgs
          {
            Old_Socket = old_socket,
            New_Socket = result,
          });
        }
      }
      if (result == null)
      {
        // Removing or losing the socket switches VDD and VDDIO off. Enable_Regulator skips
        // regulators that are already off, so repeated detections do not rewrite the pins.
        this.Set_DUT_Power(false, false);
      }
      return (result);
    } // Detect_Socket
    
    //--------------------------------------------------------------------------
    public SocketAndDUTState Check_Socket_And_DUT_State()
    {

      // With no socket, the result keeps its default Orientation.
      var api_state = new SocketAndDUTState();

      return this.Run_And_Log_And_Return<SocketAndDUTState>(nameof(Check_Socket_And_DUT_State), () =>
      {

        api_state.Socket = this.Detect_Socket();
        if (api_state.Socket == null)
        {
          return (api_state);
        }
        // The SPI_RJ10 socket is reported as wired without probing the compatibility lines.
        if (api_state.Socket.ID == SocketID.SPI_RJ10)
        {
          api_state.Orientation = DUTOrientation.WIRED;
          return (api_state);
        }
        try
        {
          this.MCU.Set_GPO(2, 4, SignalState.Logic0);   // USB_RJ10_COMPT1
          this.MCU.Set_GPO(2, 5, SignalState.Logic0);   // USB_RJ10_COMPT2
          this.MCU.Set_GPO(2, 6, SignalState.Logic0);   // USB_RJ10_COMPT3
          this.MCU.Set_GPO(2, 7, SignalState.Logic1);   // USB_RJ10_COMPT4
          // Pin 1.0 is switched to open-drain or input mode for the measurement; the finally block
          // restores it to push-pull.
          this.MCU.Configure_GPIO(1, 0, F32xGPIOMode.InputOrOpenDrainOutput);
          this.MCU.Set_GPO(1, 0, SignalState.Logic1);   // Power to resistors
          TimingUtils.Pause(75, "Waiting for USB_RJ10_COMPT1..4 to settle...");
          // The averaged ADC count is scaled by 0.00234375 and doubled. For example, an average of
          // 100 gives 100 * 0.00234375 * 2 = 0.46875 V.
          var rj10_volt = this.Read_ADC(10) * 0.00234375 * 2.0;
          FConsole.WriteLine("RJ10 comp = {0:0.0000} V", rj10_volt);
          // Readings below 0.5 V count as socketed. In the example above, 0.46875 V gives
          // SOCKETED, and 0.6 V would give WIRED.
          api_state.Orientation = ((rj10_volt < 0.5) ? DUTOrientation.SOCKETED : DUTOrientation.WIRED);
        }
        finally
        {
          // This block runs even if the ADC read throws, so all four compatibility lines are left
          // low and pin 1.0 is returned to push-pull output.
          this.MCU.Set_GPO(2, 4, SignalState.Logic0);   // USB_RJ10_COMPT1
          this.MCU.Set_GPO(2, 5, SignalState.Logic0);   // USB_RJ10_COMPT2
          this.MCU.Set_GPO(2, 6, SignalState.Logic0);   // USB_RJ10_COMPT3
          this.MCU.Set_GPO(2, 7, SignalState.Logic0);   // USB_RJ10_COMPT4
          this.MCU.Set_GPO(1, 0, SignalState.Logic1);   // Power to resistors
          this.MCU.Configure_GPIO(1, 0, F32xGPIOMode.PushPullOutput);
        }
        return (api_state);
      });
    } // Check_Socket_And_DUT_State
    
    //--------------------------------------------------------------------------
    public SignalState Read_MCU_Signal(MCUSignalID signal_id)
    {
      // When Fast_Mode is above zero, the log tag is left empty and no argument string is
      // formatted; the same pattern recurs in the methods below.
      var tag = (this.Fast_Mode > 0 ? "" : $"( {signal_id} )");
      return this.Run_And_Log_And_Return<SignalState>(tag, () =>
      {
        // MCU_Signals maps each logical signal to an MCU port and pin; an ID with no entry fails
        // at this lookup.
        var config = this.Tables.MCU_Signals[signal_id];
        return (this.MCU.Read_GPI(config.Port, config.Pin));
      });
    } // Read_MCU_Signal
    
    //--------------------------------------------------------------------------
    public void Set_MCU_Signal(MCUSignalID signal_id, bool state) {
      this.Set_MCU_Signal(signal_id, state.ToSignalState());
    } // Set_MCU_Signal (overload)
    
    //--------------------------------------------------------------------------
    public void Set_MCU_Signal(MCUSignalID signal_id, SignalState state)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {signal_id}, {state} )");
      this.Run_And_Log_Void(tag, () =>
      {
        var config = this.Tables.MCU_Signals[signal_id];
        this.MCU.Set_GPO(config.Port, config.Pin, state);
      });
    } // Set_MCU_Signal
    
    //--------------------------------------------------------------------------
    public override void Set_Voltage_Regulator_Enable(RegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {regulator_id}, {enabled} )");
      this.Run_And_Log_Void(tag, () =>
      {
        var config = this.Tables.Regulators[regulator_id];
        // This converts the logical on/off request to the pin level. With EnabledHigh, enabling
        // drives the control pin high; with any other mode the level is inverted.
        var enable_level = ((config.Control_Mode == RegulatorControlMode.EnabledHigh) ? enabled : !enabled);
        this.Set_MCU_Signal(config.Control, enable_level);
        // The cached flag is updated after the pin write, so if the write throws, the cache keeps
        // its old value. Enable_Regulator and Is_Socket_DUT_Power_On read this flag rather than
        // the pin.
        this.Tables.Regulators[regulator_id].Enabled = enabled;
        if (pause_for_settle_time)
        {
          this.Pause(REGULATOR_SETTLE_TIME(enabled), "Waiting for regulator to settle...");
        }
      });
    } // Set_Voltage_Regulator_Enable
    
    //--------------------------------------------------------------------------
    public override bool Read_Voltage_Regulator_Enable(RegulatorID regulator_id)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {regulator_id} )");
      return this.Run_And_Log_And_Return<bool>(tag, () =>
      {
        var config = this.Tables.Regulators[regulator_id];
        // Reads the live control pin and applies the same inversion as
        // Set_Voltage_Regulator_Enable, so a value written there reads back unchanged.
        var is_enabled = (this.Read_MCU_Signal(config.Control) == SignalState.Logic1);
        var result = ((config.Control_Mode == RegulatorControlMode.EnabledHigh) ? is_enabled : !is_enabled);
        return (result);
      });
    } // Read_Voltage_Regulator_Enable
    
    //--------------------------------------------------------------------------
    public override void Set_Voltage_Regulator_Level(RegulatorID regulator_id, FieldProgrammerRegulatorVoltageID voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {regulator_id}, {voltage} )");
      this.Run_And_Log_Void(tag, () =>
      {
        var config = this.Tables.Regulators[regulator_id];
        bool b2p5, b3p3;
        // The line for the chosen level is set to false and the other line to true. For example,
        // V3P30 gives Enable_2P5 true and Enable_3P3 false, and NONE sets both to true.
        switch (voltage)
        {
          case FieldProgrammerRegulatorVoltageID.V2P50:
            b2p5 = false; b3p3 = true;
            break;
          case FieldProgrammerRegulatorVoltageID.V3P30:
            b2p5 = true; b3p3 = false;
            break;
          case FieldProgrammerRegulatorVoltageID.NONE:
            b2p5 = true; b3p3 = true;
            break;
          default:
            throw new Exception("Programming error.");
        }
        // Both level lines are written before the regulator is enabled below, so the enable step
        // sees the new selection.
        this.Set_MCU_Signal(config.Enable_2P5, b2p5);
        this.Set_MCU_Signal(config.Enable_3P3, b3p3);
        if (enable_after_set)
        {
          // The nested enable call does no pause of its own; the single 10-unit pause below covers
          // it.
          this.Set_Voltage_Regulator_Enable(regulator_id, true, false);
        }
        if (pause_for_settle_time)
        {
          this.Pause(REGULATOR_SETTLE_TIME(true), "Settle...");
        }
      });
    } // Set_Voltage_Regulator_Level (overload)
    
    //--------------------------------------------------------------------------
    public override void Set_Voltage_Regulator_Level(RegulatorID regulator, double voltage, bool enable_after_set = true, bool pause_for_settle_time = false)
    {
      // The requested voltage must match an entry in Tables.Regulator_Voltages; otherwise a
      // UserException names the rejected value.
      var match = this.Tables.Regulator_Voltages.Find(voltage);
      if (match == null)
      {
        throw new UserException("Voltage {0} is unrecognized.", voltage);
      }
      this.Set_Voltage_Regulator_Level(regulator, match.ID, enable_after_set, pause_for_settle_time);
    } // Set_Voltage_Regulator_Level (overload)
    
    //--------------------------------------------------------------------------
    public void Enable_Regulator(RegulatorID regulator_id, bool enabled, bool pause_for_settle_time = false)
    {
      // This compares the cached flag, so a regulator already marked with the requested state is
      // left untouched.
      if (this.Tables.Regulators[regulator_id].Enabled != enabled)
      {
        if (enabled)
        {
          // Enabling always selects the 3.3 V level, whatever level the regulator had before.
          this.Set_Voltage_Regulator_Level(regulator_id, FieldProgrammerRegulatorVoltageID.V3P30, true, pause_for_settle_time);
        }
        else
        {
          this.Set_Voltage_Regulator_Enable(regulator_id, false, pause_for_settle_time);
        }
      }
    } // Enable_Regulator

    //--------------------------------------------------------------------------
    public double Read_VDD_Current()
    {
      // First reading: RESISTORS high and VDD_SENSE low, one ADC sample.
      this.Set_MCU_Signal(MCUSignalID.RESISTORS, SignalState.Logic1);
      this.Set_MCU_Signal(MCUSignalID.VDD_SENSE, SignalState.Logic0);
      var vhi = this.Read_ADC(1);
      // Second reading: both signals swapped, again one sample. Both signals are left in this
      // state when the method returns.
      this.Set_MCU_Signal(MCUSignalID.RESISTORS, SignalState.Logic0);
      this.Set_MCU_Signal(MCUSignalID.VDD_SENSE, SignalState.Logic1);
      var vlo = this.Read_ADC(1);
      // Doubled difference of the two readings. For example, vhi 300 and vlo 250 give (300 - 250)
      // * 2 = 100.
      var current = (vhi - vlo) * 2.0;
      return (current);
    } // Read_VDD_Current

    //--------------------------------------------------------------------------
    public void Set_LED_Busy()
    {
      using (this.Lock())
      {
        // Only the outermost busy call creates the timer. Nested calls just increase the count, so
        // each needs a matching Set_LED_Ready.
        if (this._LED_Busy_Count++ == 0)
        {
          // The timer is one-shot (AutoReset false) at 100 ms. The Elapsed handler restarts it
          // after each tick, which gives a steady blink until the timer is cleared.
          this.LED_Timer = new System.Timers.Timer(100.0);
          this.LED_Timer.AutoReset = false;
          this.LED_Timer.Elapsed += this.LED_Timer_Elapsed;
          this.Is_LED_On = true;
          this.LED_Timer.Start();
        }
      }
    } // Set_LED_Busy
    
    //--------------------------------------------------------------------------
    public void Set_LED_Ready(bool force = false)
    {
      using (this.Lock())
      {
        // Each call decrements the count. The LED is released once the count reaches zero or
        // below, or at once when force is true, even with nested busy calls still open.
        this._LED_Busy_Count--;
        if (this._LED_Busy_Count <= 0 || force)
        {
          if (this.LED_Timer != null)
          {
            this.LED_Timer.Stop();
            // The handler is detached and the field nulled, so a tick already running finds
            // LED_Timer null and does not restart it.
            this.LED_Timer.Elapsed -= this.LED_Timer_Elapsed;
            this.LED_Timer = null;
          }
          // The count is clamped back to 0, so extra Ready calls, or a forced one, cannot leave a
          // negative balance for the next Busy call.
          this._LED_Busy_Count = 0;
          this.Set_LED(LED.ReadyBusy, LEDState.Off);
        }
      }
    } // Set_LED_Ready
    
    //--------------------------------------------------------------------------
    public void Set_LED_Pass() {
      this.Set_LED(LED.PassFail, LEDState.Off);
    } // Set_LED_Pass
    
    //--------------------------------------------------------------------------
    public void Set_LED_Fail() {
      this.Set_LED(LED.PassFail, LEDState.ON);
    } // Set_LED_Fail
    
    //--------------------------------------------------------------------------
    public void Clear_LED_Pass_Fail() {
      this.Set_LED(LED.PassFail, LEDState.FLASH);
    } // Clear_LED_Pass_Fail
    
    //--------------------------------------------------------------------------
    public void Set_LED(LED led, LEDState state)
    {
      // Both LEDs are driven on MCU port 4, each through its own LED pin and enable pin.
      const byte MCU_PORT = 4;
      byte mcu_pin_led, mcu_pin_enable;
      switch (led)
      {
        case LED.ReadyBusy:
          mcu_pin_led = 6;
          mcu_pin_enable = 2;
          break;
        case LED.PassFail:
          mcu_pin_led = 4;
          mcu_pin_enable = 5;
          break;
        default:
          throw new Exception("LED type is unrecognized.");
      }

      // Pin levels written for each state: FLASH sets both pins high, Off sets the LED pin high
      // and the enable pin low, and ON sets the LED pin low and the enable pin high.
      switch (state)
      {
        case LEDState.FLASH:
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_led, SignalState.Logic1);
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_enable, SignalState.Logic1);
          break;
        case LEDState.Off:
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_led, SignalState.Logic1);
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_enable, SignalState.Logic0);
          break;
        case LEDState.ON:
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_led, SignalState.Logic0);
          this.MCU.Set_GPO(MCU_PORT, mcu_pin_enable, SignalState.Logic1);
          break;
        default:
          throw new Exception("LED state is unrecognized.");
      }
    } // Set_LED

    //--------------------------------------------------------------------------
    private void LED_Timer_Elapsed(object sender, System.Timers.ElapsedEventArgs e)
    {
      // The ReadyBusy LED alternates between FLASH and Off on each 100 ms tick.
      this.Set_LED(LED.ReadyBusy, Is_LED_On ? LEDState.FLASH : LEDState.Off);
      this.Is_LED_On = !this.Is_LED_On;
      // The null check covers the case where Set_LED_Ready has cleared the timer after this tick
      // was raised.
      LED_Timer?.Start();
    } // LED_Timer_Elapsed

    //--------------------------------------------------------------------------
    public double Read_ADC(byte num_samples)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {num_samples} )");
      return this.Run_And_Log_And_Return<double>(tag, () =>
      {
        var config = this.Tables.MCU_Signals[MCUSignalID.ADC_IN];
        // The MCU returns a summed count over num_samples conversions, and dividing gives their
        // mean. For example, a sum of 1000 over 10 samples gives 100.0.
        var sum_count = this.MCU.Read_ADC(config.Port, config.Pin, num_samples);
        return ((double)sum_count / num_samples);
      });
    } // Read_ADC
    
    //--------------------------------------------------------------------------
    public override int Regulator_Settle_Time(bool turned_on)
    {
      return (100);
    }     
    
    //--------------------------------------------------------------------------
    public void Set_DUT_To_I2C_Mode(byte address)
    {
      var tag = (this.Fast_Mode > 0 ? "" : $"( {address:X2}h )");
      this.Run_And_Log_Void(tag, () =>
      {
        // Both address-select lines are fixed at Logic0, and DUT_I2C is recorded so that
        // DUT_I2C_Write and DUT_I2C_Read use this address.
        this.Forced_DUT_I2C_Address = address;
        this.MCU.Enable_DUT_I2C_Mode(SignalState.Logic0, SignalState.Logic0, address);
        this._DUT_Communication_Mode = DUTCommunicationMode.I2C_4LINE;
        this.DUT_I2C = new DUTI2CConfig() { Address = address, A0 = SignalState.Logic0, A1 = SignalState.Logic0 };
        // The hook call comes before OnDUTModeUpdated, so overrides see the new address first; the
        // override in this class does nothing.
        this.DUT_I2C_Address_Changed(address);
        this.OnDUTModeUpdated();
      });
    } // Set_DUT_To_I2C_Mode

    //--------------------------------------------------------------------------
    public void Enable_DUT_Power_If_Socketed()
    {
      // Detection runs first so that Is_Socketed reflects the hardware now, not the last polling
      // cycle.
      this.Detect_Socket();
      this.Power_Up_DUT_Or_Not(this.Is_Socketed);
    } // Enable_DUT_Power_If_Socketed 
    
    //--------------------------------------------------------------------------
    public void Set_DUT_Power(bool power_on, bool pause_for_settle_time = false)
    {
      // Recorded before any regulator changes, so the finally block can compare the combined VDD
      // and VDDIO state.
      var old_is_on = this.Is_Socket_DUT_Power_On;
      try
      {
        this.Enable_Regulator(RegulatorID.VDD, power_on, pause_for_settle_time);
        this.Enable_Regulator(RegulatorID.VDDIO, power_on, pause_for_settle_time);
      }
      finally
      {
        // The event is raised from finally, so a throw partway through still reports a change. For
        // example, VDD switching off before VDDIO fails changes the combined state from on to off.
        var new_is_on = this.Is_Socket_DUT_Power_On;
        if (old_is_on != new_is_on)
        {
          this.OnDUTPowerChanged(new DUTPowerChangedEventArgs(new_is_on));
        }
      }
    } // Set_DUT_Power 

    //--------------------------------------------------------------------------
    public void Set_Comms_And_Power_Up(FieldProgrammerInterfacePrefs prefs, bool force_spi_in_socket_mode = false)
    {
      // Make sure that there are no unprogrammed devices in the socket
      var state = this.Check_Socket_And_DUT_State();
      // Wired targets skip the readiness check entirely.
      if (state.Has_Socket)
      {
        if (!state.Is_Ready)
        {
          throw new UserException($"The device in the '{state.Socket.Label}' socket is not programmed " +
          "with the internal (i.e. out-of-the-system) In-System-Programming (ISP) firmware!  " +
          "Use Part_Exchange software to configure the device for external ISP communications mode.");
        }
      }

      if (state.Has_Socket && state.Socket.I2C_SEL != null)
      {
        // Any socket that defines an I2C_SEL pin has it configured before the mode branches below.
        this.MCU.Configure_I2C_SEL(state.Socket.I2C_SEL.Port, state.Socket.I2C_SEL.Pin);
      }

      if (state.Has_Socket && state.Socket.ID == SocketID.I2C_QFN)
      {
        // The I2C_QFN socket uses port 2 pin 2 for I2C_SEL, set after the socket's own pin above,
        // if it has one.
        this.MCU.Configure_I2C_SEL(2, 2);
        this.Set_Voltage_Regulator_Level(RegulatorID.VDDA_VDDS, 3.3, true, false);
        this.Set_DUT_To_I2C_Bridged_Mode(prefs.I2C_Address);
        this.Set_I2C_Speed(prefs.I2C_Speed);
      }
      else if (state.Has_Socket && state.Socket.ID == SocketID.SPI_QFN20)
      {
        this.Set_Voltage_Regulator_Level(RegulatorID.VDDA_VDDS, 3.3, true, false);
        this.Set_DUT_To_SPI_Bridged_Mode();
        this.Set_SPI_Speed(12e6);
      }
      else if (state.Has_Socket && force_spi_in_socket_mode)
      {
        this.Set_Voltage_Regulator_Level(RegulatorID.VDDA_VDDS, 3.3, true, false);
        this.Set_DUT_To_SPI_Mode(SPIMode.MASTER);
        this.Set_SPI_Speed(12e6);
      }
      else
      {
        // Only this branch takes the IO voltage from prefs; the socket branches fix it at 3.3.
        this.Set_Voltage_Regulator_Level(RegulatorID.VDDA_VDDS, prefs.IO_Voltage, true, false);
        switch (prefs.Comms_Mode)
        {
          case FieldProgrammerCommMode.I2C:
            // The PAGE register address is only set for I2C; the SPI cases leave it unchanged.
            this.PAGE_Register_Address = prefs.Family.PAGE_Register_Address;
            if (prefs.Family_ID == FieldProgrammerDeviceFamilyID.SI50x || prefs.Family_ID == FieldProgrammerDeviceFamilyID.SI510)
            {
              this.Set_DUT_To_I2C_Bridged_Mode(prefs.I2C_Address);
            }
            else if (prefs.Family_ID == FieldProgrammerDeviceFamilyID.GENERIC_WITH_I2C_SCAN)
            {
              this.Set_DUT_To_MCU_I2C_Mode(SignalState.Logic0, SignalState.Logic0);
            }
            else
            {
              this.Set_DUT_To_I2C_Mode(prefs.I2C_Address);
            }
            this.Set_I2C_Speed(prefs.I2C_Speed);
            break;
          case FieldProgrammerCommMode.SPI:
            if (prefs.Family_ID == FieldProgrammerDeviceFamilyID.GENERIC_WITH_I2C_SCAN)
            {
              this.Set_DUT_To_MCU_SPI_Mode(SPIMode.DIRECT);
            }
            else
            {
              this.Set_DUT_To_SPI_Mode(SPIMode.DIRECT);
            }
            this.Set_SPI_Speed(prefs.SPI_Speed);
            break;
          case FieldProgrammerCommMode.SPI_BRIDGE:
            if (prefs.Family_ID == FieldProgrammerDeviceFamilyID.GENERIC_WITH_I2C_SCAN)
            {
              this.Set_DUT_To_MCU_SPI_Mode(SPIMode.MASTER);
            }
            else if (prefs.Family_ID == FieldProgrammerDeviceFamilyID.SI50x || prefs.Family_ID == FieldProgrammerDeviceFamilyID.SI510)
            {
              this.Set_DUT_To_SPI_Bridged_Mode();
            }
            else
            {
              this.Set_DUT_To_SPI_Mode(SPIMode.MASTER);
            }
            this.Set_SPI_Speed(prefs.SPI_Speed);
            break;
          default:
            throw new Exception("Unexpected CommMode detected.");
        }
      }
      // Power is applied last, after the comms mode is set. It re-detects the socket and powers
      // the DUT only when one is present, otherwise it ensures power is off.
      this.Enable_DUT_Power_If_Socketed();
    } // Set_Comms_And_Power_Up
    
    #endregion

    //==================================================================================
    #region // Private methods

    //==================================================================================
    private void USB_DeviceChangePollingCycleCompleted(object sender, USBXpressDevice.DeviceChangePollingCycleCompletedEventArgs e)
    {
      // When auto-detection is off, socket changes are only noticed when a caller runs
      // Detect_Socket.
      if (this.Auto_Detect_Socket_Change)
      {
        // First, see if board has changed
        this.Detect_Socket();
      }
    } // USB_DeviceChangePollingCycleCompleted

    //--------------------------------------------------------------------------
    protected override void DUT_I2C_Address_Changed(byte address)
    {
    }

    //------------------------------------------------------------------------------------
    protected override void DUT_I2C_Write(params byte[] data)
    {
      // Both DUT transfers go over the MCU_I2C bus to DUT_I2C.Address, so a mode setup that
      // assigns DUT_I2C must run first.
      MCU.I2C_Write(I2CBus.MCU_I2C, this.DUT_I2C.Address, data);
    }

    //------------------------------------------------------------------------------------
    protected override byte[] DUT_I2C_Read(byte num_bytes)
    {
      return MCU.I2C_Read(I2CBus.MCU_I2C, this.DUT_I2C.Address, num_bytes);
    }

    //--------------------------------------------------------------------------
    protected override void Adjust_Part_ID_And_Set_DUT_ID()
    {
    }

    protected virtual void OnSocketChanged(SocketChangedEventArgs e)
    {
      SocketChanged?.Invoke(this, e);
    }

    protected virtual void OnDUTPowerChanged(DUTPowerChangedEventArgs e)
    {
      DUTPowerChanged?.Invoke(this, e);
    }
    //--------------------------------------------------------------------------
    private void Power_Up_DUT_Or_Not(bool power_up)
    {
      // Socket is dereferenced only on the power-up path, which the caller enters when a socket
      // was just detected.
      if (power_up)
      {
        this.Set_DUT_Power(true);
        // After powering up, the thread is blocked for the socket's DUT_Startup_Time before comms
        // continue.
        Thread.Sleep(this.Socket.DUT_Startup_Time);
      }
      else
      {
        this.Set_DUT_Power(false);
      }
    }
    //--------------------------------------------------------------------------
    int IFieldProgrammer.Fast_Mode { get => base.Fast_Mode; set => base.Fast_Mode = value; }
    #endregion
  }
}
