using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Xunit;

namespace Tests
{
	// Si538x family (026) and the PTP module (037).
	public class Si538xTests
	{
		// The PTP module configuration disables a property while any of its conditions holds
		// (AccuTimeConfigurableProperty, MxxInputPinPriorityList); the conditions are asked again
		// at each query, and a property with none is not disabled.
		[Fact]
		public void PTP_module_property_is_disabled_while_any_of_its_conditions_holds()
		{
			bool gnss_off = false, synce_off = false;
			var conditions = new ConditionalDictionary<string>(ConditionalDictionary<string>.EvaluationStrategy.OneOrMoreTrue);
			conditions.Add("PPS_Input", () => gnss_off);
			conditions.Add("PPS_Input", () => synce_off);

			Assert.False(conditions.Eval_If_Present("PPS_Input"));
			synce_off = true;
			Assert.True(conditions.Eval_If_Present("PPS_Input"));
			Assert.Null(conditions.Eval_If_Present("Holdover_Period"));
		}
	}
}
