/*
 * Builds a frequency-inputs expression evaluator for one Si512x design: the constructor stores the
 * design and registers its configured inputs with the base evaluator.
 */
using System.Collections.Generic;
using Com.ValmeRix.Timing.Core.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;

namespace Com.ValmeRix.Timing.Device.Si512x.Misc {
	public class Si512xFrequencyInputsExpressionEvaluator:FrequencyInputsExpressionEvaluator {
		private Si512xDesign _design;
		/// <summary>
		/// Chains to the fuller constructor with null outputs.
		/// </summary>
		public Si512xFrequencyInputsExpressionEvaluator(Si512xDesign design,bool auto_evaluate_on_frequency_change):this(design,null,auto_evaluate_on_frequency_change) { }
		public Si512xFrequencyInputsExpressionEvaluator(Si512xDesign design,IEnumerable<ClockConfig> outputs,bool auto_evaluate_on_frequency_change):base(auto_evaluate_on_frequency_change,true) {
			_design=design;
			// Reads the inputs through the stored design, so design must not be null.
			Add(_design.Config.Inputs);
		}
	}
}
