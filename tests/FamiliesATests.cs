using System;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Xunit;

namespace Tests
{
	// The device families 018 (Si5332), 020 (Si535x) and 023 (Si55xx).
	public class FamiliesATests
	{
		// Si55xx plans in the maker's Python planner, which this installation lacks: the part's
		// planner server, when it starts, reports the planner missing instead of planning.
		[Fact]
		public void Si55xx_planner_server_start_reports_the_planner_missing()
		{
			Assert.Throws<PlannerNotAvailableException>(() => new Si55xxPlannerServerStarter().Start());
		}

		// Starts the part's planner server the way its engine does (CrossProcessSingleton.Initialize).
		class Si55xxPlannerServerStarter : Si55xxPyCrossProcessSingleton
		{
			public void Start()
			{
				Initialize("FamiliesATests-" + Guid.NewGuid(), null);
			}
		}
	}
}
