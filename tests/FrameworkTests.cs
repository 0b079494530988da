using System;
using System.Collections.Generic;
using System.Linq;
using A;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.SiMock1.IO;
using Com.ValmeRix.Timing.Misc;
using Xunit;
using PTP = Com.ValmeRix.Timing.Device.PTPModule.Data;

namespace Tests
{
	// The device framework (007): the frequency rules the families' planners and designs rest on.
	public class FrameworkTests
	{
		static RationalFraction MHz(long n, long d = 1) { return new RationalFraction(n * 1000000L, d); }

		[Fact]
		public void D1_input_frequency_expressions_evaluate_exactly_with_references()
		{
			var apr = new FrequencyExpressionEvaluator(false);
			apr.Set_Reference_Value("FIN", MHz(25));
			apr.Expression = "<FIN> * 3 / 2 + 10^6";
			Assert.Equal(MHz(77, 2), apr.Calculate());
			apr.Expression = "1/3*3";
			Assert.Equal(new RationalFraction(1L, 1L), apr.Calculate());
			apr.Expression = "2 * (1.5 - 0.25)";
			Assert.Equal(new RationalFraction(5L, 2L), apr.Calculate());
			apr.Expression = "10^-3";
			Assert.Equal(new RationalFraction(1L, 1000L), apr.Calculate());

			// a clock that names an unknown clock, an unclosed bracket, division by zero
			apr.Expression = "<FOUT> * 2";
			Assert.Throws<KeyNotFoundException>(() => apr.Calculate());
			apr.Expression = "(1 + 2";
			Assert.Throws<FormatException>(() => apr.Calculate());
			apr.Expression = "5 / (2 - 2)";
			Assert.Throws<DivideByZeroException>(() => apr.Calculate());
		}

		class Fixed_Clock : Com.ValmeRix.Timing.Device.Data.ClockFrequency
		{
			public Fixed_Clock() : base(MHz(25), "") { }
			public override IEnumerable<RationalFraction> Fixed_Frequencies { get { return new[] { MHz(25) }; } }
		}

		// An expression sees a clock fixed from its list and a named constant, and an Auto clock does not stall the pass.
		[Fact]
		public void D1_input_expressions_see_fixed_clocks_and_constants_beside_an_auto_clock()
		{
			var ev = new FrequencyInputsExpressionEvaluator(false);
			var output = new Com.ValmeRix.Timing.Device.Data.ClockFrequency();
			ev.Add("IN0", new Fixed_Clock());
			ev.Add("OUT0", output);
			ev.Add("OUT1", new Com.ValmeRix.Timing.Device.Data.ClockConfig { Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Auto });
			ev.Add_Constant("Pdivf", MHz(50));
			output.Frequency_User = "<IN0> * 2 + <Pdivf>";
			ev.Calculate();
			Assert.Equal(MHz(100), output.Frequency);
		}

		[Fact]
		public void D1_common_phase_detector_frequencies_of_the_inputs()
		{
			// 25 MHz and 10 MHz share 5 MHz, and every 5 MHz / k inside 1..6 MHz
			var q = MultipleFinder.Find_Common_Quotients(new List<RationalFraction> { MHz(25), MHz(10) }, MHz(1), MHz(6));
			Assert.Equal(5, q.Count);
			Assert.Equal(new[] { MHz(1), MHz(5, 4), MHz(5, 3), MHz(5, 2), MHz(5) }, q.Enumerate(FidSolveOrder.Increasing).ToArray());
			Assert.Equal(MHz(5), q.Enumerate(FidSolveOrder.Descending).First());

			// no common quotient inside the range: the planners refuse the inputs on WZ == 0
			var none = MultipleFinder.Find_Common_Quotients(new List<RationalFraction> { MHz(25), MHz(10) }, MHz(6), MHz(7));
			Assert.Equal(0, none.WZ);
			Assert.Empty(none.At(FidSolveOrder.Increasing));
		}

