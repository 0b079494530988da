using System;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using Xunit;
using Mode = Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB.OutputClockComponents.ODInputModeType;

namespace Tests
{
	// Si533x family (017 with its legacy planner 009): the PLL divider search.
	public class Si533xTests
	{
		static LegacyRationalFraction F(long hz)
		{
			return new LegacyRationalFraction(hz);
		}

		[Fact]
		public void Fixed_vco_plan_divides_a_fast_input_below_40MHz_and_moves_it_to_the_feedback_pin()
		{
			FreqPlanComponents plan = new FrequencyPlanPLL().FindDividers(F(100000000), new[] { F(100000000), F(25000000) }, false, false);

			// 100 MHz needs P = 4 to reach 25 MHz at the PFD; the VCO is fixed at 2.2 GHz.
			Assert.Equal(F(25000000), plan.pfdInFrac);
			Assert.Equal(F(2200000000), plan.fvcoFrac);
			Assert.Equal(F(88), plan.dividerFBID);
			// Feedback mode: the prescale moves to P1 and the input to the feedback pin.
			Assert.Equal(1, plan.dividerP0);
			Assert.Equal(4, plan.dividerP1);
			Assert.Equal(MuxOutType.DivFbClk, plan.muxOutRef);
			Assert.Equal(InputModeType.CMOS_SSTL_HSTL, plan.inputModeFdbk);
			Assert.Equal(InputModeType.OFF, plan.inputModeClkin);
			Assert.Equal(F(100000000), plan.fdbkFrac);
			Assert.Equal(F(0), plan.finFrac);
			Assert.Equal(F(22), plan.outClks[0].dividerID);
			Assert.Equal(F(88), plan.outClks[1].dividerID);
		}

		[Fact]
		public void Crystal_input_keeps_the_input_on_clkin_and_pass_through_needs_an_equal_frequency()
		{
			FreqPlanComponents plan = new FrequencyPlanPLL().FindDividers(F(25000000), new[] { F(25000000), F(50000000) }, true, true);

			Assert.Equal(1, plan.dividerP0);
			Assert.Equal(MuxOutType.XoClk, plan.muxOutRef);
			Assert.Equal(InputModeType.Crystal, plan.inputModeClkin);
			Assert.Equal(MuxOutType.NoClk, plan.muxOutFb);
			// The output equal to the input bypasses the PLL; the other goes through a multisynth.
			Assert.Equal(Mode.XO, plan.outClks[0].odInputMode);
			Assert.Equal(Mode.IDn, plan.outClks[1].odInputMode);
			Assert.Equal(F(44), plan.outClks[1].dividerID);

			FreqPlanComponents fdbk = new FrequencyPlanPLL().FindDividers(F(25000000), new[] { F(25000000) }, false, true);
			Assert.Equal(Mode.FDBK, fdbk.outClks[0].odInputMode);
			Assert.Equal(MuxOutType.FbClk, fdbk.muxOutRef);
		}

		[Fact]
		public void Slow_outputs_take_the_smallest_output_divider_that_reaches_5MHz()
		{
			FreqPlanComponents plan = new FrequencyPlanPLL().FindDividers(F(25000000), new[] { F(1000000), F(5000000) }, false, false);

			Assert.Equal(8, plan.outClks[0].dividerOD);
			Assert.Equal(F(275), plan.outClks[0].dividerID);
			Assert.Equal(1, plan.outClks[1].dividerOD);
			Assert.Throws<ArgumentOutOfRangeException>(() => FrequencyPlanPLLScan.GetDivider(F(100000)));
		}

		[Fact]
		public void Channel_search_takes_the_largest_even_multiplier_inside_the_vco_range()
		{
			FreqPlanComponents plan = new FrequencyPlanPLL().FindDividers(25000000L, new[] { F(100000000), F(56000000) }, 0);

			// 28 x 100 MHz = 2.8 GHz is the first even multiplier (from 1024 down) within 2.2 to 2.84 GHz.
			Assert.True(plan.usePLL);
			Assert.Equal(F(2800000000), plan.fvcoFrac);
			Assert.Equal(F(28), plan.outClks[0].dividerID);
			Assert.Equal(F(50), plan.outClks[1].dividerID);
			Assert.Equal(2, plan.channelsUsedCount);
			Assert.Equal(F(4), plan.outClks[0].ratioWithFin);

			// 1.5 GHz has no even multiplier in range: an empty plan comes back, not an exception.
			FreqPlanComponents none = new FrequencyPlanPLL().FindDividers(25000000L, new[] { F(1500000000) }, 0);
			Assert.False(none.usePLL);
			Assert.Null(none.fvcoFrac);

			Assert.Throws<ArgumentOutOfRangeException>(() => new FrequencyPlanPLL().FindDividers(25000000L, new[] { F(100000000) }, 1));
			Assert.Throws<ArgumentOutOfRangeException>(() => new FrequencyPlanPLL().FindDividers(25000000L, new[] { F(1), F(2), F(3), F(4), F(5) }, 0));
		}
	}
}
