/*
 * Models one clock output of an Si55xx design: its divider, the PLL that follows from that
 * divider, its format, its disabled state, its JESD204 and 1PPS pairing, and its output-enable and
 * PHC group selections. Several properties are derived rather than stored. Frequency and Edit_Mode
 * follow the reference clock for a VCXO buffer and the ZDB input in ZDB mode. PLL and PLL_Config
 * follow from Divider, and Mode reads None while the output's supply group is Off. Check and
 * Check_Divider validate these settings, and Write exports them to a PyCBProDictionary.
 * Post_Deserialize rebuilds parent links, restores the supply group and fills in
 * sub-configurations absent from loaded data.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.PyDesign;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	[Serializable]
	[VT]
	public class Si55xxOutputConfig : DesignCrosstalkativeClockOutputConfig<Si55xxDesign, Si55xxOutputFormat, Si55xxPLLID>, ISi55xxDesignComponent
	{
		public class EnableDictionary : ZWL<int, bool>
		{

		}


		public static readonly string Disabled_State_Key = FNF.ZZ(25044);

		public static string JESD204_Key;

		public static string One_PPS_Key;

		public static string Source_Key;

		public static string OEs_Key;

		public static string PHCs_Key;

		/// <summary>
		/// Used for deserialization; with a null design no sub-objects are built, and
		/// Post_Deserialize supplies them later.
		/// </summary>
		public Si55xxOutputConfig()
			: this(null, 0, null)
		{
		}

		public Si55xxOutputConfig(Si55xxDesign design, int index, string name)
			: base(design, index, name)
		{
			// Defaults for a new output are LVDS format with a three-state disabled output. Enable
			// groups are created last, because Init_Enables reads group counts from the design
			// meta.
			if (design != null)
			{
				Format = new Si55xxOutputFormat(this);
				Format.Mode = Si55xxOutputFormatModeID.LVDS;
				Disabled_State = OutputDisabledStateID.ThreeState;
				PLL = null;
				JESD204 = new Si55xxOutputJESD204Config(base.Design, this);
				One_PPS = new Si55xxOutputOnePPSConfig(base.Design, this);
				Assign_Supply_Group(design);
				Init_Enables();
			}
		}

		public bool Is_Disabled_State_Valid => true;

		public bool Is_ZDB => Mode == ClockConfigMode.ZDB;

		/// <summary>
		/// Requires both a VCXO divider and a VCXO reference; Check_Divider reports a VCXO divider
		/// under any other reference type as an error.
		/// </summary>
		public bool Is_VCXO_Buffer => Divider == Si55xxOutputDividerID.VCXO && base.Design.Config.Reference.Type == Si55xxRefType.VCXO;

		[XmlIgnore]
		public override RationalFraction Frequency
		{
			// For a VCXO buffer the reference clock's frequency is returned, in ZDB mode the ZDB
			// input's frequency is returned, and otherwise the stored value is returned. The
			// setter always stores into the base, even when the getter reports something else.
			get
			{
				if (Is_VCXO_Buffer)
				{
					return base.Design.Config.Reference.Clock.Frequency;
				}
				if (Is_ZDB)
				{
					return ZDB_Input?.Frequency;
				}
				return base.Frequency;
			}
			set
			{
				base.Frequency = value;
			}
		}

		public override string Frequency_User
		{
			get
			{
				if (Is_VCXO_Buffer)
				{
					return base.Design.Config.Reference.Clock.Frequency_User;
				}
				if (Is_ZDB)
				{
					return ZDB_Input?.Frequency_User;
				}
				return base.Frequency_User;
			}
			set
			{
				base.Frequency_User = value;
			}
		}

		/// <summary>
		/// Gives the first input assigned to this output's PLL that is in the frequency plan and in
		/// ZDB mode. Gives null outside ZDB mode or when no PLL follows from the divider.
		/// </summary>
		public Si55xxInputConfig ZDB_Input
		{
			get
			{
				if (!Is_ZDB)
				{
					return null;
				}
				if (PLL_Config == null)
				{
					return null;
				}
				return PLL_Config.Assigned_Inputs(true).FirstOrDefault(input => input.Include_In_Freq_Plan && input.Is_ZDB);
			}
		}

		/// <summary>
		/// Derived frequencies in ZDB and VCXO-buffer modes are shown as Virtual rather than being
		/// edited directly.
		/// </summary>
		public override ClockEditMode Edit_Mode
		{
			get
			{
				if (!Is_ZDB && !Is_VCXO_Buffer)
				{
					return base.Edit_Mode;
				}
				return ClockEditMode.Virtual;
			}
		}

		/// <summary>
		/// Frequency entry also waits until the divider passes Check_Divider with incomplete
		/// entries counted as errors, so a missing divider blocks entry.
		/// </summary>
		public override bool Is_Ready_For_Frequency_Entry
		{
			get
			{
				if (!base.Is_Ready_For_Frequency_Entry)
				{
					return false;
				}
				if (Check_Divider(ignore_incomplete_data_entry: false).Has_Error)
				{
					return false;
				}
				return true;
			}
		}

		public OutputDisabledStateID Disabled_State
		{
			get
			{
				return Get<OutputDisabledStateID>(Disabled_State_Key);
			}
			set
			{
				SetAndVerify(Disabled_State_Key, value);
			}
		}

		public override bool Supports_Phase_Noise_Sim => false;

		[XmlElement("JESD204")]
		public Si55xxOutputJESD204Config JESD204
		{
			get
			{
				return Get<Si55xxOutputJESD204Config>(FNF.ZZ(23802));
			}
			set
			{
				SetNotify(FNF.ZZ(23802), value);
			}
		}

		public Si55xxOutputOnePPSConfig One_PPS
		{
			get
			{
				return Get<Si55xxOutputOnePPSConfig>(FNF.ZZ(23817));
			}
			set
			{
				SetAndVerify(FNF.ZZ(23817), value);
			}
		}

		/// <summary>
		/// Empty unless JESD204 is active. Split mode yields one fixed text. Other modes yield a
		/// fixed text when no DCLK is chosen, or a prefix followed by DCLK_Name when one is.
		/// </summary>
		public string JESD204_Suffix
		{
			get
			{
				string text = "";
				if (JESD204?.Is_JESD == true)
				{
					text = ((JESD204.Mode != ClockPairMode.Split) ? (text + ((JESD204.DCLK == null) ? FNF.ZZ(23853) : (FNF.ZZ(23832) + JESD204.DCLK_Name))) : (text + FNF.ZZ(23866)));
				}
				return text;
			}
		}

		public string JESD204_Label
		{
			get
			{
				// Name and frequency; a non-empty suffix is wrapped in the same delimiters that
				// ToString uses for the divider name.
				string text = Name + FNF.ZZ(15621) + ((ClockFrequency)this).Frequency.ToFreqString();
				string suffix = JESD204_Suffix;
				if (suffix != "")
				{
					text = text + FNF.ZZ(7256) + suffix + FNF.ZZ(7276);
				}
				return text;
			}
		}

		[XmlIgnore]
		public Si55xxOutputGroup Supply_Group { get; private set; }

		/// <summary>The output-divider view's name for Divider.</summary>
		[XmlIgnore]
		public Si55xxOutputDividerID? Divider_ID { get { return Divider; } set { Divider = value; } }

		public Si55xxOutputDividerID? Divider
		{
			get
			{
				return Get<Si55xxOutputDividerID?>(FNF.ZZ(23875));
			}
			// The pair flag is read before the new divider is stored. Outside construction and
			// deserialization, a JESD204 pairing in Pair or Split mode is reset to None when
			// SetAndVerify returns true for any divider other than Q_Div.
			set
			{
				bool flag = ((JESD204?.Mode == ClockPairMode.Pair) || JESD204?.Mode == ClockPairMode.Split);
				if (SetAndVerify(FNF.ZZ(23875), value) && base.Design?.Is_Constructing_Or_Deserializing == false && flag && value != Si55xxOutputDividerID.Q_Div)
				{
					JESD204.Mode = ClockPairMode.None;
				}
			}
		}

		public string Divider_Name_Short
		{
			get
			{
				if (!Divider.HasValue)
				{
					return "";
				}
				// VCXO dividers are named by a fixed prefix plus this output's index, so each VCXO
				// output has a distinct short name.
				if (Divider == Si55xxOutputDividerID.VCXO)
				{
					return FNF.ZZ(13856) + base.Index;
				}
				return HRL.OA(Divider.Value);
			}
		}

		public string Divider_Name_Long
		{
			get
			{
				if (!Divider.HasValue)
				{
					return "";
				}
				return base.Design.Meta.Output_Divider_Combo_Label(Divider.Value, this);
			}
		}

		public Si55xxPhaseDelayForDivider Delay
		{
			get
			{
				// Only Q_Div outputs have a phase-delay entry, which is looked up by Name; every
				// other divider yields null.
				if (Divider != Si55xxOutputDividerID.Q_Div)
				{
					return null;
				}
				return base.Design.Config.Phase_Delay.Delays[Name];
			}
		}

		public override Si55xxPLLID? PLL
		{
			// The PLL is derived from Divider through the design meta, so assignments are
			// discarded. It is null with no divider or for a VCXO buffer.
			set
			{
			}
			get
			{
				if (!Divider.HasValue)
				{
					return null;
				}
				if (Is_VCXO_Buffer)
				{
					return null;
				}
				return base.Design.Meta.Output_Divider_PLL(Divider.Value)?.ID;
			}
		}

		public Si55xxPLLConfig PLL_Config
		{
			get
			{
				Si55xxPLLID? pll = PLL;
				if (pll.HasValue)
				{
					return base.Design.Config.PLLs[pll.Value];
				}
				return null;
			}
		}

		public override ClockConfigMode Mode
		{
			get
			{
				// Once the design is built, an output whose supply group is Off reads as None, and
				// Check then returns no issues for it.
				if (base.Design?.Is_Constructing_Or_Deserializing == false && Supply_Group.Mode == Si55xxOutputGroupModeID.Off)
				{
					return ClockConfigMode.None;
				}
				return base.Mode;
			}
			set
			{
				base.Mode = value;
			}
		}

		public override int Supply_Index => Supply_Group.Number;

		public bool Is_GPIO
		{
			get 
			{
				// True when any GPIO assignment's pin output is this instance.
				return base.Design.Config.GPIO.Assignments().Any(Is_Own_Pin);
			}
		}

		public Si55xxOutputConfig.EnableDictionary OEs
		{
			get
			{
				return Get<EnableDictionary>(FNF.ZZ(23890));
			}
			set
			{
				SetNotify(FNF.ZZ(23890), value);
			}
		}

		/// <summary>
		/// Only LVDS and LVPECL outputs take OE group selection; Set_OE_Select returns false for
		/// every other mode.
		/// </summary>
		public bool Supports_OE
		{
			get
			{
				if (Mode != ClockConfigMode.LVDS)
				{
					return Mode == ClockConfigMode.LVPECL;
				}
				return true;
			}
		}

		public Si55xxOutputConfig.EnableDictionary PHCs
		{
			get
			{
				return Get<EnableDictionary>(FNF.ZZ(23897));
			}
			set
			{
				SetNotify(FNF.ZZ(23897), value);
			}
		}

		public bool Supports_PHC
		{
			get
			{
				// PHC needs both a differential LVDS/LVPECL mode and the Q_Div divider.
				if ((Mode == ClockConfigMode.LVDS || Mode == ClockConfigMode.LVPECL) && Divider == Si55xxOutputDividerID.Q_Div)
				{
					return true;
				}
				return false;
			}
		}

		public override string ToString(RationalFraction.FormatMode frac_mode, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.ImproperUnlessInteger, int max_decimal_places = 16)
		{
            string text = base.ToString(frac_mode, repeating_decimal_mode, max_decimal_places);
			// The divider's short name is appended only for LVDS/LVPECL outputs that have a
			// divider.
			if (Mode != ClockConfigMode.LVDS && Mode != ClockConfigMode.LVPECL)
			{
				return text;
			}
			if (!Divider.HasValue)
			{
				return text;
			}
			return text + FNF.ZZ(7256) + Divider_Name_Short + FNF.ZZ(7276);
		}

		public override string Calc_Error(string prop_name)
		{
			// While edits are being applied in bulk (Applying_Edits > 0), property errors are
			// suppressed, so intermediate states report nothing.
			if (base.Design.Meta.Applying_Edits > 0)
			{
				return string.Empty;
			}
			return base.Calc_Error(prop_name);
		}

		public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult dcr = new DesignCheckResult();
			if (Mode == ClockConfigMode.None)
			{
				return dcr;
			}
			// A ZDB output's frequency comes from its input, so a partial-entry check skips it
			// entirely.
			if (Is_ZDB && ignore_incomplete_data_entry)
			{
				return dcr;
			}
			dcr.Add(Check_Frequency(ignore_incomplete_data_entry));
			if (Mode == ClockConfigMode.LVDS || Mode == ClockConfigMode.LVPECL)
			{
				if (!Is_Disabled_State_Valid && !ignore_incomplete_data_entry)
				{
					dcr.Add_Error(PlanCalc.Level0, FNF.ZZ(23906), Name, TimingUtils.ToString(Disabled_State));
				}
				if (Disabled_State == OutputDisabledStateID.Retain)
				{
					DesignCheckIssue designCheckIssue = dcr.Add_Warning(PlanCalc.Level0, FNF.ZZ(23975), Name);
					designCheckIssue.Footnote = FNF.ZZ(24066);
				}
				dcr.Add(ignore_incomplete_data_entry, Name + FNF.ZZ(10747), Format);
			}
			// Every LVDS output receives this warning, independent of its other settings.
			if (Mode == ClockConfigMode.LVDS)
			{
				dcr.Add_Warning(PlanCalc.Level0, FNF.ZZ(24388), Name);
			}
			dcr.Add(Check_Divider(ignore_incomplete_data_entry));
			// JESD204 is dereferenced without a null check, so it must exist, as it does after
			// either constructor path with a design or after Post_Deserialize.
			dcr.Add(JESD204.Check_Other(ignore_incomplete_data_entry));
			return dcr;
		}

		/// <summary>
		/// Applies three rules: a divider must be chosen unless incomplete entry is ignored, a
		/// non-VCXO divider must be among the dividers the design meta enables, and a VCXO divider
		/// needs a VCXO reference.
		/// </summary>
		private DesignCheckResult Check_Divider(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult designCheckResult = new DesignCheckResult();
			if (!ignore_incomplete_data_entry && !Divider.HasValue)
			{
				designCheckResult.Add_Error(PlanCalc.Level1, FNF.ZZ(24509), Name);
			}
			if (Divider.HasValue && Divider != Si55xxOutputDividerID.VCXO && !base.Design.Meta.Output_Divider_IDs_Enabled().Contains(Divider.Value))
			{
				designCheckResult.Add_Error(PlanCalc.Level1, FNF.ZZ(24566), Name, Divider_Name_Short);
			}
			if (Divider == Si55xxOutputDividerID.VCXO && base.Design.Config.Reference.Type != Si55xxRefType.VCXO)
			{
				designCheckResult.Add_Error(PlanCalc.Level1, FNF.ZZ(24679), Name);
			}
			return designCheckResult;
		}

		public void Write(PyCBProDictionary vars)
		{
			// Outputs outside the frequency plan write nothing.
			if (!Include_In_Freq_Plan)
			{
				return;
			}
			vars.Set(string.Format(FNF.ZZ(24794), base.Index), ((ClockFrequency)this).Frequency);
			string text;
			switch (Divider)
			{
			case Si55xxOutputDividerID.Q_Div:
				text = FNF.ZZ(24809);
				break;
			case Si55xxOutputDividerID.ID_A:
				text = FNF.ZZ(24818);
				break;
			case Si55xxOutputDividerID.ID_B:
				text = FNF.ZZ(24825);
				break;
			case Si55xxOutputDividerID.VCXO:
				text = FNF.ZZ(24832);
				break;
			// A null divider or any unlisted one throws, so Write must follow a passing check.
			default:
				throw new NotSupportedException();
			}
			vars.Set(string.Format(FNF.ZZ(24839), base.Index), text);
			int value;
			int value2;
			// The disabled state maps to a pair of values: ThreeState gives (1, 0) and StopLow
			// gives (0, 1). Any other state throws.
			switch (Disabled_State)
			{
			case OutputDisabledStateID.ThreeState:
				value = 1;
				value2 = 0;
				break;
			case OutputDisabledStateID.StopLow:
				value = 0;
				value2 = 1;
				break;
			default:
				throw new NotSupportedException(string.Format(FNF.ZZ(24874), Disabled_State));
			}
			vars.Set(string.Format(FNF.ZZ(24953), base.Index), value);
			vars.Set(string.Format(FNF.ZZ(24984), base.Index), value2);
			// The bit is set for LVPECL and ZDB modes and cleared for all others.
			vars.Set_Bit(string.Format(FNF.ZZ(25017), base.Index), Mode == ClockConfigMode.LVPECL || Mode == ClockConfigMode.ZDB);
			Format.Write(vars);
		}

		public override FrequencyRangeList Frequency_Ranges()
		{
			// The lower bound is always 0.5. A differential Q_Div output reaches 3.2e9. Other
			// differential outputs reach 7.1e8 at die revision 2 or later and 6.25e8 before it,
			// and CMOS outputs use Max_CMOS_Fout.
			double num = 0.5;
			double item;
			if (Format.Is_Differential)
			{
				item = ((Divider == Si55xxOutputDividerID.Q_Div) ? 3200000000.0 : (((int)base.Design.Die_Revision_For_Write >= 2) ? 710000000 : 625000000));
			}
			else
			{
				item = base.Design.Meta.Max_CMOS_Fout;
			}
			return FrequencyRangeList.OZ(new double[] { num, item });
		}

		public bool Set_OE_Select(int oe_i)
		{
			if (Supports_OE)
			{
				return OEs[oe_i];
			}
			return false;
		}

		/// <summary>
		/// The last group, at index Num_PHC_Groups - 1, is selected whenever PHC is supported,
		/// whatever the PHCs entry says.
		/// </summary>
		public bool Set_PHC_Select(int phc_i)
		{
			// For example, with 3 PHC groups, index 2 is true for any PHC-capable output, while
			// indices 0 and 1 follow PHCs.
			if (Supports_PHC && (PHCs[phc_i] || phc_i == base.Design.Meta.Num_PHC_Groups - 1))
			{
				return true;
			}
			return false;
		}

		protected internal override void Post_Deserialize(Si55xxDesign design, int index)
		{
			// The supply group is restored before the base call, because Mode and Supply_Index
			// read Supply_Group.
			Assign_Supply_Group(design);
			base.Post_Deserialize(design, index);
			Format.Set_Parent(this);
			JESD204.Post_Deserialize(base.Design, this);
			if (OEs == null)
			{
				Init_Enables();
			}
			// Loaded data without a 1PPS config gets a new one. If JESD204 held a SYSCLK or 1PPS
			// pairing, its mode and SYSCLK name move to One_PPS, and JESD204 is reset to None.
			if (One_PPS == null)
			{
				One_PPS = new Si55xxOutputOnePPSConfig(base.Design, this);
				if (JESD204.Is_SYSCLK_Or_1PPS)
				{
					One_PPS.Mode = JESD204.Mode;
					One_PPS.SYSCLK_Name = JESD204.SYSCLK_Name;
					JESD204.Mode = ClockPairMode.None;
				}
			}
			else
			{
				One_PPS.Post_Deserialize(base.Design, this);
			}
		}

		internal void Assign_Supply_Group(Si55xxDesign design)
		{
			// Gives the first output group whose Output_Names contains this output's Name, or null
			// if there is none.
			Supply_Group = design.Config.Output_Groups.Values.FirstOrDefault(Is_In_Group);
		}

		protected override bool Is_LVCMOS_For_Crosstalk_Check()
		{
			return Format.Is_LVCMOS;
		}

		public override void OnPropertyChanged(string property)
		{
			// Change notifications are dropped entirely during construction and deserialization.
			if (base.Design?.Is_Constructing_Or_Deserializing == false)
			{
				base.OnPropertyChanged(property);
				// After a Frequency change, unless the design is a FOTF Franken design, two
				// RationalFraction checks against 0.5 and 1 decide whether One_PPS switches to
				// OnePPS mode.
				if (!base.Design.Is_FOTF_Franken_Design && property == ClockFrequency.Frequency_Key && (RationalFraction.KA(((ClockFrequency)this).Frequency, RationalFraction.OA(0.5)) || RationalFraction.KA(((ClockFrequency)this).Frequency, RationalFraction.OA(1))))
				{
					One_PPS.Mode = ClockPairMode.OnePPS;
				}
			}
		}

		/// <summary>
		/// Gives the base class access to the JESD204 and 1PPS sub-configurations for shared
		/// pairing logic.
		/// </summary>
		protected override IClockPairConfig Get_JESD204_Config()
		{
			return JESD204;
		}

		protected override IClockPairConfig Get_One_PPS_Config()
		{
			return One_PPS;
		}

		protected override CrosstalkDescriptor Describe_Crosstalk(IDesignCrosstalkativeClockOutputConfig aggressor, IDesignCrosstalkativeClockOutputConfig victim)
		{
			// Outputs with at least one corner between them are reported as having no crosstalk,
			// with a value of 0.0; otherwise the base estimate is used.
			if (base.Design.Meta.Mesure_Gaps((Si55xxOutputConfig)aggressor, (Si55xxOutputConfig)victim).Num_Corners >= 1)
			{
				return new CrosstalkDescriptor(aggressor, victim, CrosstalkState.None, 0.0);
			}
			return base.Describe_Crosstalk(aggressor, victim);
		}

		/// <summary>
		/// Enables every group by default, keyed 0 to count minus 1; for example, 4 OE groups give
		/// keys 0, 1, 2 and 3, all true.
		/// </summary>
		private void Init_Enables()
		{
			OEs = new Si55xxOutputConfig.EnableDictionary();
			for (int i = 0; i < base.Design.Meta.Num_OE_Groups; i++)
			{
				OEs[i] = true;
			}
			PHCs = new Si55xxOutputConfig.EnableDictionary();
			for (int j = 0; j < base.Design.Meta.Num_PHC_Groups; j++)
			{
				PHCs[j] = true;
			}
		}

		Si55xxDesign ISi55xxDesignComponent.Design
		{
			get
			{
				return base.Design;
			}
		}

		private bool Is_Own_Pin(Si55xxGPIOConfig.PinAndFunction assignment)
		{
			// Compares the pin's output with this instance, which Is_GPIO uses to find its own
			// assignments.
			return assignment.Pin.Output == this;
		}

		private bool Is_In_Group(Si55xxOutputGroup group)
		{
			// Membership is by name, so renaming an output changes which group Assign_Supply_Group
			// finds.
			return group.Output_Names.Contains(Name);
		}
	}
}
