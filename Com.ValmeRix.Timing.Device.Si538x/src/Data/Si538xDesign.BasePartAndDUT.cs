/*
 * Builds Si538x base-part designs from a part ID and a grade letter, and supplies the
 * part-specific overrides that a single-device design with a plan needs. Base_Part creates a new
 * design and then applies settings in order: Si5388 mode, grade and pad power, then a default
 * XA/XB mode for parts without embedded references, and last the grade-driven reference settings,
 * which can overwrite that mode. The other members hand work to the solver, PTE export and DUT
 * classes. They also decide which connected DUTs a design may be written to, and render a text
 * summary of the plan-related settings.
 */
using System;
using System.Linq;
using System.Text;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
	public partial class Si538xDesign: SingleDeviceDesignWithPlan<Si538xPartFamilyService, Si538xDesign, Si538xConfig, Si538xDesignMeta, Si538xRegisterMap, Si538xRegmapRevision, Si538xDeviceRevision, Si5380Field, Si538xEstimatedPowerHelper, Si538xEstimatedPowerSet, Si538xFreqPlan, Si538xEasyDUT, Si538xPart, Si538xFreqPlannerPropertyID, Si538xFreqPlannerPropertyOverride, Si538xPlannerConfig, Si538xRegmapSetting, Si538xRegmapRegister> {
		// ---

		public static Si538xDesign Base_Part(PartID part_id, String grade_letter)
		{
			var grade = new{
				WZ = grade_letter
			};

// ---
			var temp = new Si538xDesign(part_id);
			temp.Is_Base_Part = true;

			if (temp.Variant_ID == Si538xVariantID.Si5388) {
				temp.Config.Si5388.Mode = Si5388ModeID.Generic;
				temp.OPN_ID = "5388X-B-P01";

				// A null grade is accepted and gives a not-module-capable part with core pad
				// power. W, Y, C and D are also mapped, and any other letter throws. For example,
				// "C" gives a module-capable part with 3.3 V pad power.
				switch(grade.WZ) {
				case "W":
				case "Y":
					temp.Config.Si5388.Grade = Si5388GradeID.ModuleCapable;
					temp.Config.Misc.Pad_Power_IO = Si538xPadPowerIO.VddCore;
					break;
				case "C":
					temp.Config.Si5388.Grade = Si5388GradeID.ModuleCapable;
					temp.Config.Misc.Pad_Power_IO = Si538xPadPowerIO.V3P3;
					break;
				case null:
					temp.Config.Si5388.Grade = Si5388GradeID.NotModuleCapable;
					temp.Config.Misc.Pad_Power_IO = Si538xPadPowerIO.VddCore;
					break;
				case "D":
					temp.Config.Si5388.Grade = Si5388GradeID.NotModuleCapable;
					temp.Config.Misc.Pad_Power_IO = Si538xPadPowerIO.V3P3;
					break;

				default:
					throw new Exception("Unknown grade for Si5388: " + grade.WZ);
				}
			}

// ---

			if (
				!temp.Part.Supports_Embedded_XAXB
			) {
				// W parts keep the XA/XB mode set by the constructor. Other parts default to a
				// crystal on Si5341 architecture and to an external clock otherwise.
				if (!temp.Meta.Is_W_Part) {
					temp.Config.XA_XB.Mode =
						temp.Arch_ID == Si538xArchID.Si5341 ?
							Si538xXAXBConfig.ModeID.XTAL
						:
							Si538xXAXBConfig.ModeID.ExtClock;
				}
			}

// ---

			var part = Si538xGlobals.Parts[part_id];
			// Both the catalog part and the design's Gen must be Gen3 or later. If only the
			// catalog part is, neither this branch nor the embedded-reference branch runs. The
			// grade entry overwrites the XA/XB mode chosen above, and falls back to ExtClock when
			// it gives no reference mode.
			if (part.Gen_ID >= Si538xGenerationID.Gen3) {
				if (temp.Gen >= Si538xGenerationID.Gen3) {
					var gradeinfo = temp.Part.Grades.FirstOrDefault(
						(t) => t.Grade == grade.WZ
					);

					if (gradeinfo == null) {
						throw new ArgumentException("Device {0} does not have product grade {1}".Formatted(
							part.Name_Base, grade.WZ
						));
					}

					temp.Config.Application_ID = gradeinfo.App_ID;
					temp.Config.XA_XB.Location_ID = gradeinfo.Ref_Loc;

					temp.Config.XA_XB.Reference_ID = gradeinfo.Ref_ID;
					temp.Config.XA_XB.Mode = gradeinfo.Ref_Mode.HasValue ? (Si538xXAXBConfig.ModeID)gradeinfo.Ref_Mode.Value : Si538xXAXBConfig.ModeID.ExtClock;
				}
			}

			else if (part.Supports_Embedded_XAXB) {
				// This branch covers parts before Gen3 with embedded references. "W" selects a
				// custom reference, and any other grade must match the name of a fixed reference
				// or the call throws.
				if (grade.WZ == "W") {
					temp.Config.XA_XB.Reference_ID = Si538xXAXBConfig.ReferenceID.Custom;
				}

				else {
					var reference = temp.Config.XA_XB.Fixed_References().FirstOrDefault(
						(t) => t.Name == grade.WZ
					);

					if (reference == null) {
						throw new ArgumentException(
							("The specified part does not support '-{0}' references").Formatted(grade.WZ)
						);
					};

					temp.Config.XA_XB.Reference_ID = reference.ID;
				}
			}

			if (temp.Part_ID == PartID.Si5392C_ESD) {
				temp.OPN_Revision = 1;
			}

			return temp;
		}

		// ---

		public override IFreqPlanSolver Create_Freq_Plan_Solver()
		{
			return Si538xFreqPlanSolver.Create_Solver(this);
		}

		public override void Export_For_PTE(String outfile)
		{
			Si538xImportExportUtils.Export_To_PTE(this, outfile);
		}

		public override Boolean Is_Device_Compatible_For_DUT_Write(IDUTEVBDeviceAPI api)
		{
			// Si5318_PE boards accept any design regardless of part ID.
			if (api.Board_Type == BoardTypeID.Si5318_PE)
				return true;

			//-- Allow programming V1 support parts on V2
			if (
				(api.Part_ID_Or_Fallback == PartID.Si53304) &&
				(Part_ID == PartID.Si53304_V2)
			)
			 return true;

			// As with Si53304, a V2 design may be written to a DUT that reports the V1 part.
			if (
				(api.Part_ID_Or_Fallback == PartID.Si53318) &&
				(Part_ID == PartID.Si53318_V2)
			)
			return true;

			//-- Allow programming V3 A DUTs with C files
			var dut = api.DUT as Si538xDUT;

			if (
				(Part_ID == PartID.Si5392C_ESD) &&
				(api.Part_ID_Or_Fallback == PartID.Si5392A_ESD) &&
				(dut != null)
			) {
				// The C design is allowed on an A DUT only when the DUT is an Si538xDUT at device
				// revision D.
				if (dut.Device_Revision == Si538xDeviceRevision.D)
					return true;
			}

			// An Si5393A design may be written to a DUT reporting Si5393C.
			if (
				(api.Part_ID_Or_Fallback == PartID.Si5393C) &&
				(Part_ID == PartID.Si5393A)
			) {
				return true;
			}

			//-----

			return Part_ID == api.Part_ID_Or_Fallback;
		}

		public override IOfflineDUT Create_Offline_DUT(IDUT dut)
		{
			// A missing or offline DUT is modelled from the part ID and write die revision. A live
			// DUT is cast, which throws if it is not an Si538xDUT.
			if ((dut == null) || dut.Is_Offline)
				return new Si538xEasyDUT(Part_ID, Die_Revision_For_Write);

			return new Si538xEasyDUT(Part_ID, ((Si538xDUT)dut));
		}


		public override String ToPlanRelatedString()
		{
			var sb = new ManagedStringBuilder();

			if (Meta.Is_XAXB_Used) {
				sb.AppendFormatLine(
					"Ref: {0}",
					Config.XA_XB.Frequency.ToFreqString(RationalFraction.FormatMode.ValueWithUnit, RationalFraction.HOL.High, 16)
				);
			}

			sb.AppendLine(Config.Inputs);
			sb.AppendLine(Config.Outputs);

//--

			if (Arch_ID != Si538xArchID.Si5341) {
				// Multi-PLL devices list each available PLL under its user name, while single-PLL
				// devices report only PLL A. Si5341 architecture adds nothing after the inputs and
				// outputs.
				if (Meta.Num_PLLs_Avail > 1) {
					foreach (var pc in Config.PLLs) {
						if (!pc.Is_Available)
							continue;

						sb.AppendFormatLine("DigitalHoldover: {0}", pc.User_Name);
						sb.AppendFormatLine("HitlessSwitching: {0}", pc.Hitless_Switching);
						sb.AppendFormatLine("HoldoverEnable: {0}", pc.Holdover_Enable);
					}
				}

				else {
					Si538xPLLConfig pc = Config.PLLs[Si538xPLLID.A];
					sb.AppendFormatLine("HitlessSwitching: {0}", pc.Hitless_Switching);
					sb.AppendFormatLine("HoldoverEnable: {0}", pc.Holdover_Enable);
				}
			}
//--

			return sb.ToString();
		}
	}
}
