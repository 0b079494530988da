namespace Com.ValmeRix.Timing.Device.IO
{
	using System;
	using System.Collections.Generic;
	using System.Linq;

	//
	// Here's a regulator type/structure that accepts a specific TLevelID that can mask real voltages.  E.g., an Si52118 buffer that can be 0.9,
	// 1.05, or 3.465.  TLevelID could be an enumeration that lets the user understand the settings but programmatically hides the voltages.
	//
	public class SupportedRegulatorVoltage<TLevelID> : SupportedRegulatorVoltage where TLevelID : struct
	{
		public SupportedRegulatorVoltage() { }

		public TLevelID ID { get; set; }
	}

	//
	// Here's a base class that implements a couple of the interface methods.  Nothing fancy should go here.
	//
	public class SupportedRegulatorVoltage : ISupportedRegulatorVoltage, IEquatable<ISupportedRegulatorVoltage>
	{
		public SupportedRegulatorVoltage() { }

		//
		// ISupportedRegulatorVoltage.
		//
		public string Label { get; set; }
		public double Value { get; set; }

		//
		// Object.
		//
		public override Int32 GetHashCode() { return new { Label, Value }.GetHashCode(); }
		public override bool Equals(Object obj) { return Equals(obj as ISupportedRegulatorVoltage); }

		//
		// IEquatable<ISupportedRegulatorVoltage>.
		//
		public bool Equals(ISupportedRegulatorVoltage other)
		{
			if (other == null) return false;
			// Equality compares only hash codes, so any other ISupportedRegulatorVoltage counts as
			// equal only if it hashes its Label and Value the same way.
			return GetHashCode().Equals(other.GetHashCode());
		}
	}

	//
	// Here's a base class that implements a couple of the interface methods.  Nothing fancy should go here.
	//
	public abstract class VoltageRegulator : IVoltageRegulator
	{
		//
		// IVoltageRegulator.
		//
		public event EventHandler<VoltageRegulatorEnableChangedEventArgs> EnableChanged;
		public event EventHandler<VoltageRegulatorLevelChangedEventArgs> LevelChanged;
		public abstract bool Supports_Current_Read { get; }
		public string Label { get; set; }
		public abstract Double Measure_Current();
		public abstract Double Measure_Voltage();
		public abstract bool? Read_Enable();
		public abstract void Set_Enable(bool enabled, bool pause_for_settle_time = false);
		public abstract Double? Read_Level();
		public abstract void Set_Level(Double voltage, bool enable_after_set = true, bool pause_for_settle_time = false);
		public abstract Int32 Regulator_Settle_Time(bool turned_on);
		IEnumerable<ISupportedRegulatorVoltage> IVoltageRegulator.Supported_Levels { get { return Get_Supported_Levels(); } }
		/// <summary>
		/// This is an exact double comparison: the voltage must match a supported Value bit for
		/// bit. A null V matches nothing and returns null.
		/// </summary>
		ISupportedRegulatorVoltage IVoltageRegulator.Supported_Level(Double? V) { return ((IVoltageRegulator)this).Supported_Levels.FirstOrDefault(v => v.Value == V); }
		protected abstract IEnumerable<ISupportedRegulatorVoltage> Get_Supported_Levels();
		/// <summary>
		/// Handlers run synchronously on the caller's thread. With no subscribers nothing is
		/// raised.
		/// </summary>
		protected virtual void OnEnableChanged(bool enabled) { EnableChanged?.Invoke(this, new VoltageRegulatorEnableChangedEventArgs { Regulator = this, Is_Enabled = enabled }); }
		protected virtual void OnLevelChanged(double level) { LevelChanged?.Invoke(this, new VoltageRegulatorLevelChangedEventArgs { Regulator = this, Level = level }); }
	}

	public class VoltageRegulatorEnableChangedEventArgs : EventArgs { public IVoltageRegulator Regulator; public bool Is_Enabled; }
	public class VoltageRegulatorLevelChangedEventArgs : EventArgs { public IVoltageRegulator Regulator; public Double Level; }

	//
	// Here's a class that utilizes two new generic types that's a little more user-friendly.
	//
	public abstract class VoltageRegulatorWith<TRegulatorID, TSupportedRegulatorVoltage> : VoltageRegulator where TSupportedRegulatorVoltage : class, ISupportedRegulatorVoltage
	{
		/// <summary>
		/// Label starts as the ID's text, and a null id throws here.
		/// </summary>
		public VoltageRegulatorWith(TRegulatorID id) { ID = id; Label = id.ToString(); }
		public TRegulatorID ID { get; private set; }
		/// <summary>
		/// Returns null when no level matches or when the match is not a
		/// TSupportedRegulatorVoltage.
		/// </summary>
		public TSupportedRegulatorVoltage Supported_Level(double? voltage) { return ((IVoltageRegulator)this).Supported_Level(voltage) as TSupportedRegulatorVoltage; }
		public abstract IEnumerable<TSupportedRegulatorVoltage> Supported_Levels();
		/// <summary>
		/// Cast lets the typed list serve the untyped interface without copying into a new element
		/// type.
		/// </summary>
		protected override IEnumerable<ISupportedRegulatorVoltage> Get_Supported_Levels() { return Supported_Levels().Cast<ISupportedRegulatorVoltage>(); }
	}
}
