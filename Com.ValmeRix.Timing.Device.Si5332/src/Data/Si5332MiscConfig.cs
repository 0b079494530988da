/*
 * Holds the device-wide settings of one Si5332 design that sit outside the per-clock
 * configuration: I2C base address, PLL source, input pins, spread spectrum, package type, crystal
 * package selection and user scratch text, each kept in the base class property store under a
 * string key. The design constructor picks the package type and crystal selection from the part ID
 * and builds the child lists. Post_Deserialize then attaches the design and the children. A change
 * to the crystal selection adjusts the package type and clock input 0 through OnPropertyChanged.
 * Write pushes the settings to an Si5332EasyDUT, and Check collects design errors and warnings
 * into one DesignCheckResult.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Si5332.Data.SpreadSpectrum;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using A;
using Com.ValmeRix.Timing.Device.Si5332.Data.FrequencyPlanCalcData;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
	[VT]
	[Serializable]
	public class Si5332MiscConfig : Si5332NotifyPropertyChanged, IDesignCheck, IUserScratchBasedDesignID
	{
		/// <summary>
		/// Store keys for the properties below. OnPropertyChanged compares the changed property
		/// name with Crystal_Package_Selection_Key, so that key must stay in step with the
		/// property's setter.
		/// </summary>
		public static string I2C_Base_Address_Key = GFA.ZZ(74923);
		public static string PLL_Source_Key = GFA.ZZ(75038);
		public static string Input_Pins_Key = GFA.ZZ(75059);
		public static string Spread_Spectrum_Configuration_Key = GFA.ZZ(75080);
		public static string Package_Type_Key = GFA.ZZ(75139);
		public static string Crystal_Package_Selection_Key = GFA.ZZ(75164);
		public static string Disable_VCO_FCAL_Key = GFA.ZZ(75215);
		public static string Include_LOL_Patch_In_NVM_Key = GFA.ZZ(75248);
		/// <summary>
		/// Parameterless construction leaves Design unset until Post_Deserialize attaches a design;
		/// XmlSerializer needs this constructor.
		/// </summary>
		public Si5332MiscConfig()
			: base()
		{
			Set_Defaults();
		}

		public Si5332MiscConfig(Si5332Design design)
			: base(design)
		{
			// Defaults are applied first so that the part-specific assignments below can override
			// them.
			Set_Defaults();
			User_Scratch_Padding = StringPadding.Null;

			// Crystal selection starts as None for most parts. Clock buffers use the automotive
			// external crystal, and Si5332_D01_Crystal switches to External_Crystal in the switch
			// below. Post_Deserialize may still replace None on revisions before D.
			Crystal_Package_Selection = Si5332PackageSelection.None;
			if (design.Meta.Is_Clock_Buffer)
			{
				Crystal_Package_Selection = Si5332PackageSelection.External_Crystal_Automotive;
			}

			// Part IDs that are not listed keep whatever Package_Type the store holds. The AU, BU,
			// CU and DU parts share automotive packages with the plain automotive parts.
			switch (design.Part_ID)
			{
				case PartID.Si5332_B01:
					Package_Type = Si5332PackageType.QFN_48;
					break;

				case PartID.Si5332_B01_Automotive:
					Package_Type = Si5332PackageType.QFN_48_Automotive;
					break;

				case PartID.Si5332_C01:
					Package_Type = Si5332PackageType.QFN_40;
					break;

				case PartID.Si5332_C01_Automotive:
				case PartID.Si5332_AU01:
				case PartID.Si5332_BU01:
				case PartID.Si5332_CU01:
				case PartID.Si5332_DU01:
					Package_Type = Si5332PackageType.QFN_40_Automotive;
					break;

				case PartID.Si5332_D02:
					Package_Type = Si5332PackageType.QFN_32;
					break;

				case PartID.Si5332_D02_Automotive:
				case PartID.Si5332_AU02:
				case PartID.Si5332_BU02:
					Package_Type = Si5332PackageType.QFN_32_Automotive;
					break;

				case PartID.Si5332_D01_Crystal:
					Package_Type = Si5332PackageType.QFN_32;
					Crystal_Package_Selection = Si5332PackageSelection.External_Crystal;
					break;
			}

			// Two spread spectrum entries are always created, one for each name passed in.
			Si5332SpreadSpectrumConfigList ss = new Si5332SpreadSpectrumConfigList(design);
			ss.Add(new Si5332SpreadSpectrumConfig(design, GFA.ZZ(47957)));
			ss.Add(new Si5332SpreadSpectrumConfig(design, GFA.ZZ(47962)));
			Spread_Spectrum_Configuration = ss;

			Input_Pins = new Si5332PinConfigList(design, this);

			I2C_Base_Address = Si5332Globals.Default_Base_Address;

			// If Design is still null when Post_Deserialize changes Crystal_Package_Selection,
			// OnPropertyChanged returns early, and the package type and input 0 are left as they
			// are.
			Post_Deserialize(design);
		}

		public byte? I2C_Base_Address
		{
			get
			{
				return GetValue<byte>(Si5332MiscConfig.I2C_Base_Address_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.I2C_Base_Address_Key, value);
			}
		}
		/// <summary>
		/// Returns fixed text when no address is set. Otherwise the base and base + 1 are each
		/// passed twice, so a base of 0x6A gives 0x6A and 0x6B. The sum is an int, so a base of
		/// 0xFF gives 256 rather than wrapping.
		/// </summary>
		public string I2C_Address_Range_String
		{
			get
			{
				byte? baseAddress = I2C_Base_Address;
				if (!baseAddress.HasValue)
				{
					return GFA.ZZ(74956);
				}
				return HYL.GZ(GFA.ZZ(74979), new object[] { I2C_Base_Address, I2C_Base_Address + 1, I2C_Base_Address, I2C_Base_Address + 1 });
			}
		}
		public string PLL_Source
		{
			get
			{
				return GetValue<string>(Si5332MiscConfig.PLL_Source_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.PLL_Source_Key, value);
			}
		}
		public Si5332PinConfigList Input_Pins
		{
			get
			{
				return GetValue<Si5332PinConfigList>(Si5332MiscConfig.Input_Pins_Key);
			}
			set
			{
				CheckClassProperty(Si5332MiscConfig.Input_Pins_Key, value);
			}
		}

		public Si5332SpreadSpectrumConfigList Spread_Spectrum_Configuration
		{
			get
			{
				return GetValue<Si5332SpreadSpectrumConfigList>(Si5332MiscConfig.Spread_Spectrum_Configuration_Key);
			}
			set
			{
				CheckClassProperty(Si5332MiscConfig.Spread_Spectrum_Configuration_Key, value);
			}
		}
		public Si5332PackageType Package_Type
		{
			get
			{
				return GetValue<Si5332PackageType>(Si5332MiscConfig.Package_Type_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.Package_Type_Key, value);
			}
		}
		public Si5332PackageSelection Crystal_Package_Selection
		{
			get
			{
				return GetValue<Si5332PackageSelection>(Si5332MiscConfig.Crystal_Package_Selection_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.Crystal_Package_Selection_Key, value);
			}
		}

		/// <summary>
		/// Derived from the design metadata and not serialized. It is false while no design is
		/// attached.
		/// </summary>
		[XmlIgnore]
		public bool Use_Embedded_Crystal
		{
			get
			{
				if (Design != null)
				{
					return Design.Meta.Is_Embedded_Crystal; 
				}
				return false;
			}
		}

		/// <summary>
		/// Stored under the SingleDeviceDesign keys rather than this class's own keys.
		/// </summary>
		public string User_Scratch
		{
			get
			{
				return GetValue<string>(SingleDeviceDesign.User_Scratch_Key);
			}
			set
			{
				SetValue(SingleDeviceDesign.User_Scratch_Key, value);
			}
		}

		public StringPadding User_Scratch_Padding
		{
			get
			{
				return GetValue<StringPadding>(SingleDeviceDesign.User_Scratch_Padding_Key);
			}
			set
			{
				SetValue(SingleDeviceDesign.User_Scratch_Padding_Key, value);
			}
		}

		/// <summary>
		/// Matches the length limit that Check enforces on User_Scratch.
		/// </summary>
		public int User_Scratch_Length
		{
			get
			{
				return 6;
			}
		}

		public bool Disable_VCO_FCAL
		{
			get
			{
				return GetValue<bool>(Si5332MiscConfig.Disable_VCO_FCAL_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.Disable_VCO_FCAL_Key, value);
			}
		}

		public bool Include_LOL_Patch_In_NVM
		{
			get
			{
				return GetValue<bool>(Si5332MiscConfig.Include_LOL_Patch_In_NVM_Key);
			}
			set
			{
				SetValue(Si5332MiscConfig.Include_LOL_Patch_In_NVM_Key, value);
			}
		}

		/// <summary>
		/// Needs Design and Spread_Spectrum_Configuration to be non-null. The design ID is sent
		/// first and the I2C base address last.
		/// </summary>
		public void Write(Si5332EasyDUT edut)
		{
			edut.Set_Design_Id(this);

			// A null PLL source sends nothing, so the value already held by the EasyDUT is kept.
			if (PLL_Source != null)
			{
				edut.Set_PLL_Input_Source(this.PLL_Source);
			}

			Spread_Spectrum_Configuration.Write(edut);

			// Input pins are written only for the clock conditioner target.
			if (Design.Target == DeviceTarget.Si5332_Clock_Conditioner)
			{
				Input_Pins.Write(edut);
			}
			if (I2C_Base_Address.HasValue)
			{
				edut.Set_I2C_Base_Address(I2C_Base_Address.Value);
			}
			else
			{
				edut.Set_I2C_Base_Address(Si5332Globals.Default_Base_Address);
			}
		}

		/// <summary>
		/// All sub-checks add to the same result. Child checks still run after errors have been
		/// found here.
		/// </summary>
		public virtual DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult result = new DesignCheckResult();
			if (User_Scratch == null)
			{
				DesignCheckIssue issue = result.Add_Error(PlanCalc.None, GFA.ZZ(75297));
			}
			else if (User_Scratch.Length > 6)
			{
				// A scratch string of seven characters, such as "ABCDEFG", fails here. Six or
				// fewer pass.
				DesignCheckIssue issue = result.Add_Error(PlanCalc.None, GFA.ZZ(75352));
			}
			// Accepts 7 through 0x77 (119) inclusive. A null address makes both lifted comparisons
			// false, so a null address passes this check.
			if (I2C_Base_Address < 7 || I2C_Base_Address > 0x77)
			{
				result.Add_Error(PlanCalc.None, GFA.ZZ(75435));
			}

			IEnumerable<Si5332PinControlledSelection> pincontrols = IBL.WF<Si5332PinControlledSelection>();
			foreach (Si5332PinControlledSelection cs in pincontrols)
			{
				int max_pins = Si5332Utils.Get_Maximum_Pins(cs);
				// For example, if Get_Maximum_Pins returns 1 and two pins use the same control
				// function, an error is added naming that function and the limit.
				if (Input_Pins.Count(pcfg => pcfg.Control_Function_Selection == cs) > max_pins)
				{
					result.Add_Error(PlanCalc.None, GFA.ZZ(75558), Si5332Utils.Get_Control_Selection_Name(cs), max_pins, HYL.JZ(max_pins, GFA.ZZ(75649)));
				}
			}

			if (!ignore_incomplete_data_entry)
			{
				// An unset crystal selection is reported as a warning, and only when incomplete
				// entry is not being ignored.
				if (Crystal_Package_Selection == Si5332PackageSelection.None)
				{
					DesignCheckIssue issue = result.Add_Error(PlanCalc.Report_As_Warning, GFA.ZZ(75656));
				}
			}

			Input_Pins.Check(ignore_incomplete_data_entry, result);
			Check_Inputs(ignore_incomplete_data_entry, result);

			foreach (Si5332SpreadSpectrumConfig ss in Spread_Spectrum_Configuration)
			{
				ss.Check(result, ignore_incomplete_data_entry);
			}

			return result;
		}

		public override void OnPropertyChanged(string property)
		{
			// The base handler runs first. The adjustments below need an attached design.
			base.OnPropertyChanged(property);
            if ((Design == null))
            {
                return;
            }
            //Xtal Package Selection effects
            if (property == Si5332MiscConfig.Crystal_Package_Selection_Key)
            {
                // The package type is updated before the clock input. Setting Package_Type raises
                // a change under a different key, so this branch does not run again.
                Update_Package_Type();
                Update_Clock_Input(Design.Config.Inputs[0]);
            }
        }

		/// <summary>
		/// Switches between a package and its automotive variant so that the package matches
		/// whether the crystal selection is External_Crystal_Automotive. For example, QFN_40 with
		/// External_Crystal_Automotive becomes QFN_40_Automotive, and it returns to QFN_40 when the
		/// selection changes to External_Crystal. At most one change is made per call, and other
		/// package types are left unchanged.
		/// </summary>
		private void Update_Package_Type()
		{
			if (Package_Type == Si5332PackageType.QFN_32)
			{
				if (Crystal_Package_Selection == Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_32_Automotive;
					return;
				}
			}

			if (Package_Type == Si5332PackageType.QFN_40)
			{
				if (Crystal_Package_Selection == Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_40_Automotive;
					return;
				}
			}

			if (Package_Type == Si5332PackageType.QFN_48)
			{
				if (Crystal_Package_Selection == Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_48_Automotive;
					return;
				}
			}


			if (Package_Type == Si5332PackageType.QFN_32_Automotive)
			{
				if (Crystal_Package_Selection != Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_32;
					return;
				}
			}

			if (Package_Type == Si5332PackageType.QFN_40_Automotive)
			{
				if (Crystal_Package_Selection != Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_40;
					return;
				}
			}

			if (Package_Type == Si5332PackageType.QFN_48_Automotive)
			{
				if (Crystal_Package_Selection != Si5332PackageSelection.External_Crystal_Automotive)
				{
					Package_Type = Si5332PackageType.QFN_48;
					return;
				}
			}
		}

		private void Update_Clock_Input(Si5332ClockInputConfig input)
		{
			// Clock buffers keep their inputs as configured.
			if (input.Design.Meta.Is_Clock_Buffer )
			{
				return;
			}
			switch (Crystal_Package_Selection)
			{
				case Si5332PackageSelection.Internal_50M_Crystal:
					{
						input.Clock_Input_Type = Si5332ClockInputType.Enabled_Embedded_Xtal;
						input.Input_Use = Si5332UseType.PLL;
						break;
					}
				case Si5332PackageSelection.External_Crystal:
				case Si5332PackageSelection.External_Crystal_Automotive:
					Disable_Embedded_Input(input);
					break;

				case Si5332PackageSelection.None:
					break;
				// Any crystal selection not handled above throws, so a new selection needs a case
				// here.
				default:
					throw new NotImplementedException();
			}
		}

		private void Disable_Embedded_Input(Si5332ClockInputConfig input)
		{
			// Only an embedded input is marked Unused. Non-embedded inputs keep their type.
			if (input.Is_Embedded)
			{
				input.Clock_Input_Type = Si5332ClockInputType.Unused;
			}
		}

        private void Check_Inputs(bool ignore_incomplete_data_entry, DesignCheckResult result)
        {
            // Runs only when both input selects are enabled. input0 and input1 are assumed to
            // exist, while clkin3 may be null and is then skipped.
            if (ignore_incomplete_data_entry)
            {
                return;
            }
			Si5332ClockInputConfig input0 = this.Design.Config.Inputs[GFA.ZZ(38890)];
			Si5332ClockInputConfig input1 = this.Design.Config.Inputs[GFA.ZZ(38897)];
			Si5332ClockInputConfig clkin3 = this.Design.Config.Inputs[GFA.ZZ(38904)];
            List<string> names = new List<string>();
            if (Design.Meta.Is_Input_Sel_0_Enabled)
            {
                if (Design.Meta.Is_Input_Sel_1_Enabled)
                {
                    if (input0.Mode == ClockConfigMode.Disabled)
                    {
                        names.Add(Si5332Utils.Get_Input_Name(input0, false));
                    }

                    if (input1.Mode == ClockConfigMode.Disabled)
                    {
                        names.Add(Si5332Utils.Get_Input_Name(input1, false));
                    }

                    // For each pair that Are_Inputs_Unmuxed reports, an error is added when
                    // RationalFraction.LA returns true for their frequencies.
                    if( Si5332Utils.Are_Inputs_Unmuxed(input0,input1) )
                    {
                        if (RationalFraction.LA(input0.Frequency, input1.Frequency))
                        {
                            result.Add_Error(PlanCalc.None, GFA.ZZ(75707));
                        }
                    }

                    if (clkin3 != null)
                    {
                        if (clkin3.Mode == ClockConfigMode.Disabled)
                        {
                            names.Add(Si5332Utils.Get_Input_Name(clkin3, false));
                        }

                        if (Si5332Utils.Are_Inputs_Unmuxed(input0,clkin3))
                        {
                            if (RationalFraction.LA(input0.Frequency, clkin3.Frequency))
                            {
                                result.Add_Error(PlanCalc.None, GFA.ZZ(75865));
                            }
                        }

                        if (Si5332Utils.Are_Inputs_Unmuxed(input1,clkin3))
                        {
                            if (RationalFraction.LA(input1.Frequency, clkin3.Frequency))
                            {
                                result.Add_Error(PlanCalc.None, GFA.ZZ(76023));
                            }
                        }
                    }

                    // One warning lists all the disabled inputs, with their count passed
                    // alongside.
                    if (names.Any())
                    {
                        result.Add_Warning
                        (
                            PlanCalc.None,
                            GFA.ZZ(76185),
                            HYL.FA(names),
                            HYL.JZ(names.Count, GFA.ZZ(76499), GFA.ZZ(76504))
                        );
                    }
                }
            }
        }

		internal void Post_Deserialize(Si5332Design design)
		{
			// An unset selection on a revision before D becomes External_Crystal. This happens
			// before Design is attached, so OnPropertyChanged skips its adjustments.
			if (Crystal_Package_Selection == Si5332PackageSelection.None)
			{
				if (design.Device_Revision < Si5332DeviceRevision.D)
				{
					Crystal_Package_Selection = Si5332PackageSelection.External_Crystal;
				}
			}
			// Design is attached before the child lists are processed, and they receive it next.
			this.Design = design;
			if (this.Spread_Spectrum_Configuration != null)
			{
				this.Spread_Spectrum_Configuration.Post_Deserialize(design);
			}
			if (Input_Pins != null)
			{
				Input_Pins.Post_Deserialize(design, this);
			}

			// An empty string replaces null so that Check does not report a missing scratch value
			// for new or older saved designs.
			if (this.User_Scratch == null)
			{
				this.User_Scratch = "";
			}
		}

		private void Set_Defaults()
		{
			// VCO FCAL is disabled by default in both constructors.
			this.Disable_VCO_FCAL = true;
		}
	}

}
