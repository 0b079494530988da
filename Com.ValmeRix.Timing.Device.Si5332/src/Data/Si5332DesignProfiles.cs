/*
 * Manages the pin-controlled profiles of an Si5332 design. The design-taking constructor starts at
 * zero profiles and marks each multiprofile function as Global or Profile; only output frequencies
 * are Profile. Perform_Sync copies the master design's global settings into a profile design. It
 * then recalculates that profile's frequency plan, handing any failure to EPK.DZ instead of
 * letting it propagate. Adjust_Design_After_Import_Or_Creation runs that sync and then copies pin
 * selections. Num_Profiles_Changed clears profile-select pins beyond the available GPIOs. Check
 * reports a blocking error for a bad profile count or unselected scopes.
 */
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Sanity;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
	[Serializable]
	public class Si5332DesignProfiles : PinControlledDesignProfiles<Si5332Design, Si5332DesignProfile, Si5332MultiprofileFunction>
	{
		/// <summary>
		/// Sets no scopes and does not call Wire_Up_Events, unlike the design-taking constructor.
		/// </summary>
		public Si5332DesignProfiles()
		{
		}

		public Si5332DesignProfiles(Si5332Design design)
			: base(design)
		{
			base.Num_Profiles = 0;
			base.Scope = new Com.ValmeRix.Timing.Device.Misc.MultiprofileScopeDictionary<Si5332MultiprofileFunction>();
			base.Scope[Si5332MultiprofileFunction.Inputs] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Global;
			// Output_Frequencies must stay Profile, because Perform_Sync throws
			// NotSupportedException whenever that function is global.
			base.Scope[Si5332MultiprofileFunction.Output_Frequencies] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Profile;
			base.Scope[Si5332MultiprofileFunction.Output_Drivers] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Global;
			base.Scope[Si5332MultiprofileFunction.Output_Enable] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Global;
			base.Scope[Si5332MultiprofileFunction.Output_Skew] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Global;
			base.Scope[Si5332MultiprofileFunction.Host_Interface] = Com.ValmeRix.Timing.Device.Data.MultiprofileFunctionScope.Global;
			Wire_Up_Events();
		}

		public DesignCheckResult Check(bool ignore_incomplete_data_entry)
		{
			DesignCheckResult result = new DesignCheckResult();
			// Returns an empty result when incomplete entry is ignored or multiprofile is off. At
			// most one error is added: the scope check runs only when the profile count is valid.
			if (!ignore_incomplete_data_entry && base.Design.Config.Enable_Multiprofile)
			{
				string tag = GFA.ZZ(74538);
				if (!base.Is_Number_Of_Profiles_Valid)
				{
					DesignCheckIssue item = result.Add_Error(PlanCalc.Blocked, GFA.ZZ(74597) + tag + GFA.ZZ(74704));
				}
				else if (!base.Design.Config.Profiles.Is_All_Scopes_Selected)
				{
					DesignCheckIssue item2 = result.Add_Error(PlanCalc.Blocked, GFA.ZZ(74717) + tag + GFA.ZZ(74704));
				}
			}
			return result;
		}

		protected override Si5332DesignProfile Create_Profile()
		{
			return new Si5332DesignProfile();
		}

		protected override void Num_Profiles_Changed()
		{
			// Clears a multiprofile pin whose global profile pin index is at or beyond
			// Num_Config_GPIOs. For example, with 2 GPIOs, a pin at index 2 is cleared while
			// indexes 0 and 1 are kept. Auto_Define_Profile_Select_Pins runs after the clearing,
			// so it sees the freed pins.
			foreach (Si5332PinConfig input_pin in base.Design.Config.Misc.Input_Pins)
			{
				if (input_pin.Is_Function_Multiprofile && Si5332Utils.Global_Profile_Pin_Index(input_pin.Control_Functions) >= base.Num_Config_GPIOs)
				{
					input_pin.Control_Functions = Si5332PinControlledFunction.None;
					input_pin.Control_Function_Selection = Si5332PinControlledSelection.None;
				}
			}
			base.Design.Config.Misc.Input_Pins.Auto_Define_Profile_Select_Pins();
		}

		protected override Si5332Design Create_Profile_Design()
		{
			// The profile design takes the master's Part_ID, so both describe the same part.
			return new Si5332Design(base.Design.Part_ID);
		}

		protected override void Adjust_Design_After_Import_Or_Creation(Si5332Design profile_design, DesignProfileAdjustmentType adjust_type)
		{
			// Sync comes first. Then each profile pin takes its selection from the master pin with
			// the same index, which must exist, because the lookup result is dereferenced.
			Perform_Sync(profile_design);
			foreach (Si5332PinConfig input_pin in profile_design.Config.Misc.Input_Pins)
			{
				Si5332PinConfig profile_pin_by_self = base.Design.Config.Misc.Input_Pins.Find_By_Pin_Index(input_pin.Index);
				input_pin.Control_Function_Selection = profile_pin_by_self.Control_Function_Selection;
			}
		}

		protected override void Perform_Sync(Si5332Design profile_design)
		{
			Si5332Config master_config = base.Design.Config;
			Si5332Config profile_config = profile_design.Config;
			// Crystal package and user scratch are always copied. The I2C address and inputs are
			// copied only when their function is global, and inputs are matched by Index.
			profile_config.Misc.Crystal_Package_Selection = master_config.Misc.Crystal_Package_Selection;
			if (base.Is_Global(Si5332MultiprofileFunction.Host_Interface))
			{
				profile_config.Misc.I2C_Base_Address = master_config.Misc.I2C_Base_Address;
			}
			profile_config.Misc.User_Scratch = master_config.Misc.User_Scratch;
			profile_config.Misc.User_Scratch_Padding = master_config.Misc.User_Scratch_Padding;
			if (base.Is_Global(Si5332MultiprofileFunction.Inputs))
			{
				profile_config.Misc.PLL_Source = master_config.Misc.PLL_Source;
				foreach (Si5332ClockInputConfig profile_dci in profile_config.Inputs)
				{
					Si5332ClockInputConfig exact_dci = master_config.Inputs[profile_dci.Index];
					profile_dci.Import(exact_dci);
				}
			}
			if (base.Is_Global(Si5332MultiprofileFunction.Output_Frequencies))
			{
				throw new NotSupportedException();
			}
			// Each profile output reads the master output at the same Index. Its format and skew
			// steps are copied only when their functions are global.
			foreach (Si5332ClockOutputConfig profile_dco in profile_config.Outputs)
			{
				Si5332ClockOutputConfig exact_dco = master_config.Outputs[profile_dco.Index];
				if (base.Is_Global(Si5332MultiprofileFunction.Output_Drivers))
				{
					profile_dco.Format.Import(exact_dco.Format);
				}
				if (base.Is_Global(Si5332MultiprofileFunction.Output_Skew))
				{
					profile_dco.Skew_Steps = exact_dco.Skew_Steps;
				}
			}
			if (base.Is_Global(Si5332MultiprofileFunction.Output_Enable))
			{
				// Only pins whose profile selection is OEB take their control functions from the
				// master pin with the same index.
				foreach (Si5332PinConfig profile_pin2 in profile_config.Misc.Input_Pins.Where((Si5332PinConfig pin) => pin.Control_Function_Selection == Si5332PinControlledSelection.OEB))
				{
					Si5332PinConfig exact_pin2 = master_config.Misc.Input_Pins.Find_By_Pin_Index(profile_pin2.Index);
					profile_pin2.Control_Functions = exact_pin2.Control_Functions;
				}
			}
			// The plan is recalculated after all copies, so it uses the synced values. A failure
			// is passed to EPK.DZ with the profile number, or null when Profile is null, so it
			// does not abort the sync.
			try
			{
				profile_design.Conditionally_Calculate_Freq_Plan(FrequencyPlanUpdateMode.If_Valid);
			}
			catch (Exception ex)
			{
				EPK.DZ(ex, GFA.ZZ(74826), profile_design.Profile?.Number);
			}
		}
	}
}
