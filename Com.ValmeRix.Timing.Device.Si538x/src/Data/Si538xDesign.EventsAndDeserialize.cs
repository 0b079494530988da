/*
 * Belongs to the Si538x design class. It builds the register script that runs after a project
 * write, and decides which device revisions a user may pick based on feature-unlock flags. It
 * turns property changes from clocks, PLLs, XA/XB, reference and zero-delay configs into
 * frequency-plan recalculation requests. After loading, it rebuilds or normalizes every config
 * sub-object and restores back-references to this design. Wire_Up_To_Design_Events reads
 * Config.XA_XB with no null check, so it relies on the loading step having created that object.
 */
#pragma warning disable IDE0005 // using directive is unnecessary // Unnecessary using directives are not an error, genserialize relies on them being present to generate code.
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Threading;
using System.Linq.Expressions;

using MathNet.Numerics;

using Free;
using Free.Misc;
using FlexCel.Core;
using FlexCel.XlsAdapter;

using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using FeatureUnlock = A.ZRL;
using OfflineTask = A.RegisterScript;
using FWMode = Com.ValmeRix.Timing.Device.Si538x.Data.Si538xFirmwareMCUConfig.FirmwareSelectMode;
using PLLAssignmentChangedEventArgs = System.ComponentModel.PropertyChangedEventArgs;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	public partial class Si538xDesign : SingleDeviceDesignWithPlan<
				Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta,
				Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision,
				Si5380Field, Si538xEstimatedPowerHelper, Si538xEstimatedPowerSet,
				Si538xFreqPlan, Si538xEasyDUT, Si538xPart,
				Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig,
				Si538xRegmapSetting, Si538xRegmapRegister>
	{
		/// <summary>
		/// Architectures share the ending steps by jumping with goto. Si5345 and Si5380 add
		/// OLB_BWUPD and then jump straight to the Si5341 steps, skipping the per-PLL loop. Si5347,
		/// Si5348 and Si5381 add per-PLL thresholds first. Every handled architecture ends with the
		/// Si5341 soft-reset and recalibration steps. Any other architecture throws.
		/// </summary>
		public override OfflineTask Create_Post_Project_Write_Tasks(IOfflineDUT odut)
		{
			OfflineTask t = new OfflineTask();
			t.Desc = "";
			// The cast throws InvalidCastException for any DUT that is not an Si538xEasyDUT,
			// before any register is collected.
			Si538xEasyDUT di = (Si538xEasyDUT)odut;
			switch (Arch_ID)
			{
				case Si538xArchID.Si5345:
				case Si538xArchID.Si5380:
					t.Registers_Set_To_Write_Level.AddRange(this.Registers_For_Setting(Si5380Field.OLB_BWUPD, 1));
					goto case Si538xArchID.Si5341;
				case Si538xArchID.Si5347:
				case Si538xArchID.Si5348:
				case Si538xArchID.Si5381:
					// The field name is built by concatenation, PLL__ + the PLL ID text +
					// __M_RD_THR. Three returned PLLs therefore add three threshold settings.
					foreach (Si538xPLLConfig pll in this.Meta.Assigned_PLLs(true, false))
					{
						t.Registers_Set_To_Write_Level.AddRange(this.Registers_For_Setting(Si5380Field.PLL__ + pll.ID.ToString() + Si5380Field.__M_RD_THR, 1));
					}
					if (Arch_ID == Si538xArchID.Si5348)
						{ t.Registers_Set_To_Write_Level.AddRange(this.Registers_For_Setting(Si5380Field.OLB_BWUPD, 1)); }
					goto case Si538xArchID.Si5341;
				case Si538xArchID.Si5341:
					t.Registers_Set_To_Write_Level.AddRange(this.Registers_For_Setting(Si5380Field.SOFTRESET_G, 1));
					// The poll wait is skipped only when the DCO scheme is MInner and DCO is
					// enabled. In every other case a wait of 0 is queued after the soft reset.
					if (!(Meta.DCO_Scheme == Si538xDCOScheme.MInner && Meta.Is_DCO_Enabled()))
						WAIT_POLL_TIME(t, 0);
					// Both recalibration bits are set in the DUT's register image before 0xB24 is
					// captured. The captured register then carries both bits in one write, so the
					// Set calls must come before the Register call.
					di.Set(Si5380Field.MS_RECAL_LOLIL, 1);
					di.Set(Si5380Field.MS_RECAL_LOSREF, 1);
					t.Registers_Set_To_Write_Level.Add(di.Register(0xB24));
					di.Set(Si5380Field.MS_CAL_EN, 1);
					t.Registers_Set_To_Write_Level.Add(di.Register(0xB25));
					// The 0x5320 register is added only for designs with FW1pps, and it is read
					// from the caller's DUT reference.
					if (FW1pps != null)
					{
						t.Registers_Set_To_Write_Level.Add(odut.Register(0x5320));
					}
					break;
				default:
					throw new Exception("Unhandled architecture");
			}
			return t;
		}

		public override void Before_Save()
		{
			base.Before_Save();
			if (Planner_Config != null) Planner_Config.Trim_Unused();
		}

		/// <summary>
		/// Si5341 and Si5345 parts below revision C need Early_Revisions, and Si5342 below C needs
		/// Si534x. All of these are allowed from C up. Example: an Si5342 at revision B with
		/// UBL.None returns false.
		/// </summary>
		public bool Is_Device_Revision_Selectable_By_User(Si538xDeviceRevision revision, FeatureUnlock.UBL unlocked_features)
		{
			switch (Part_ID)
			{
				case PartID.Si5341:
				case PartID.Si5345:
					if ((int)revision < (int)Si538xDeviceRevision.C) { return (unlocked_features & FeatureUnlock.UBL.Early_Revisions) != 0; }
					return true;
				case PartID.Si5342:
					if ((int)revision < (int)Si538xDeviceRevision.C) { return (unlocked_features & FeatureUnlock.UBL.Si534x) != 0; }
					return true;
			}
			// For parts not handled by the switch, any revision below C is selectable with no
			// unlock at all.
			if ((int)revision < (int)Si538xDeviceRevision.C) return true;

			if (revision == Si538xDeviceRevision.E && Part_ID == PartID.Si5380) {
				return true;
			}

			// A part with the Si5341 variant needs the Si534x unlock. This check runs before the
			// Si5332 rule and the final Si5345 check.
			if (Variant_ID == Si538xVariantID.Si5341 && (unlocked_features & FeatureUnlock.UBL.Si534x) == 0)
				return false;

			// Si5332 H, M and L parts accept revisions up to C and refuse later ones, whatever the
			// unlock flags.
			if (Part_ID == PartID.Si5332H || Part_ID == PartID.Si5332M || Part_ID == PartID.Si5332L)
				return (int)revision <= (int)Si538xDeviceRevision.C;

			return (unlocked_features & FeatureUnlock.UBL.Si5345) != 0;
		}

		/// <summary>
		/// Counts as public only if the write revision passes with no unlock flags at all.
		/// </summary>
		public bool Is_Device_Revision_Publicly_Supported => Is_Device_Revision_Selectable_By_User(Device_Revision_For_Write, FeatureUnlock.UBL.None);
		public bool Is_Device_Revision_Selectable_By_User(Si538xDeviceRevision revision) => Is_Device_Revision_Selectable_By_User(revision, FeatureUnlock.IZ);

		#region PropertyChanged Handlers

		void Handle_XAXBConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the frequency or mode keys start a recalculation; other XA/XB properties are
			// ignored.
			if (e.PropertyName == ClockFrequency.Frequency_Key || e.PropertyName == Si538xXAXBConfig.Mode_Key)
				this.OnFreqPlanNeedsCalc("XA/XB Clock");
		}

		void Handle_RefConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == ClockFrequency.Frequency_Key)
				this.OnFreqPlanNeedsCalc("Ref Clock");
		}

		void Handle_ZDBConfig_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Every zero-delay property change requests a recalculation, whatever property
			// changed.
			this.OnFreqPlanNeedsCalc("Zero Delay Info");
		}

		void Clock_output_base_PLLAssignmentChanged(object sender, PLLAssignmentChangedEventArgs propertyChangedEventArgs)
		{
			// The argument type is an alias of PropertyChangedEventArgs, so the cast always
			// succeeds. Only the Assigned key triggers a recalculation.
			if (((PropertyChangedEventArgs)propertyChangedEventArgs).PropertyName == Si538xClockInputPLLConfig.Assigned_Key)
				this.OnFreqPlanNeedsCalc("A Clock input's PLL assignment");
		}

		protected override void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			ClockConfig clock = (ClockConfig)sender;
			// The first matching key wins, and the reason text starts with the clock's name. A
			// clock named OUT0 changing frequency gives "OUT0 Frequency". Other keys are ignored.
			if (e.PropertyName == ClockFrequency.Frequency_Key)
				this.OnFreqPlanNeedsCalc(clock.Name + " Frequency");
			else if (e.PropertyName == ClockConfig.Mode_Key)
				this.OnFreqPlanNeedsCalc(clock.Name + " mode");
			else if (e.PropertyName == DesignClockOutputConfig<Si538xDesign, Si538xClockOutputFormat, Si538xPLLID>.PLL_Key)
				this.OnFreqPlanNeedsCalc(clock.Name + "'s PLL assignment");
			else if (e.PropertyName == Si538xClockOutputConfig.N_Divider_Key)
				this.OnFreqPlanNeedsCalc(clock.Name + " N divider");
			else if (e.PropertyName == Si538xClockInputConfig.Gapped_Clock_Key)
				this.OnFreqPlanNeedsCalc(clock.Name + " Genie Clock Input Setting");
		}

		void Handle_ClockOutputFormat_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// The power update runs on every format change, while a recalculation runs only for
			// the mode key. If the sender is not an Si538xClockOutputFormat, the as-cast yields
			// null and reading Output throws.
			OnPowerRelatedNonPlanUpdated();
			if (e.PropertyName == ClockOutputFormat.Mode_Key)
			{
				Si538xClockOutputConfig clock = (sender as Si538xClockOutputFormat).Output;
				OnFreqPlanNeedsCalc(clock.Name + " mode");
			}
		}

		void Handle_PLL_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Si538xPLLConfig pll = ((Si538xPLLConfig)sender);
			// On Si5347, only changes to hitless switching need a new plan.
			if (Arch_ID == Si538xArchID.Si5347)
			{
				if (e.PropertyName == Si538xPLLConfig.Hitless_Switching_Key)
				{
					OnFreqPlanNeedsCalc(pll.User_Name + "'s hitless switching status");
				}
			}
			if (Arch_ID == Si538xArchID.Si5348)
			{
				// On Si5348, only the second PLL in Config.PLLs (index 1) reacts to bandwidth and
				// fastlock-bandwidth changes.
				if (pll == Config.PLLs[1]) //PLL B?
				{
					if (e.PropertyName == Si538xPLLConfig.Bandwith_Key || e.PropertyName == Si538xPLLConfig.Fastlock_Bandwidth_Key)
					{
						OnFreqPlanNeedsCalc(pll.User_Name + " bandwidth");
					}
				}
			}
		}

		#endregion

		protected override void Construct_New_Design()
		{
			// Helpers are made before the config, and corners are defined once the config exists.
			// The planner config comes last.
			Create_Helpers();
			this.Config = new Si538xConfig(this);
			this.Meta.Define_Corners();
			this.Planner_Config = new Si538xPlannerConfig(this);
		}

		protected override FrequencyInputsExpressionEvaluator Create_And_Config_Frequency_Expression_Evaluator()
		{
			return new Si538xFrequencyInputsExpressionEvaluator(this, true);
		}

		protected override void Perform_Post_Deserialize_Tasks()
		{
			// A design saved as Si5335 is loaded as Si5338.
			if (Part_ID == PartID.Si5335)
				Part_ID = PartID.Si5338;

			// Back-references are set before helpers and corners are rebuilt, so those steps see
			// this design.
			Config.Design = this;
			Create_Helpers();
			this.Meta.Define_Corners();
			if (Plan != null) { Plan.Design = this; Plan.Meta = new Si538xFreqPlanMeta(Plan); }

			// A missing revision, or die revision A1, is replaced by the first supported device
			// revision.
			if (Device_Revision == null || Die_Revision == Si538xDieRevision.A1)
			{
				Device_Revision = Supported_Device_Revisions.First();
			}

			if (Config.XA_XB == null)
			{
				Config.XA_XB = new Si538xXAXBConfig(this);
				Config.XA_XB.Set_Defaults();
			}
			else { Config.XA_XB.Post_Deserialize(this); }

			if (Config.Ref != null)
				{ Config.Ref.Post_Deserialize(this); }

			// A zero-delay config is kept only for parts that support it. Otherwise any loaded one
			// is dropped, which also stops its handler being attached later.
			if (Part.Supports_ZDB)
			{
				if (Config.ZDB == null)
				{
					Config.ZDB = new Si538xZDBConfig(this);
				}
				else { Config.ZDB.Post_Deserialize(this); }
			}
			else {
 				Config.ZDB = null;
			}

			Config.Inputs.Post_Deserialize(this);
			Config.Outputs.Post_Deserialize(this);
			Config.PLLs.Set_Design(this);

			// Both phase-delay configs exist for every architecture except Si5347, where they are
			// cleared.
			if (this.Arch_ID != Si538xArchID.Si5347)
			{
				if (Config.Enhanced_Phase_Delay == null)
				{
					Config.Enhanced_Phase_Delay = new Si538xEnhancedPhaseDelayConfig(this);
				}
				else { Config.Enhanced_Phase_Delay.Post_Deserialize(this); }
				if (Config.Phase_Delay == null)
				{
					Config.Phase_Delay = new Si538xPhaseDelayConfig(this);
				}
				else { Config.Phase_Delay.Post_Deserialize(this); }
			}
			else
			{
				Config.Phase_Delay = null;
				Config.Enhanced_Phase_Delay = null;
			}

			// A DCO config is created only when supported. One loaded for an unsupported design is
			// still kept and post-deserialized.
			if (this.Meta.Supports_DCO)
			{
				if (Config.DCO == null)
				{
					Config.DCO = new Si538xDCOConfig(this);
				}
				else { Config.DCO.Post_Deserialize(this); }
			}
			else { if (Config.DCO != null) { Config.DCO.Post_Deserialize(this); } }

			var fw = this.FW as Si5388DesignHelper;
			if (fw != null)
			{
				var m = Config.Si5388;
				// Only an embedded-mode development release that is not a supported embedded
				// release is replaced. The replacement is a new specification copied from the
				// supported release that Choose selects by Version.
				if (m.Firmware_Select_Mode == FWMode.Embedded && 
						!m.Firmware_Release.Is_Supported_Embedded_Release(this) &&
						m.Firmware_Release.Type == Si538xFirmwareType.Development)
				{
					m.Firmware_Embedded_Release = new Si538xFirmwareSpecification(
						(Si538xFirmwareSpecification)fw.Supported_Embedded_Firmware_Releases().Choose(x => x.Version));
				}
			}

			if (this.Si5383 != null)
			{
				if (Config.Si5383 == null)
				{
					Config.Si5383 = new Si5383MCUConfig(this);
				}
				else { Config.Si5383.Post_Deserialize(this); }
				if (Power_Est_Assumptions == null) Power_Est_Assumptions = Power_Helper.Create_Default_Prefs();
				// For Si5383 designs, airflow is forced to low_250_LFPM on every load, overriding
				// any loaded value.
				Power_Est_Assumptions.Airflow = EstimatedPowerAirflow.low_250_LFPM;
			}

			if (this.Si5388 != null)
			{
				Config.Si5388.Post_Deserialize(this);
			}
			
			if (Config.Misc == null) {Config.Misc = new Si538xMiscConfig(this); }
			Config.Misc.Post_Deserialize(this);

			// Default power preferences are filled in only if none were loaded; the Si5383
			// block above fills them in itself before its airflow override.
			if (Power_Est_Assumptions == null) Power_Est_Assumptions = Power_Helper.Create_Default_Prefs();
			if (Plan != null) Plan.Post_Deserialize(this);

			if (Planner_Config == null) Planner_Config = new Si538xPlannerConfig(this);
			Planner_Config.Post_Deserialize(this);

			// The Si539x unlock mode resets to None when unlocking is not allowed at all, or when
			// the stored mode is not allowed.
			if (!Meta.Allow_Si539x_Unlock()) Config.Si539xP_Unlock_Mode = Si539xPUnlockMode.None;
			else if (!Meta.Allow_Si539x_Unlock_Mode(Config.Si539xP_Unlock_Mode)) Config.Si539xP_Unlock_Mode = Si539xPUnlockMode.None;

			if (Meta.Supports_Planner_Priority) {
				// Planner priority is created only if absent, and is cleared when unsupported.
				Config.Planner_Priority ??= new Si538xPlannerPriority();
				Config.Planner_Priority.Post_Deserialize(this);
			}
			else {Config.Planner_Priority = null;}

			if (Meta.Supports_HSW()) {
				if (Config.HSW_Helper == null) { Config.HSW_Helper = new Si538xHitlessSwitchingHelper(this); }
				else { Config.HSW_Helper.Post_Deserialize(this); }
			}
			else {Config.HSW_Helper = null;}
			// The plan summary is rebuilt only after all sub-configs and the plan have been
			// restored.
			Recreate_Plan_Summary();
			Config.Monitor.Design = this;
			Config.Monitor.Post_Deserialize(this);

			Exclude_RevB_Dither_Offset_Error_In_Design_Report = true;

			//Migration
			if (CBPro_Version != null)
			{
				if (CBPro_Version < new Version("2.2.30.0") && Config.ZDB != null)
				{
					if (Config.ZDB.Enable)
					{
						Config.ZDB.Feedback_Clock_Source_Undefined();
					}
				}
			}

			if (FW1pps != null)
			{
				Config.FW1pps.Post_Deserialize(this);
			}
		}//Perform_Post_Deserialize_Tasks

		/// <summary>
		/// The base handlers are attached first. Zero-delay and Ref handlers are attached only when
		/// those configs exist, while XA_XB is always present after loading.
		/// </summary>
		protected override void Wire_Up_To_Design_Events()
		{
			base.Wire_Up_To_Design_Events();
			if (Config.ZDB != null) Config.ZDB.PropertyChanged += Handle_ZDBConfig_PropertyChanged;
			Config.XA_XB.PropertyChanged += Handle_XAXBConfig_PropertyChanged;
			if (Config.Ref != null)
				Config.Ref.PropertyChanged += Handle_RefConfig_PropertyChanged;
			Config.PLLs.ForEach(pll => pll.PLLAssignmentChanged += Clock_output_base_PLLAssignmentChanged);
			Config.PLLs.ForEach(pll => pll.PropertyChanged += Handle_PLL_PropertyChanged);
			// Each output's Format gets the handler, so a format change reaches power and mode
			// handling.
			Config.Outputs.ForEach(clock => clock.Format.PropertyChanged += Handle_ClockOutputFormat_PropertyChanged);
		}

	}//Si538x design

}