		[Fact]
		public void D1_common_multiples_of_two_outputs_follow_the_solve_order_and_test()
		{
			// 100 MHz and 125 MHz meet every 500 MHz; between 1 and 2 GHz at 1, 1.5 and 2 GHz
			var lowest_first = MultipleFinder.Find_Range_Multiples(MHz(100), MHz(125), MHz(1000), MHz(2000), 1, -1, FidSolveOrder.FindLeastCommonMultiple, null).Select(m => m.Multiple).ToArray();
			Assert.Equal(new[] { MHz(1000), MHz(1500), MHz(2000) }, lowest_first);
			var highest_first = MultipleFinder.Find_Range_Multiples(MHz(100), MHz(125), MHz(1000), MHz(2000), 1, 1, FidSolveOrder.Max, null).Single();
			Assert.Equal(MHz(2000), highest_first.Multiple);
			var tested = MultipleFinder.Find_Range_Multiples(MHz(100), MHz(125), MHz(1000), MHz(2000), 1, -1, FidSolveOrder.Min, m => m != MHz(1500)).Select(m => m.Multiple).ToArray();
			Assert.Equal(new[] { MHz(1000), MHz(2000) }, tested);
		}

		[Fact]
		public void D1_common_multiples_stay_inside_the_range_when_none_fits()
		{
			// 3 MHz and 2 MHz first meet at 6 MHz, and no multiple of 3 MHz lies in 4..5 MHz
			Assert.Empty(MultipleFinder.Find_Range_Multiples(MHz(3), MHz(2), MHz(4), MHz(5), 1, -1, FidSolveOrder.FindLeastCommonMultiple, null));
		}

		[Fact]
		public void Protected_plan_content_stays_locked_without_an_unlocked_build()
		{
			FeatureLocker.ClearBuild();
			Assert.False(ProtectedContentHelper.Is_Included(WXK.Can_Read));
			Assert.False(ZRL.CZ(WXK.Can_Write));
			Assert.False(FeatureLocker.SelectBuild("no such build"));
			Assert.False(ZRL.CZ(WXK.Debug));
			Assert.Equal("", ZRL.KZ);
		}

		// D1 check: the crosstalk scores come from the states' attributes, which aliased states keep.
		[Fact]
		public void Burst_blocks_that_bridge_a_gap_stay_within_the_byte_limit()
		{
			var blocks = Com.ValmeRix.Timing.Device.Misc.TimingUtils.Make_Burst_Blocks(new uint[] { 0, 1, 3 }, 1, null, null, 3);
			Assert.Equal(new[] { "0-1", "3-3" }, blocks.Select(b => b.Start + "-" + b.End));
		}

		[Fact]
		public void Legacy_NVM_lines_write_the_address_field_with_the_value_field()
		{
			var path = System.IO.Path.GetTempFileName();
			try
			{
				System.IO.File.WriteAllText(path, "5, 0x1C = 0x5A // = N3 - 0x00\n");
				var write = Assert.Single(Com.ValmeRix.Timing.Device.Misc.TimingUtils.Parse_Legacy_NVM_File(path));
				Assert.Equal(0x1Cu, write.Address);
				Assert.Equal(0x5A, write.Value);
			}
			finally
			{
				System.IO.File.Delete(path);
			}
		}

		[Fact]
		public void Verilog_with_LF_line_endings_converts_line_by_line()
		{
			var converter = new Verilog2VB { Family_Namespace = "Fam", Family_Setting_Name_Enum = "FamSetting" };
			string vb = converter.Convert_Buffer("// first\n// second\n");
			Assert.Contains("' first", vb);
			Assert.Contains("' second", vb);
		}

		[Fact]
		public void D1_crosstalk_states_keep_their_scores()
		{
			var scores = Com.ValmeRix.Timing.Device.Data.Crosstalk.Crosstalk_State_To_Score;
			Assert.Equal(1.0, scores[Com.ValmeRix.Timing.Device.Data.CrosstalkState.Fundamental]);
			Assert.Equal(0.75, scores[Com.ValmeRix.Timing.Device.Data.CrosstalkState.Harmonic_Second]);
		}

		// Clearing a clock's frequency clears the text the user sees.
		[Fact]
		public void D1_clearing_a_clock_frequency_clears_its_text()
		{
			var clock = new Com.ValmeRix.Timing.Device.Data.ClockFrequency(MHz(25));
			clock.Frequency_Double = double.NaN;
			Assert.Null(clock.Frequency);
			Assert.Equal("", clock.Frequency_User);
		}

		// A ready-made message that holds a brace is kept as it is when results are merged.
		[Fact]
		public void D1_design_check_keeps_ready_made_messages_with_braces()
		{
			var result = new Com.ValmeRix.Timing.Device.Data.DesignCheckResult();
			result.Add_Errors(Com.ValmeRix.Timing.Device.Data.PlanCalc.Disallow, new[] { "Clock set {CLK0} has no divider" });
			Assert.Equal("Clock set {CLK0} has no divider", result.Issues.Single().Message);
		}

