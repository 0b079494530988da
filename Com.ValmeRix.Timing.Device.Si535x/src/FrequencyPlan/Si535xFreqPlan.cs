/*
 * Frequency plan for the Si535x that holds the PLL plans, writes them to a device object and
 * checks their values against fixed ranges. The constructor keeps only the PLLs that are not null
 * and joins the known errors into one Error string. Write applies each distinct PLL input once,
 * then applies each PLL while taking the spread spectrum settings from the last PLL that has that
 * feature. It then writes or disables spread spectrum. After loading, Post_Deserialize must run to
 * set Design and link each PLL back to this plan.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Misc;
using NativeInterop;

using IReportContext = A.WXK;
namespace Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan
{
	[Serializable, DesignMarker]
	public class Si535xFreqPlan : FreqPlan<Si535xDesign, EstimatedPowerSet, Si535xEasyDUT>
	{
		public List<Si535xFreqPlanPLL> PLLs;

		/// <summary>
		/// Used for serialization: Design stays null and PLLs starts empty until the data is filled
		/// in and Post_Deserialize runs.
		/// </summary>
		public Si535xFreqPlan() : this(null, null, null, null) { }

		public Si535xFreqPlan(Si535xDesign design, Si535xFreqPlanPLL pll_a, Si535xFreqPlanPLL pll_b, IEnumerable<String> known_errors)
		{
			Design = design;
			// Null PLLs are dropped, so PLLs holds zero, one or two entries, in A then B order.
			IEnumerable<Si535xFreqPlanPLL> seed = (new Si535xFreqPlanPLL[] { pll_a, pll_b }).Where((Si535xFreqPlanPLL Si535xFreqPlanPLL) => Si535xFreqPlanPLL != null);
			PLLs = new List<Si535xFreqPlanPLL>(seed);
			Error = TextJoiner.Join(CollectionChecks.OrEmpty(known_errors, false), StringTable.GetString(12028));
		}

		public override Int32 Planner_Version
		{
			get
			{
				return Si535xFreqPlanSolver.Version;
			}
		}

		public override void Write(Si535xEasyDUT edut)
		{
			// Distinct applies an input only once when both PLLs share it, with sameness judged by
			// the input type's equality.
			foreach (Si535xFreqPlanInput Si535xFreqPlanInput in (from Si535xFreqPlanPLL in PLLs
																 select Si535xFreqPlanPLL.Input).Distinct<Si535xFreqPlanInput>())
			{
				Si535xFreqPlanInput.ApplyToDut(edut);
			}
			// If no PLL has spread spectrum, these defaults apply: mode None and zero for both
			// fractions.
			SpreadSpectrumMode spreadSpectrumMode = SpreadSpectrumMode.None;
			RationalFraction rationalFraction = RationalFraction.OA(0);
			RationalFraction rationalFraction2 = RationalFraction.OA(0);
			foreach (Si535xFreqPlanPLL Si535xFreqPlanPLL in PLLs)
			{
				Si535xFreqPlanPLL.ApplyToDevice(edut, false);
				// When both PLLs have spread spectrum, the later one in PLLs wins, because each
				// match overwrites all three values.
				if ((Si535xFreqPlanPLL.Enabled_Features & ClockOutputFeature.SpreadSpectrum) != 0)
				{
					spreadSpectrumMode = base.Design.Config.Spread_Spectrum_Mode;
					rationalFraction = Si535xFreqPlanPLL.Input.PhaseDetectorFrequency;
					rationalFraction2 = Si535xFreqPlanPLL.MDivider;
				}
				if (!base.Design.Is_5350)
				{
					// On parts other than the 5350, the LOL reset flag for this PLL is passed true
					// when its output list is null or empty.
					edut.Set_Dis_Reset_LOL(Si535xFreqPlanPLL.Normalized_Identifier, CollectionChecks.IsNullOrEmpty(Si535xFreqPlanPLL.Outputs, false));
				}
			}
			// flag is set when spread spectrum enable is a pin-controlled function; either this or
			// the configured feature causes the settings to be written.
			Boolean flag = (base.Design.Config.Pin_Controlled_Functions & PinControlledFunction.Enable_Spread_Spectrum) != 0;
			if (flag || base.Design.Config.Spread_Spectrum_Feature_Enabled)
			{
				edut.Set_Spread_Spectrum(spreadSpectrumMode, rationalFraction, rationalFraction2, base.Design.Config.Spread_Spectrum_Amplitude, flag);
				// SSC_EN is also set to 1 only for an online 5350 with pin-controlled spread
				// spectrum and SSEN asserted.
				if (flag && base.Design.Target == DeviceTarget.Online && base.Design.Is_5350 && base.Design.Config.Misc.SSEN_Asserted)
				{
					edut.Set(Si535xField.SSC_EN, 1uL);
					return;
				}
			}
			else
			{
				// With neither pin control nor the feature on, spread spectrum is turned off.
				edut.Set_Spread_Spectrum_Enable(false);
			}
		}

		public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry)
		{
			return new DesignCheckResult();
		}

		public override String ToString(IReportContext include_protected)
		{
			IReportWriter report = new IReportWriter();
			foreach (Si535xFreqPlanPLL Si535xFreqPlanPLL in PLLs)
			{
				Si535xFreqPlanPLL.WriteReport(report, 0, include_protected);
			}
			return report.ToString();
		}

		public override void Post_Deserialize(Si535xDesign design)
		{
			// XML does not restore Design, so it is set here before each PLL is linked back to
			// this plan.
			Design = design;
			foreach (Si535xFreqPlanPLL Si535xFreqPlanPLL in PLLs)
			{
				Si535xFreqPlanPLL.SetPlan(this);
			}
		}

		internal void ValidateAll(ICollection<String> errors)
		{
			foreach (Si535xFreqPlanPLL Si535xFreqPlanPLL in PLLs)
			{
				ValidatePll(Si535xFreqPlanPLL, errors);
			}
		}

		internal void ValidatePll(Si535xFreqPlanPLL pll, ICollection<String> errors)
		{
			// A PLL with no outputs is skipped, so its VCO, M divider and input are not checked.
			if (Enumerable.Any<Si535xFreqPlanOutput>(pll.Outputs))
			{
				String text = String.Format(StringTable.GetString(11950), pll.Identifier);
				// Each range check passes the lower bound, the value and the upper bound in that
				// order, with a label that names the PLL.
				Si535xUtils.ValidateValueInRange<RationalFraction>(text + StringTable.GetString(6014), Si535xGlobals.VcoMinFrequency, pll.Fvco, Si535xGlobals.VcoMaxFrequency, errors);
				Si535xUtils.ValidateValueInRange<RationalFraction>(text + StringTable.GetString(11971), Si535xGlobals.Fraction15, pll.MDivider, Si535xGlobals.Fraction90, errors);
				ValidateInput(pll.Input, errors);
				foreach (Si535xFreqPlanOutput Si535xFreqPlanOutput in pll.Outputs)
				{
					ValidateOutput(Si535xFreqPlanOutput, errors);
				}
			}
		}

		internal void ValidateInput(Si535xFreqPlanInput input, ICollection<String> errors)
		{
			// Checks the phase detector frequency between the bounds Frequency10MHz and
			// Frequency40MHz, with a label built from the input index.
			Si535xUtils.ValidateValueInRange<RationalFraction>(String.Format(StringTable.GetString(11974), input.Index) + StringTable.GetString(11991), Si535xGlobals.Frequency10MHz, input.PhaseDetectorFrequency, Si535xGlobals.Frequency40MHz, errors);
			Si535xUtils.ValidateOutputIndex(input.Exponent_P, errors);
		}

		internal void ValidateOutput(Si535xFreqPlanOutput output, ICollection<String> errors)
		{
			Si535xUtils.ValidateValueInRange<RationalFraction>(String.Format(StringTable.GetString(12000), output.Index) + StringTable.GetString(12019), Si535xGlobals.LowFrequencyLimit, output.Frequency, Si535xGlobals.Frequency200MHz, errors);
			Si535xUtils.ValidateSpreadFraction(output.N, output.Requires_Even_Integer_N_Divider, errors);
			Si535xUtils.ValidateDividerByte(output.Exponent_R, errors);
		}

		protected override Si535xEasyDUT Create_Offline_DUT()
		{
			// Builds the offline device model for the design's part ID, with the package fixed at
			// QFN_20.
			return new Si535xEasyDUT(base.Design.Part_ID, Si535xPackageType.QFN_20);
		}
	}
}
