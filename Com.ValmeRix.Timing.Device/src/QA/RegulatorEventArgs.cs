/*
 * Event argument types for regulator level, enable and measurement changes, generic over the type
 * that identifies a regulator.
 */
using System;
using Com.ValmeRix.Timing.Device.IO;


namespace Com.ValmeRix.Timing.Device.IO
{
  public abstract class RegulatorEventArgs<TRegulatorID> : EventArgs 
  {
    public TRegulatorID Regulator_ID;


    protected RegulatorEventArgs()
    {
    }
  }

  public class RegulatorLevelChangedEventArgs<TRegulatorID, TRegulatorVoltageID> : RegulatorEventArgs<TRegulatorID> 
    where TRegulatorID : struct
    where TRegulatorVoltageID : struct
  {
    /// <summary>
    /// TRegulatorVoltageID must be a struct for this field to be nullable.
    /// </summary>
    public TRegulatorVoltageID? Voltage_ID;

    public double Voltage;

    public RegulatorLevelChangedEventArgs() : base()
    {
    }
  }

  public class RegulatorEnableChangedEventArgs<TRegulatorID> : RegulatorEventArgs<TRegulatorID>
  {
    public bool Is_Enabled;

    public RegulatorEnableChangedEventArgs() : base()
    {
    }
  }


  /// <summary>
  /// Not derived from RegulatorEventArgs, so it declares its own Regulator_ID and has no struct
  /// constraint.
  /// </summary>
  public class MeasuredRegulatorEventArgs<TRegulatorID> : EventArgs
  {
    public TRegulatorID Regulator_ID;

    public RegulatorMeasurement Measurement;


    public MeasuredRegulatorEventArgs() : base()
    {
    }
  }
}