		// D2 discover: with Simulate on, the master factory lists the registered families' simulated boards;
		// with it off, only USB boards count, and the bridge stand-in attaches none.
		[Fact]
		public void D2_simulate_discovers_the_families_simulated_boards()
		{
			Com.ValmeRix.Timing.Device.SwitchMatrix.Misc.SwitchMatrixPartFamilyService.Register();
			Com.ValmeRix.Timing.Device.Common1.IO.FieldProgrammerDeviceAPIFactory.Register();
			Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1PartFamilyService.Register();
			// Si538x, which the tools' tests register, makes its simulated board from register maps the code does not hold
			var factories = (System.Collections.Generic.List<Com.ValmeRix.Timing.Device.API.IDeviceAPIFactory>)typeof(Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory)
				.GetField("factories", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).GetValue(null);
			factories.RemoveAll(f => f is Com.ValmeRix.Timing.Device.Si538x.Si538xAPIFactory);
			Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.Simulate = true;
			try
			{
				Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.Discover();
				var apis = Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.APIs;
				Assert.Contains(apis, a => a is Com.ValmeRix.Timing.Device.SwitchMatrix.Misc.SwitchMatrixAPI && a.Is_Offline);
				// The simulated SiMock1 board: a register written to its DUT reads back.
				var mock = (Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1API)Assert.Single(apis, a => a is Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1API);
				mock.DUT.Write_Register(0x20, 0x5A);
				Assert.Equal(0x5A, mock.DUT.Read_Register(0x20));
				Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.Simulate = false;
				Assert.Equal(0, Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.Discover());
			}
			finally
			{
				Com.ValmeRix.Timing.Device.API.MasterDeviceAPIFactory.Simulate = false;
			}
		}

		class Pin_Mode_Board : SiMock1CEVB
		{
			public List<F32xGPIOMode> Modes = new List<F32xGPIOMode>();
			public Pin_Mode_Board() : base(new SiMock1CEVBMCU(true)) { }
			public override void Configure_DUT_Signal(SiMock1PinID id, F32xGPIOMode mode) { Modes.Add(mode); }
			public void Configure_All() { Configure_DUT_Signals(); }
		}

		// EVB DUT signals: a table output driven push-pull (or CMOS) is configured as a push-pull output,
		// an open-drain one as open-drain.
		[Fact]
		public void EVB_table_outputs_are_configured_in_their_GPO_mode()
		{
			var board = new Pin_Mode_Board();
			board.Tables.DUT_Signals.Add(SiMock1PinID.FDEC, "", "FDEC", 0, 1, 1, 1, SignalDirection.Output, null, GPOMode.PushPull);
			board.Tables.DUT_Signals.Add(SiMock1PinID.FINC, "", "FINC", 0, 2, 2, 2, SignalDirection.Output, null, GPOMode.CMOS);
			board.Tables.DUT_Signals.Add(SiMock1PinID.INTR, "", "INTR", 0, 3, 3, 3, SignalDirection.Output, null, GPOMode.OpenDrain);
			board.Configure_All();
			Assert.Equal("PushPullOutput, PushPullOutput, InputOrOpenDrainOutput", string.Join(", ", board.Modes));
		}

		// A boundary clock with SyncE on and Port1 as frequency source selects port 1 and clears port 2,
		// each on its own port's command, so the second line does not undo the first.
		[Fact]
		public void PTP_boundary_clock_writes_each_port_frequency_select_on_its_own_command()
		{
			var design = (PTP.PTPModuleDesign)new Com.ValmeRix.Timing.Device.PTPModule.Misc.PTPModulePartFamilyService().Create_New_Design(PartID.M88);
			design.Config.Role_Config.Clock_Role = PTP.PTPClockRole.BC;
			design.Config.Role_Config.Clock_Profile = PTP.PTPClockProfile.Default;
			design.Config.Network_Config.SyncE = true;
			design.Config.SyncE_Config.Set_Frequency_Source = PTP.MxxPort.Port1;
			string[] lines = PTP.PTPModuleConfigWriter.Configuration_API_Test(design).Split(new[] { "\r\n", "\n" }, StringSplitOptions.None);
			var selects = lines.Where(l => l.StartsWith("SYNCEEECLKSCFG")).ToArray();
			Assert.Equal(2, selects.Length);
			Assert.Equal(2, selects.Select(l => l.Substring(0, l.LastIndexOf(','))).Distinct().Count());
			Assert.EndsWith(",1", selects[0]);
		}
	}
}
