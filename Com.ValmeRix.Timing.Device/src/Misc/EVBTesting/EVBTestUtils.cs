/*
 * Holds data types for EVB tests: regulator current and voltage limits, and the event data used to
 * prompt a user during a test.
 */
using System;
namespace Com.ValmeRix.Timing.Device.Misc.EVBTesting;

public static class EVBTestUtils
{

  public class RegulatorTestLimits
  {
    public double Max_Current {get; private set;}
    public double Min_Current {get; private set;}
    public double Max_Voltage {get; private set;}
    public double Min_Voltage {get; private set;}

    /// <summary>
    /// Arguments run min then max current in amps, then min then max voltage in volts.
    /// </summary>
    public RegulatorTestLimits (double min_current_amps, double max_current_amps, double min_voltage_volts, double max_voltage_volts)
    {
      this.Max_Current = max_current_amps;
      this.Min_Current = min_current_amps;
      this.Max_Voltage = max_voltage_volts;
      this.Min_Voltage = min_voltage_volts;
    }
  }

  public class PromptMessageEventArgs: EventArgs
  {
    public enum Buttons
    {
      OK, YesNo
    }

    public Buttons Prompt_Buttons {get; set;}
    public string Message {get; set;}
    /// <summary>
    /// Starts true; because it is settable, a prompt handler can use it to report whether the test
    /// should go on.
    /// </summary>
    public bool Continue_Test {get; set;} = true;

    public PromptMessageEventArgs (Buttons buttons, string fmt, params object[] args)
    {
      this.Prompt_Buttons = buttons;
      this.Message = StringFormat.Invariant(fmt, args);
    }
  }
}
