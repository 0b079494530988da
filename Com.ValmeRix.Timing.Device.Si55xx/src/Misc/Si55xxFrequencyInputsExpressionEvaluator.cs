/*
 * Loads an Si55xx design's input clocks and the chosen outputs into the expression evaluator, and
 * exposes the reference frequency as the constant "XTAL/REFCLK Freq". The shorter constructor
 * passes all of the design's configured outputs.
 */
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
	using System;
	using System.Collections.Generic;
	using System.Xml.Serialization;
	using Com.ValmeRix.Timing.Device.Si55xx.Data;
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.Misc;

	public class Si55xxFrequencyInputsExpressionEvaluator : FrequencyInputsExpressionEvaluator
	{
		private Si55xxDesign						Design;

		public Si55xxFrequencyInputsExpressionEvaluator(Si55xxDesign design, Boolean auto_evaluate_on_frequency_change)
		: this(design, design.Config.Outputs, auto_evaluate_on_frequency_change)
		{
		}

		public Si55xxFrequencyInputsExpressionEvaluator(Si55xxDesign design, IEnumerable<ClockConfig> outputs, Boolean auto_evaluate_on_frequency_change)
		: base(auto_evaluate_on_frequency_change, true)
		{
			this.Design								= design;

			var config								= this.Design.Config;

			this.Add(config.Inputs);
			this.Add(outputs);
		}

		protected override void Before_Calculate()
		{
			// This runs before every calculation, so the constant follows the current reference
			// frequency rather than the one present at construction.
			this.Add_Constant("XTAL/REFCLK Freq", this.Design.Config.Reference.Clock.Frequency);
		}
	}
}
