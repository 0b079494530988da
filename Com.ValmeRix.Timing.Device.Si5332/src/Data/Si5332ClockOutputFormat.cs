/*
 * Holds the output driver settings for one Si5332 clock output on top of ClockOutputFormat. Driver
 * strength, slew rate, impedance, disabled state and termination each pass their own fixed key to
 * SLZ and TLZ. The constructors set defaults, and Import copies mode, I/O voltage and those five
 * settings from another instance. To_Full_String builds display text whose layout depends on
 * whether the mode counts as LVCMOS, is HCSL, or is neither. OnPropertyChanged raises a 1.8 V I/O
 * voltage to 2.5 V when the mode becomes LVPECL, and then passes the change on.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
	[Serializable]
	public class Si5332ClockOutputFormat : ClockOutputFormat
	{
		public enum CharacterType
		{
			Word,
			Symbol
		}

		public static string Driver_Strength_Key = "Driver_Strength";

		public static string Slew_Rate_Key = "Slew_Rate";

		public static string Impedance_Key = "Impedance";

		public static string Disabled_State_Key = "Disabled_State";

		public static string Termination_Key = "Termination";

		/// <summary>
		/// True for four modes: LVCMOS, Programmable_VOH_VOL, Programmable_Amplitude and
		/// Programmable_Current. It is false for any other mode, such as LVDS or HCSL. This choice
		/// sets the text layout in To_Full_String and the 10 Hz–170 MHz range in
		/// Si5332FSelClockOutputConfig.
		/// </summary>
		public bool Is_LVCMOS
		{
			get
			{
				if (base.Mode != OutputModeID.LVCMOS && base.Mode != OutputModeID.Programmable_VOH_VOL && base.Mode != OutputModeID.Programmable_Amplitude)
				{
					return base.Mode == OutputModeID.Programmable_Current;
				}
				return true;
			}
		}

		/// <summary>
		/// The getter and setter of each of these five properties use one shared key, so a value
		/// passed to TLZ under a key is what SLZ is asked for under that same key.
		/// </summary>
		public Si5332OutputFormatStrength Driver_Strength
		{
			get
			{
				return base.SLZ<Si5332OutputFormatStrength>(A.GFA.ZZ(74131));
			}
			set
			{
				base.TLZ(A.GFA.ZZ(74131), value);
			}
		}

		public Si5332ClockOutputFormatSlewRate Slew_Rate
		{
			get
			{
				return base.SLZ<Si5332ClockOutputFormatSlewRate>(A.GFA.ZZ(74162));
			}
			set
			{
				base.TLZ(A.GFA.ZZ(74162), value);
			}
		}

		public double Impedance
		{
			get
			{
				return base.SLZ<double>(A.GFA.ZZ(74181));
			}
			set
			{
				base.TLZ(A.GFA.ZZ(74181), value);
			}
		}

		public OutputDisabledStateID Disabled_State
		{
			get
			{
				return base.SLZ<OutputDisabledStateID>(A.GFA.ZZ(74200));
			}
			set
			{
				base.TLZ(A.GFA.ZZ(74200), value);
			}
		}

		public Si5332ClockTerminationType Termination
		{
			get
			{
				return base.SLZ<Si5332ClockTerminationType>(A.GFA.ZZ(74229));
			}
			set
			{
				base.TLZ(A.GFA.ZZ(74229), value);
			}
		}

		/// <summary>
		/// Defaults are 1.8 V, LVDS mode and External termination. Driver strength, slew rate and
		/// disabled state are not set here.
		/// </summary>
		public Si5332ClockOutputFormat()
		{
			base.IO_Voltage = 1.8;
			// NaN marks the impedance as having no value. The mode-taking constructor replaces it
			// with 50.
			Impedance = double.NaN;
			base.Mode = OutputModeID.LVDS;
			Termination = Si5332ClockTerminationType.External;
		}

		/// <summary>
		/// Runs the parameterless constructor first, so the 1.8 V voltage and External termination
		/// carry over. Only impedance and mode are replaced.
		/// </summary>
		public Si5332ClockOutputFormat(OutputModeID mode)
			: this()
		{
			Impedance = 50.0;
			base.Mode = mode;
		}

		/// <summary>
		/// format must not be null, because it is dereferenced. IO_Voltage is copied after Mode. So
		/// if setting Mode reaches the LVPECL adjustment in OnPropertyChanged, the voltage copied
		/// from format still wins.
		/// </summary>
		public void Import(Si5332ClockOutputFormat format)
		{
			base.Mode = format.Mode;
			Disabled_State = format.Disabled_State;
			Driver_Strength = format.Driver_Strength;
			Impedance = format.Impedance;
			base.IO_Voltage = format.IO_Voltage;
			Slew_Rate = format.Slew_Rate;
			Termination = format.Termination;
		}

		public string To_Full_String(CharacterType char_type = CharacterType.Word, bool include_disabled_state = true)
		{
			string text = Mode_Name();
			// The joining text comes from one of two strings, chosen by char_type.
			string text2 = ((char_type == CharacterType.Word) ? A.GFA.ZZ(74255) : A.GFA.ZZ(74252));
			// Format arguments: LVCMOS modes use name, voltage, impedance and joining text. HCSL
			// adds Termination as a fifth argument. Every other mode uses only name and voltage.
			if (Is_LVCMOS)
			{
				text = string.Format(A.GFA.ZZ(74264), new object[4] { text, base.IO_Voltage, Impedance, text2 });
			}
			else if (base.Mode == OutputModeID.HCSL)
			{
				text = string.Format(A.GFA.ZZ(74299), new object[5] { text, base.IO_Voltage, Impedance, text2, Termination });
			}
			else
			{
				text = string.Format(A.GFA.ZZ(74346), text, base.IO_Voltage);
			}
			// Disabled_State_Name throws for any unmapped state. Passing include_disabled_state as
			// false skips that call entirely.
			return text + (include_disabled_state ? (A.GFA.ZZ(74365) + Disabled_State_Name()) : "");
		}

		/// <summary>
		/// Maps StopLow, HiZ and StopHigh to names. Any other value throws an Exception whose
		/// message carries the value.
		/// </summary>
		private string Disabled_State_Name()
		{
			switch (Disabled_State)
			{
				case OutputDisabledStateID.StopLow:
					return A.GFA.ZZ(74390);
				case OutputDisabledStateID.HiZ:
					return A.GFA.ZZ(74407);
				case OutputDisabledStateID.StopHigh:
					return A.GFA.ZZ(74426);
				default:
					throw new Exception(string.Format(A.GFA.ZZ(74435), Disabled_State));
			}
		}

		/// <summary>
		/// High_CMOS and LVDS get names here. Every other mode falls back to the base Mode_String.
		/// </summary>
		private string Mode_Name()
		{
			switch (base.Mode)
			{
				case OutputModeID.High_CMOS:
					return A.GFA.ZZ(74500);
				case OutputModeID.LVDS:
					return A.GFA.ZZ(74519);
				default:
					return base.Mode_String;
			}
		}

		public override void OnPropertyChanged(string property)
		{
			// Applies only to a mode change to LVPECL while the voltage is exactly 1.8. For
			// example, a default-constructed format switched to LVPECL ends at 2.5 V, while one at
			// 3.3 V keeps 3.3 V. The voltage is adjusted before the base call runs.
			if (property == ClockConfig.Mode_Key && base.Mode == OutputModeID.LVPECL && base.IO_Voltage == 1.8)
			{
				base.IO_Voltage = 2.5;
			}
			base.OnPropertyChanged(property);
		}
	}
}
