/*
 * Extends ClockFrequency with a named clock configuration whose Name and Mode are read and written
 * through SLZ and TLZ under the static keys. Mode decides whether the frequency is validated,
 * planned and printed. The Name setter runs Name_Changed only when TLZ returns true, and
 * Name_Changed derives Suffix from Suffix_Regex. Check calls Check_Frequency, which falls back to
 * the virtual Calc_Error for bounds, so overrides in derived classes take part in validation.
 * Static helpers build input and output names from an XML id attribute for derived classes.
 */
using System;
using System.Xml.Serialization;
using System.Text.RegularExpressions;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using A;

namespace Com.ValmeRix.Timing.Device.Data
{
	[Serializable]
	[VT]
	public class ClockConfig : ClockFrequency, IClockConfig
	{
		/// <summary>
		/// Keys under which Name and Mode are stored, also compared in
		/// Resend_NotifyPropertyChanged_To_Collection; they are set in the static constructor.
		/// </summary>
		public static readonly string Name_Key;
		public static readonly string Mode_Key;
		/// <summary>The placeholder that the Si538x WPF port diagrams replace with the ZDB output (not stated in the code: worded from its name).</summary>
		public const string kZDBKeyword = "ZDB_KEYWORD";

		/// <summary>
		/// Passes a null name, so the Name setter runs with null during construction.
		/// </summary>
		public ClockConfig()
			: this(null)
		{
		}

		public ClockConfig(string name)
		{
			Name = name;
		}

		/// <summary>
		/// Each read builds a new ClockConfigMeta over this instance; nothing is cached.
		/// </summary>
		[System.Xml.Serialization.XmlIgnore]
		public ClockConfigMeta Meta { get { return new ClockConfigMeta(this); } }

		/// <summary>
		/// Suffix_Regex has no initializer, so this is its only assignment and it must happen
		/// before any Name_Changed call.
		/// </summary>
		static ClockConfig()
		{
			Name_Key = (LN.ZZ(2054));
			Mode_Key = (LN.ZZ(17741));

			Suffix_Regex = (new Regex(LN.ZZ(87826)));
		}

		/// <summary>
		/// A successful store (TLZ returning true) triggers Name_Changed, which may throw;
		/// assigning the same key without TLZ reporting true leaves Suffix untouched.
		/// </summary>
		public virtual string Name
		{
			get
			{
				return (SLZ<string>(Name_Key));
			}
			set
			{
				if (TLZ(Name_Key, value))
					Name_Changed(value);
			}
		}

		/// <summary>
		/// Holds the text matched by Suffix_Regex on the last accepted name.
		/// </summary>
		[XmlIgnore]
		public string Suffix { get; protected set; }

		public virtual ClockConfigMode Mode
		{
			get
			{
				return (SLZ<ClockConfigMode>(Mode_Key));
			}
			set
			{
				TLZ(Mode_Key, value);
			}
		}

		/// <summary>
		/// True only when Check(false) reports no errors, so incomplete entries count as invalid
		/// here.
		/// </summary>
		public virtual bool Is_Valid
		{
			get
			{
				return (Check(false).Num_Errors == 0);
			}
		}

		/// <summary>
		/// A Disabled config counts as valid without running the frequency check.
		/// </summary>
		public override bool Is_Freq_Valid
		{
			get
			{
				return (Mode == ClockConfigMode.Disabled || Check_Frequency(false).Num_Errors == 0);
			}
		}

		public virtual bool Is_Enabled
		{
			get
			{
				return (Mode == ClockConfigMode.Enabled);
			}
		}

		/// <summary>
		/// Any mode other than Disabled is planned, including modes for which Is_Enabled is false.
		/// </summary>
		public virtual bool Include_In_Freq_Plan
		{
			get
			{
				return (Mode != ClockConfigMode.Disabled);
			}
		}

		public virtual bool Include_In_Parent_List_Checks
		{
			get
			{
				return (true);
			}
		}

