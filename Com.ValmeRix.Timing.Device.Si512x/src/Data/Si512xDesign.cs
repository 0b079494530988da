/*
 * Models one Si512x-family timing device design: it produces a frequency plan, estimates power,
 * writes registers to a device or an offline register image, and builds text reports. A plan comes
 * from the base solver, or from a crystal search when the design metadata asks for a recommended
 * crystal. That search runs the solver on a clone for each of a fixed list of crystals and keeps
 * the highest-scoring plan. Writes export a register script and play it onto the DUT, holding back
 * the write whose WZ is 5 until the end, then optionally read settings back. Si5097/Si5099 designs
 * written to nonvolatile memory are retargeted to an Si5098 clone, recomputed, and written from
 * that clone.
 */
namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	using AntiDebugging;
	using System;
	using Com.ValmeRix.Timing.Device;
	using Com.ValmeRix.Timing.Device.API;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.IO;
	using Com.ValmeRix.Timing.Device.Logging;
	using Com.ValmeRix.Timing.Device.Misc;
	using Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan;
	using Com.ValmeRix.Timing.Device.Si512x.IO;
	using Com.ValmeRix.Timing.Device.Si512x.Misc;
	using Com.ValmeRix.Timing.Misc;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.IO;
	using System.Linq;
	using System.Reflection;
	using System.Xml.Serialization;
	using ReportBuilder = Com.ValmeRix.Timing.Device.Misc.ManagedStringBuilder;
	using RegisterScriptItem = A.RegisterScriptItem;
	using RegisterEntry = A.RegisterScriptWrite;
	using RegisterScriptItemKind = A.RegisterScriptItem.ScriptCommandType;

	[Serializable, Design] public class Si512xDesign : SingleDeviceDesignWithPlanAndNoPlannerOverrides<Si512xPartFamilyService, Si512xDesign, Si512xConfig, Si512xDesignMeta, Si512xRegisterMap, Si512xRegmapRevision, Si512xDeviceRevision, Si512xField, SimpleEstimatedPowerHelper, Si512xEstimatedPowerSet, Si512xFreqPlan, Si512xEasyDUT, Si512xPart, StandardRegmapSetting, StandardRegmapRegister>, ICloneable
	{
		/// <summary>For serialization use only...</summary>
		public Si512xDesign()
		{
		}

		public Si512xDesign(PartID part_id)
			: base(part_id)
		{
			// Builds the plan summary once the base constructor has set up the design for the
			// given part.
			this.Recreate_Plan_Summary();
		}

		#region ----------------------- ISingleDeviceDesignBase Members -----------------------

		public override Si512xPart Part
		{
			get { return Si512xGlobals.Parts[this.Part_ID]; }
		}

		public override Si512xRegisterMap Reg_Map
		{
			get { return Si512xGlobals.Reg_Map(this.Part_ID); }
		}

		[XmlIgnore]
		public override string Design_ID
		{
			get { return string.Empty; }
			set { }
		}

		public override bool Has_Planner
		{
			get
			{
				return Si512xFreqPlanSolver.Is_Device_Supported(this.Part_ID);
			}
		}

		[XmlIgnore]
		public Si512xDieRevision Die_Revision
		{
			get { return Si512xDieRevision.A0; }
		}

		/// <summary>
		/// Si5097 and Si5099 default to revision B; every other part defaults to A.
		/// Perform_Post_Deserialize_Tasks forces B for the same two parts.
		/// </summary>
		public override Si512xDeviceRevision Default_Device_Revision
		{
			get
			{
				PartID partId = this.Part_ID;
				switch (partId)
				{
					case PartID.Si5097:
					case PartID.Si5099:
						return Si512xDeviceRevision.B;
				}
				return Si512xDeviceRevision.A;
			}
		}

		public override string Part_Package_And_Temp
		{
			get { return "32-lead QFN 5x5"; }
		}

		public override int Current_Version
		{
			get { return 2; }
		}

		public override string Part_Name_Web
		{
			get { return this.Part_Name; }
		}

		public override string Part_Name_Price_Ref_Material
		{
			// Appends "FK" to the part ID's enum name, so PartID.Si5098 gives "Si5098FK".
			get { return this.Part_ID.ToString() + "FK"; }
		}

		/// <summary>
		/// With Recommend_Crystal set, the base planner is bypassed: the crystal search sets Plan
		/// itself, so power is recomputed here against that plan.
		/// </summary>
		public override void Compute_Freq_Plan()
		{
			if (this.Meta.Recommend_Crystal)
			{
				ComputeAndSet_Crystal_And_Write_Registers();
				this.Compute_Power();
			}
			else
				base.Compute_Freq_Plan();
		}

		/// <summary>
		/// Design power is applied only when the EVB is an Si512xCEVB; any other board gets no
		/// pre-write step.
		/// </summary>
		public override void Before_DUT_Write(IDUTEVBDeviceAPI api)
		{
			var usbdevice = api.EVB as Si512xCEVB;
			if (null != usbdevice)
			{
				usbdevice.ApplyDesignPower(this);
			}
		}

		/// <summary>
		/// Pairs with Before_DUT_Write: pins are configured only after the registers are written,
		/// and again only on an Si512xCEVB.
		/// </summary>
		public override void After_DUT_Write(IDUTEVBDeviceAPI api)
		{
			var usbdevice = api.EVB as Si512xCEVB;
			if (usbdevice != null)
			{
				usbdevice.ConfigureDutPins(this);
			}
		}

		public override bool Has_No_Freq_Plan_Inputs_And_Outputs
		{
			get { return !this.Meta.Has_Input_Pin && !this.Meta.Has_Output_Pin; }
		}

		#endregion

		/// <summary>
		/// Copies a plan by serializer round-trip and rebinds it to this design through
		/// Post_Deserialize, so a plan solved on a clone can be attached here.
		/// </summary>
		Si512xFreqPlan Clone_And_Set_Design(Si512xFreqPlan plan)
		{
			Si512xFreqPlan freqPlan = ObjectSerializer.Clone_By_Serializer<Si512xFreqPlan>(plan);
			freqPlan.Post_Deserialize(this);
			return freqPlan;
		}

		protected override int Latest_Freq_Plan_Algo_Version
		{
			get { return Si512xFreqPlanSolver.Version; }
		}

		protected override int Latest_Baseline_Version_Number()
		{
			return Si512xGlobals.Latest_Production_Baseline_ID(this.Part_ID, this.Device_Revision_For_Write);
		}

		protected override Si512xDesign.BaselineScheme Baseline_Method
		{
			get => BaselineScheme.Standard;
		}

		/// <summary>
		/// Builds the default settings set with Version 1. Every setting starts at 0, and only
		/// settings whose Start_Addr is 15 or lower are kept. TRIM_OVRD and LOW_PWR get 1. On an
		/// SI5351G, BUF_IN_RTRM stays 0 and PD_SRC_SEL stays 0. On any other part both are 1.
		/// </summary>
		public override DUTBaseline Baseline()
		{
			DUTBaseline outpt = new DUTBaseline { Settings = new DUTSettingsDictionary(), Version = 1 };

			foreach (var item in Reg_Map.Settings)
			{
				ulong val = 0uL;

				if (item.Name == "TRIM_OVRD")
					val = 1;

				if (item.Name == "LOW_PWR")
					val = 1;

				if (item.Name == "BUF_IN_RTRM")
					val = (ulong)((Part_ID == PartID.SI5351G) ? 0 : 1);

				if ((Part_ID != PartID.SI5351G) && (item.Name == "PD_SRC_SEL"))
					val = 1;

				if (item.Start_Addr <= 15)
					outpt.Settings[item.Name] = val;
			}

			return outpt;
		}

		public override void Write(IDUT dut, DeviceTarget target = DeviceTarget.NonVolatile)
		{
			this.Write(dut, new DesignWriteOptions() { Target = target, Write_Mode = DesignWriteMode.Safe });
		}

		/// <summary>
		/// For a nonvolatile write of an Si5097/Si5099 design, a clone is switched to Si5098, its
		/// plan is recomputed, and the clone is written instead. The recursive call ends because
		/// the clone's part is no longer Si5097/Si5099. Volatile targets and all other parts go
		/// straight to the DUT write.
		/// </summary>
		public override void Write(IDUTEVBDeviceAPI api, DUTWriteValidationMode validation_mode = DUTWriteValidationMode.None, DeviceTarget target = DeviceTarget.NonVolatile)
		{
			if (target == DeviceTarget.NonVolatile)
			{

				if (Part_ID == PartID.Si5097 || Part_ID == PartID.Si5099)
				{
					var designClone = this.Clone();
					designClone.Part_ID = PartID.Si5098;
					// VDDO is assigned from this design explicitly before the clone's plan is
					// recomputed.
					designClone.Config.Misc.VDDO = Config.Misc.VDDO; // copy this!
					designClone.Compute_Freq_Plan();
					designClone.Write(api, validation_mode, target);
					return;
				}
			}

			this.Write(api.DUT, target, validation_mode);
		}

		#region ----------------- private methods -----------------

		protected override Com.ValmeRix.Timing.Device.Misc.FrequencyInputsExpressionEvaluator Create_And_Config_Frequency_Expression_Evaluator()
		{
			return new Si512xFrequencyInputsExpressionEvaluator(this, true);
		}

		protected override DesignCheckResult Do_Check(bool ignore_incomplete_data_entry, bool ignore_plan_state)
		{
			return base.Do_Check(ignore_incomplete_data_entry, ignore_plan_state);
		}

		public override IFreqPlanSolver Create_Freq_Plan_Solver()
		{
			return Si512xFreqPlanSolver.Create_Solver(this);
		}

		protected override IEstimatedPowerSet Do_Compute_Power()
		{
			return new Si512xEstimatedPowerSet(Si512xEstimatedPowerCalculator.Calculate(this));
		}

		public override void Export_For_PTE(string outfile)
		{
			Si512xImportExportUtils.Export_To_PTE(this, outfile);
		}

		/// <summary>
		/// A missing or offline DUT yields a blank image at Die_Revision, which is always A0. A
		/// live DUT must be an Si512xDUT, or the cast throws InvalidCastException.
		/// </summary>
		public override IOfflineDUT Create_Offline_DUT(IDUT dut)
		{
			if (dut == null || dut.Is_Offline)
				return new Si512xEasyDUT(Part_ID, Die_Revision);
			return new Si512xEasyDUT(Part_ID, (Si512xDUT)dut);
		}

		public override string ToPlanRelatedString()
		{
			var sb = new ReportBuilder();
			sb.AppendLine(StringDecoder.GetString(12168), Config.Inputs);
			sb.AppendLine(StringDecoder.GetString(12168), Config.Outputs);
			return sb.ToString();
		}

		public override string ToString()
		{
			var sb = new ReportBuilder();
			sb.AppendLine(StringDecoder.GetString(16715));
			// Each input gets a frequency line when it is part of the plan. A second line shows
			// the user-entered expression when it differs from the fractional form. Inputs outside
			// the plan get a single line with only their name.
			foreach (Si512xClockInputConfig input in Config.Inputs)
			{
				if (input.Include_In_Freq_Plan)
				{
					sb.AppendLine(StringDecoder.GetString(16730), input.Name, Format_Freq(input));
					if (input.Frequency_User_Is_Expression_Different_Than_Frac_Representation)
						sb.AppendLine(StringDecoder.GetString(16747), "", input.Frequency_User);
				}
				else
				{
					sb.AppendLine(StringDecoder.GetString(16768), input.Name);
				}
			}

			sb.AppendLine(StringDecoder.GetString(16793));
			foreach (Si512xIOPin pin in Config.IO_Pins)
			{
				sb.AppendLine(StringDecoder.GetString(16810), pin);
			}

			if (Meta.Is_SSON_Enabled() || Meta.Is_SS_Enabled())
			{
				sb.AppendLine(StringDecoder.GetString(16817));
				sb.AppendLine(Meta.Is_SS_Enabled() ? StringDecoder.GetString(16889) : StringDecoder.GetString(16852));
				sb.AppendLine(StringDecoder.GetString(16916), Si512xSpreadSpectrumModulation.Modulation_Type_To_String(Config.Misc.Spread_Spectrum_Modulation_Type));
			}
			return sb.ToString();
		}

		protected override void Add_After_Plan_In_Detailed_String(ReportBuilder sb, DesignTextReportOpts opts)
		{
			if (Plan != null && !Plan.Has_Error)
			{
				if (Plan.Power != null)
				{
					sb.AppendLine(StringDecoder.GetString(16953));
					sb.AppendLine(StringDecoder.GetString(16984));
					sb.AppendLine(Plan.Power.Text_Report());
				}
			}
		}

		/// <summary>
		/// When AppInfo.CZ(FeatureFlag.Internal) is false, settings are left out of the base report
		/// and nothing is appended. Otherwise a register and setting dump is appended. It comes
		/// from an offline DUT that is seeded with Baseline() and then has this design written over
		/// it. If building the dump throws, the base report is returned without it.
		/// </summary>
		public override string ToDetailedString(DesignTextReportOpts opts)
		{
			if (!AppInfo.CZ(FeatureFlag.Internal))
				opts.Include_Settings = false;

			string report = base.ToDetailedString(opts);

			if (AppInfo.CZ(FeatureFlag.Internal))
			{
				var sb = new ReportBuilder();
				sb.AppendLine();
				sb.AppendLine(StringDecoder.GetString(17015));
				sb.AppendLine(StringDecoder.GetString(17034));
				try
				{
					var edut = new Si512xEasyDUT(Part_ID);
					foreach (KeyValuePair<string, ulong> setting in Baseline().Settings)
					{
						edut.Set(setting.Key, setting.Value);
					}
					Write((IOfflineDUT)edut);
					Si512xImportExportUtils.Add_Register_And_Setting_Dump_To_PTE_NVM(sb, edut);
				}
				catch (Exception)
				{
					return report;
				}
				report = report + sb.ToString();
			}
			return report;
		}

		/// <summary>
		/// An Si5098 board also accepts Si5097 and Si5099 designs, matching the retargeting done in
		/// Write; otherwise the part IDs must be equal.
		/// </summary>
		public override bool Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
		{
			if (Part.ID == api.Part_ID_Or_Fallback)
				return true;

			if (api.Part_ID_Or_Fallback == PartID.Si5098)
				return Part.ID == PartID.Si5097 || Part.ID == PartID.Si5099;

			return false;
		}

		/// <summary>
		/// Exports the full register script in address order, including internal settings and
		/// config-load writes. Every item whose WZ is not 5 is played in script order. The first
		/// item whose WZ is 5 supplies the value for a final Write_Register(5u, …), so that write
		/// always lands last. If no item has WZ 5, First throws InvalidOperationException. The
		/// finally block ends the logger batch on every path, including exceptions.
		/// </summary>
		protected override void Write_All_Registers(IDUT dut, DeviceTarget target, DUTWriteValidationMode validation_mode)
		{
			TimingLogger.OnStartBatchProcess(LogSource.Device, dut.USB, false, StringDecoder.GetString(17206));
			try
			{
				var options = new DUTRegisterExportOptions()
				{
					Target = target,
					Settings_Order = DUTSettingOrder.ByAddress,
					Include_Internal = true,
					Mode = ExportRegistersModeID.Full,
					Exclude_Settings_Not_Written_And_Marked_Hide_From_Customer = false,
					Include_Config_Load_Writes = true,
					DUT = dut
				};
				Adjust_Write_Design_Export_Options(dut, options);
				DUTRegistersAndSettingsExport export = Export_Registers_And_Settings(options);

				TimingLogger.OnProgressBarStart(LogSource.Device, dut.USB, 0, export.Register_Script.Count, StringDecoder.GetString(17237));
				int count = 0;
				foreach (RegisterScriptItem item in export.Register_Script)
				{
					if (((RegisterEntry)item).WZ != 5u)
					{
						// count rises for every played item, but the bar moves only on multiples
						// of 5 whose item is a Write. So the 5th, 10th, … items update it only
						// when their AZ is Write.
						if (++count % 5 == 0 && item.AZ == RegisterScriptItemKind.Write)
							TimingLogger.OnProgressBarUpdate(dut.USB, count, MessageFormatter.Format(StringDecoder.GetString(17280), ((RegisterEntry)item).WZ));
						dut.Process_Register_Script_Item(item);
					}
				}

				dut.Write_Register(5u, ((RegisterEntry)export.Register_Script.First(entry => ((RegisterEntry)entry).WZ == 5u)).ZZ);

				// Full validation reads back every exported setting. The first mismatch throws a
				// ParseException carrying the name, the expected value and the value read. The
				// method then returns, so Quick is not run as well.
				if (validation_mode == DUTWriteValidationMode.Full)
				{
					TimingLogger.OnProgressBarStart(LogSource.Device, dut.USB, 0, export.Settings.Count, StringDecoder.GetString(17311));
					for (int i = 0; i < export.Settings.Count; i++)
					{
						DUTSetting setting = export.Settings[i];
						ulong readBack = dut.Read_Setting(setting.Name);
						if (readBack != setting.Value)
							throw new ParseException(StringDecoder.GetString(17352), setting.Customer_Or_Engineering_Name, setting.Value, readBack);
						if (i % 5 == 0)
							TimingLogger.OnProgressBarUpdate(dut.USB, i, StringDecoder.GetString(17574));
					}
					return;
				}

				// Quick validation samples about ten settings. With 25 settings, step is 25/10 =
				// 2, which reads indices 0, 2, … 24 (13 reads). With fewer than 10 settings, step
				// is clamped to 1, so all of them are read.
				if (validation_mode == DUTWriteValidationMode.Quick)
				{
					int step = Math.Max(1, export.Settings.Count / 10);
					for (int i = 0; i < export.Settings.Count; i += step)
					{
						DUTSetting setting = export.Settings[i];
						if (dut.Read_Setting(setting.Name) != setting.Value)
							throw new Exception(StringDecoder.GetString(17607));
					}
				}
			}
			finally
			{
				TimingLogger.OnEndBatchProcess(dut.USB);
			}
		}

		/// <summary>
		/// Config is written in a fixed order: misc settings first, then inputs, then outputs.
		/// </summary>
		protected override void Do_Write_Config(Si512xEasyDUT edut)
		{
			Config.Misc.Write(edut);
			Config.Inputs.Write(edut);
			Config.Outputs.Write(edut);
		}

		protected override void Do_Write_Plan(Si512xEasyDUT edut)
		{
			Plan.Write(edut);
		}

		protected override void Do_Write_Plan_Related_Only(Si512xEasyDUT edut)
		{
			Do_Write_Plan(edut);
		}

		#region Compuatational methods 2

		/// <summary>
		/// Figures out the best crystal and then sets the freq plan accordingly
		/// </summary>
		private void ComputeAndSet_Crystal_And_Write_Registers()
		{
			var crystalsToTest = new RationalFraction[]
			{
				RationalFraction.OA(12e6),
				RationalFraction.OA(14.31818e6),
				RationalFraction.OA(16.3676e6),
				RationalFraction.OA(16.384e6),
				RationalFraction.OA(16e6),
				RationalFraction.OA(18.432e6),
				RationalFraction.OA(19.2e6),
				RationalFraction.OA(20e6),
				RationalFraction.OA(22.1184e6),
				RationalFraction.OA(24.576e6),
				RationalFraction.OA(24e6),
				RationalFraction.OA(25e6),
				RationalFraction.OA(26e6),
				RationalFraction.OA(27.12e6),
				RationalFraction.OA(27e6),
				RationalFraction.OA(28.63636e6),
				RationalFraction.OA(30e6),
				RationalFraction.OA(32e6),
				RationalFraction.OA(33.8688e6),
				RationalFraction.OA(36e6),
				RationalFraction.OA(37.4e6),
				RationalFraction.OA(38.4e6),
				RationalFraction.OA(40e6),
				RationalFraction.OA(44e6),
				RationalFraction.OA(48e6)
			};

			CrystalPlanCandidate designBest = null;
			Si512xDesign designClone = (Si512xDesign)this.Clone();

			foreach (RationalFraction crystal in crystalsToTest)
			{
				designClone.Config.Inputs["SRC[1:0]"].Input_Mode = Si512xClockInputConfig.Si512xClockInputMode.CLK_In;
				designClone.Config.Inputs["SRC[1:0]"].Frequency = crystal;
				Si512xFreqPlanSolver solver = Si512xFreqPlanSolver.Create_Solver(designClone);
				try
				{
					solver.Solve();
					designClone.Plan = solver.Solution;
				}
				catch (Exception)
				{
					continue;
				}
				if (designBest != null)
				{
					if (designClone.Plan.Score <= designBest.Plan.Score)
						continue;
				}
				designBest = new CrystalPlanCandidate()
				{
					Crystal = crystal,
					Plan = designClone.Plan
				};
				if (solver.Is_Best_Plan)
					break;
			}

			if (designBest == null)
			{
				this.Plan = new Si512xFreqPlan(this);
				Plan.Recommended_Crystal = null;
				Plan.Recommend_Successful = false;
				Plan.Error = MessageFormatter.Format("No legal Frequency Plan");
				return;
			}

			this.Plan = Clone_And_Set_Design(designBest.Plan);
			Plan.Recommend_Successful = true;
			Plan.Recommended_Crystal = Is_Ready_To_Calculate_Plan() ? designBest.Crystal : null;
		}

		#endregion

		#endregion

		#region ------------------ private fields and methods ------------------

		/// <summary>
		/// Requests a recalculation only for the one property name the comparison matches; other
		/// input property changes are ignored.
		/// </summary>
		void Inputs_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == StringDecoder.GetString(15728))
			{
				OnFreqPlanNeedsCalc("xo freq changed, please recalc");
			}
		}

		/// <summary>
		/// Pin function changes and read-back changes each request a recalculation, with the pin
		/// number in the message.
		/// </summary>
		private void Pins_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var pin = (Si512xIOPin)sender;

			if (e.PropertyName == "Export_Pin")
			{
				OnFreqPlanNeedsCalc("Pin Function change to {0}", pin.Pin_Number);
				return;
			}


			if (e.PropertyName == "Read_Back")
			{
				OnFreqPlanNeedsCalc("Read Back change on {0}", pin.Pin_Number);
			}
		}

		/// <summary>
		/// Only the spread-spectrum modulation and SSC-enabled properties trigger a recalculation.
		/// </summary>
		private void Misc_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (e.PropertyName == Si512xMiscConfig.Spread_Spectrum_Modulation_Key || e.PropertyName == Si512xMiscConfig.SSC_Enabled_Key)
			{
				OnFreqPlanNeedsCalc("Spread spectrum feature changed, likely need to recalc");
				return;
			}
		}

		/// <summary>
		/// Checks run in priority order, and the first match returns. An invalid clock frequency
		/// requests a recalculation whatever property changed. A mode change comes next, then the
		/// input-specific rules. For inputs, a frequency change requests recalculation immediately
		/// when not recommending a crystal. Turning Recommend_Crystal on requests one. Any other
		/// change on a CLK_In input also requests one. For non-input clocks, only a Frequency
		/// change counts, and it also sets Plan_Needs_Calc_Due_To_Config_Change.
		/// </summary>
		protected override void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			var c = (ClockConfig)sender;

			if (!c.Is_Freq_Valid)
			{
				OnFreqPlanNeedsCalc("please re-calc, there is at least one invalid clock on this design");
				return;
			}

			if (e.PropertyName == ClockConfig.Mode_Key)
			{
				OnFreqPlanNeedsCalc(c.Name + " Mode change might require freq plan recalc");
				return;
			}


			var co = sender as Si512xClockInputConfig;
			if (co != null)
			{
				if (e.PropertyName == ClockFrequency.Frequency_Key || e.PropertyName == ClockFrequency.Frequency_User_Key)
				{
					if (!co.Recommend_Crystal)
					{
						OnFreqPlanNeedsCalc("re-calc, there may be a clock or input change that might cause a change in recommended crystal frequency");
						return;
					}
				}
				if (e.PropertyName == Si512xClockInputConfig.Recommend_Crystal_Key)
				{
					if (co.Recommend_Crystal)
					{
						OnFreqPlanNeedsCalc("The design is now using the recommended crystal, please recalculate the plan to optimize frequency");
						return;
					}
				}

				if (co.Input_Mode == Si512xClockInputConfig.Si512xClockInputMode.CLK_In)
				{
					OnFreqPlanNeedsCalc("re-calc, there may be a clock or input change that might cause a change in recommended crystal frequency");
					return;

				}
			}
			else
			{
				if (e.PropertyName == ClockFrequency.Frequency_Key)
				{
					Plan_Needs_Calc_Due_To_Config_Change = true;
					OnFreqPlanNeedsCalc(c.Name + " Frequency change might cause a change in recommended crystal frequency");
					return;

				}
			}
		}

		protected override void Construct_New_Design()
		{
			Construct_Meta_And_Power_Helper();
			Config = new Si512xConfig(this);
		}

		/// <summary>
		/// The power helper reports only total power. It uses a single no-airflow case, with Ta and
		/// VDD not configurable. It is rebuilt together with Meta both on new construction and
		/// after deserialization.
		/// </summary>
		private void Construct_Meta_And_Power_Helper()
		{
			Meta = new Si512xDesignMeta(this);

			Com.ValmeRix.Timing.Device.Misc.SimpleEstimatedPowerHelper.EstimateSupport s = new SimpleEstimatedPowerHelper.EstimateSupport();
			s.Total_Power = true;
			s.On_Chip_Power = false;
			s.Tj = false;
			s.JEDEC_Airflows = new EstimatedPowerAirflow[] { EstimatedPowerAirflow.None };
			s.Configurable_Ta = false;
			s.Configurable_VDD = EstimatedPowerConfigurability.IsNotConfigurable;

			this.Power_Helper = new SimpleEstimatedPowerHelper(this, s);
		}

		/// <summary>
		/// Order matters here. Config gets its Design back-reference before its own
		/// post-deserialize. Meta and the power helper are rebuilt before the inputs, outputs, pins
		/// and misc sections are restored. Any plan is rebound to this design, and the plan summary
		/// is rebuilt last.
		/// </summary>
		protected override void Perform_Post_Deserialize_Tasks()
		{
			Config.Design = this;
			Config.Post_Deserialize(this);

			Construct_Meta_And_Power_Helper();

			Config.Inputs.Post_Deserialize(this);
			Config.Outputs.Post_Deserialize(this);
			Config.IO_Pins.Post_Deserialize(this);
			Config.Misc.VY(this);

			if (Plan != null)
				Plan.Post_Deserialize(this);

			if (this.Part_ID == PartID.Si5097 || this.Part_ID == PartID.Si5099)
				this.Device_Revision = Si512xDeviceRevision.B;

			Recreate_Plan_Summary();
		}

		/// <summary>
		/// Opens the embedded resource named "Si512x Locked Defaults/&lt;part ID&gt;.xml" from this
		/// assembly, for example ".../Si5098.xml".
		/// </summary>
		protected override Stream XML_Stream_For_Baseline_Via_Single_Part_Archive()
		{
			var idAsStr = Part_ID.ToString();
			var referencedAssembly = Assembly.GetExecutingAssembly();
			return ObjectSerializer.Open_Resource(referencedAssembly, "Si512x" + @" Locked Defaults/" + idAsStr + ".xml");
		}

		#endregion

		/// <summary>
		/// Pairs a tried crystal frequency with the plan solved for it, so the best result survives
		/// later tries on the shared clone.
		/// </summary>
		private class CrystalPlanCandidate
		{
			public RationalFraction Crystal { get; set; }

			public Si512xFreqPlan Plan { get; set; }
		}
	}
}