		public virtual ClockType Type
		{
			get
			{
				return (ClockType.Other);
			}
		}

		public override bool Is_Ready_For_Frequency_Entry
		{
			get
			{
				return (
						base.Is_Ready_For_Frequency_Entry &&
						Mode != ClockConfigMode.Disabled
					);
			}
		}

		/// <summary>
		/// Modes other than Disabled and Enabled print their enum name instead of the frequency; a
		/// Disabled config still prints its frequency.
		/// </summary>
		public override string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Ellipsis, int max_decimal_places = 16)
		{
			if (Mode != ClockConfigMode.Disabled && Mode != ClockConfigMode.Enabled)
				return (Mode.ToString());

			return (base.ToString(frac_mode, repeating_decimal_mode, max_decimal_places));
		}

		/// <summary>
		/// Indexed configs are labelled by User_Name, others by Name, for example "label = value"
		/// with unreduced fractions and up to 16 decimals.
		/// </summary>
		public string ToStringWithLabel(RationalFraction.FormatMode frac_mode = RationalFraction.FormatMode.Unreduced, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Ellipsis, int max_decimal_places = 16)
		{
			var cfg_i = this as IClockIndexedConfig;
			return ((cfg_i == null ? Name : cfg_i.User_Name) + " = " + ToString(frac_mode, repeating_decimal_mode, max_decimal_places));
		}

		/// <summary>
		/// Same label choice as ToStringWithLabel, but as "label (value)" in scientific form with
		/// at most 4 decimals.
		/// </summary>
		public string ToStringWithLabelCompact(RationalFraction.FormatMode frac_mode = RationalFraction.FormatMode.Scientific, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.Ellipsis, int max_decimal_places = 4)
		{
			var cfg_i = this as IClockIndexedConfig;
			return ((cfg_i == null ? Name : cfg_i.User_Name) + " (" + ToString(frac_mode, repeating_decimal_mode, max_decimal_places) + ")");
		}

		public virtual string ToStringWithError()
		{
			return (ToString(RationalFraction.FormatMode.Unreduced, RationalFraction.HOL.Ellipsis, 16));
		}

		/// <summary>
		/// A Disabled config reports no error for the user frequency; other properties and modes
		/// defer to the base class.
		/// </summary>
		public override string Calc_Error(string prop_name)
		{
			if (prop_name == Frequency_User_Key && Mode == ClockConfigMode.Disabled)
				return ("");

			return (base.Calc_Error(prop_name));
		}

		/// <summary>
		/// Rejects null, then accepts any name with a match anywhere in it, storing the matched
		/// text as Suffix. Without a match the name stands only if Require_Suffix_Match returns
		/// false, and Suffix then keeps its previous value.
		/// </summary>
		protected virtual void Name_Changed(string new_name)
		{
			if (new_name == null)
				throw (new ArgumentNullException());

			var match = Suffix_Regex.Match(new_name);
			if (match.Success)
			{
				Suffix = match.Value;
				return;
			}

			// The derived class is telling us the ClockConfig name must match the name of the clock it is configuring.
			if (Require_Suffix_Match(new_name))
				throw (new AGL(LN.ZZ(87619), new_name));
		}

		/// <summary>
		/// Renaming goes through the Name setter, so the suffix rule of Name_Changed applies.
		/// </summary>
		public virtual void Reidentify(string new_name, int new_index)
		{
			Name = new_name;
		}

		/// <summary>
		/// Name and Mode changes are forwarded to the collection in addition to whatever the base
		/// class forwards.
		/// </summary>
		protected override bool Resend_NotifyPropertyChanged_To_Collection(string property_name)
		{
			return (
					base.Resend_NotifyPropertyChanged_To_Collection(property_name) ||
					property_name == Name_Key ||
					property_name == Mode_Key
				);
		}

		/// <summary>
		/// Disabled configs yield an empty result; otherwise the result holds only the frequency
		/// check.
		/// </summary>
		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			var ret = new DesignCheckResult();

			if (Mode != ClockConfigMode.Disabled)
				ret.Add(Check_Frequency(ignore_incomplete_data_entry));

			return (ret);
		}

		/// <summary>
		/// With a frequency present, a zero value is reported only when that first Add_Error call
		/// returns false. With none, expression mode checks the user text, fixed-list mode reports
		/// a missing choice, and other cases use Calc_Error. Passing true for
		/// ignore_incomplete_data_entry suppresses the zero and missing-entry errors but not the
		/// bounds error.
		/// </summary>
		public virtual DesignCheckResult Check_Frequency(bool ignore_incomplete_data_entry)
		{
			var ret = new DesignCheckResult();

			if (Frequency != null)
			{
				if (!ret.Add_Error(PlanCalc.Disallow, this, ClockFrequency.Frequency_User_Key, Name + " = "))
				{
					if (Frequency == (0).ToRationalFraction() && !ignore_incomplete_data_entry)
						ret.Add_Error(PlanCalc.Disallow, LN.ZZ(87672), Name);
				}
			}
			else
			{
				if (!ignore_incomplete_data_entry && Edit_Mode == ClockEditMode.Expression && HYL.WA(Frequency_User))
					ret.Add_Error(PlanCalc.Disallow, LN.ZZ(87672), Name);
				else if (!ignore_incomplete_data_entry && Edit_Mode == ClockEditMode.FixedList && Frequency == null)
					ret.Add_Error(PlanCalc.Disallow, LN.ZZ(87723), Name);
				else
				{
					// check bounds
					var err_text = Calc_Error(Frequency_User_Key);
					if (!string.IsNullOrEmpty(err_text))
						ret.Add_Error(PlanCalc.Disallow, LN.ZZ(75831), Name, err_text);
				}
			}

			return (ret);
		}

		protected static string Refine_Input_Name(System.Xml.XmlNode id_attribute)
		{
			return Refine_Name(LN.ZZ(87776), id_attribute);
		}

		protected static string Refine_Output_Name(System.Xml.XmlNode id_attribute)
		{
			return Refine_Name(LN.ZZ(87781), id_attribute);
		}

		private static string Refine_Name(string prefix, System.Xml.XmlNode id_attribute)
		{
			return (string.Format(LN.ZZ(87788), prefix, Refine_Index(id_attribute)));
		}

		/// <summary>
		/// A null attribute throws ArgumentNullException; int.Parse throws on non-integer text.
		/// </summary>
		protected static int Refine_Index(System.Xml.XmlNode id_attribute)
		{
			if (id_attribute == null)
				throw (new ArgumentNullException(MT.WZ(LN.ZZ(87801))));
			return (int.Parse(id_attribute.Value));
		}

		// allow the derived class to indicate if the ClockConfig name must be exact match to the name of the clock is is configuring
		protected virtual bool Require_Suffix_Match(string clock_name)
		{
			return (true);
		}

		private static readonly Regex Suffix_Regex;

		// Keys of the output settings whose change the Si535x design listens for (its outputs store
		// them under these names).
		public static readonly string Phase_Delay_Key = "Phase_Delay";
		public static readonly string Drive_Strength_Key = "Drive_Strength";
		public static readonly string Spread_Setting_Key = "Spread_Setting";
		public static readonly string Frequency_Select_Key = "Frequency_Select";
		public static readonly string Pin_Controlled_Functions_Key = "Pin_Controlled_Functions";

		/// <summary>
		/// Reads a legacy project's value: the attribute of that name, else the child element's text,
		/// parsed; default(T) when neither is there (the parser is not called then).
		/// </summary>
		protected static T Common_Get<T>(System.Xml.XmlElement xml, string name, Func<string, T> parse)
		{
			return xml.GetItem("@" + name + " | " + name + "/text()", parse);
		}
	}
}
