using System;
using System.IO;
using System.Text;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.MCUInterface;
using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;
using System.Linq;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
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

		[Fact]
		public void Pll_scan_lists_every_even_multiplier_and_prefers_whole_dividers_then_a_vco_near_2G5()
		{
			var scan = new FrequencyPlanPLLScan();

			var all = scan.FindAllSolutions(F(25000000), new[] { F(100000000), F(50000000) }, 0);
			// 22, 24, 26 and 28 x 100 MHz lie in the VCO range; all dividers are whole, so the
			// VCO closest to 2.5 GHz comes first (2.6 GHz before 2.4 GHz: it was found first).
			Assert.Equal(4, all.Count);
			Assert.Equal(F(2600000000), ((FreqPlanComponents)all[0]).fvcoFrac);
			Assert.Equal(F(2400000000), ((FreqPlanComponents)all[1]).fvcoFrac);
			Assert.Equal(F(52), ((FreqPlanComponents)all[0]).outClks[1].dividerID);

			// With a 30 MHz output only the 2.4 GHz VCO gives it a whole divider (80).
			var frac = scan.FindAllSolutions(F(25000000), new[] { F(100000000), F(30000000) }, 0);
			Assert.Equal(F(2400000000), ((FreqPlanComponents)frac[0]).fvcoFrac);

			// Another output's divider below 8 is kept only when it is 4 or 6.
			var small = scan.FindAllSolutions(F(25000000), new[] { F(100000000), F(400000000) }, 0);
			Assert.Single(small);
			Assert.Equal(F(6), ((FreqPlanComponents)small[0]).outClks[1].dividerID);

			Assert.Throws<ArgumentOutOfRangeException>(() => scan.FindAllSolutions(F(0), new[] { F(100000000) }, 0));
		}

		[Fact]
		public void Configuration_takes_the_smallest_multiplier_of_the_highest_output_in_the_vco_window()
		{
			// Frequencies in MHz: 22 x 100 = 2200 is the first multiplier inside 2200 to 2800.
			var cfg = new Si533xConfiguration(F(25), F(100), F(50), F(25), F(10), F(1));
			Assert.Equal(F(2200), cfg.Fvco);
			Assert.Equal(F(88), cfg.FeedbackDivider);
			Assert.Equal(F(220), cfg.OutputDivider.Ratios(3));
			Assert.Equal(0m, cfg.PPMErrors(3));

			// 500: 4 x gives 2000 and 6 x 3000 (5 and 7 are skipped), so no multiplier fits.
			Assert.Throws<ArgumentOutOfRangeException>(() => new Si533xConfiguration(F(25), F(500), F(50), F(25), F(10), F(1)));
		}

		[Fact]
		public void Configuration_gives_an_unused_zero_output_no_divider()
		{
			var cfg = new Si533xConfiguration(F(25), F(100), F(50), F(0), F(10), F(1));
			Assert.Equal(F(2200), cfg.Fvco);
			Assert.Equal(F(0), cfg.OutputDivider.Ratios(2));
			Assert.Equal(F(220), cfg.OutputDivider.Ratios(3));
			Assert.Equal(0m, cfg.PPMErrors(2));
		}

		[Fact]
		public void Nvm_header_chip_type_is_found_on_the_last_header_line()
		{
			var text = ":RegMap.v10\n#SOFTWARE_VERSION = 4.1#\n#chipType = Si5356#\n:RegMap\n";
			var reader = new FileReader();
			var header = reader.ParseNVMProfileHeader(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text))));

			Assert.Equal("4.1", reader.GetSoftwareVersion(header));
			Assert.Equal(ChipTypeOption.Si5356, reader.GetHeaderChipType(header));
		}

		[Fact]
		public void Register_map_text_reads_decimal_addresses_and_hex_values_and_refuses_a_line_without_0x()
		{
			var text = "// Si533x register map\n6-1D0x // page 0\n\n300-A50x\n";
			var map = DUTBase.GenericReadRegisterMapTextFile(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text))));

			Assert.Equal(2, map.Count);
			Assert.Equal(6, map.Address(0));
			Assert.Equal(0x1D, map.Register(0));
			Assert.Equal(300, map.Address(1));
			Assert.Equal(0xA5, map.Register(1));

			var bad = "6-1D\n";
			Assert.Throws<CommunicationException>(() => DUTBase.GenericReadRegisterMapTextFile(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(bad)))));
		}

		[Fact]
		public void Register_map_first_page_of_a_short_map_writes_every_entry()
		{
			var text = "6-1D0x\n300-A50x\n";
			var map = DUTBase.GenericReadRegisterMapTextFile(new StreamReader(new MemoryStream(Encoding.ASCII.GetBytes(text))));
			string file = Path.GetTempFileName();
			try
			{
				map.WriteRegisterMapTextFile_FirstPageOnly(file);
				Assert.Equal(new[] { "  6, 1D;", "300, A5;" }, File.ReadAllLines(file));
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void Multisynth_register_form_is_128_times_the_ratio_less_512_and_decodes_back()
		{
			var ratio = new LegacyRationalFraction(100) / new LegacyRationalFraction(3);
			var regs = Multisynth.GetRegisterValues(ratio);

			// 128 x 100/3 = 4266 2/3: integer part 4266 - 512, remainder 2 over 3.
			Assert.Equal(3754UL, regs.intreg);
			Assert.Equal(2UL, regs.resreg);
			Assert.Equal(3UL, regs.nreg);
			Assert.True(Multisynth.GetFractionalValue(regs) == ratio);
			Assert.Equal(F(0), Multisynth.GetFractionalValue(new Multisynth.IDRegisters()));
		}

		[Fact]
		public void Legacy_fractions_of_two_and_more_can_be_kept_in_a_set()
		{
			var set = new System.Collections.Generic.HashSet<LegacyRationalFraction> { F(5), new LegacyRationalFraction(100) / new LegacyRationalFraction(3) };
			Assert.Contains(F(5), set);
			Assert.Contains(new LegacyRationalFraction(100) / new LegacyRationalFraction(3), set);
		}

		[Fact]
		public void Chip_config_lists_a_chips_settings_by_lower_case_name_from_its_first_group_that_has_any()
		{
			var xml = "<chipConfig>"
				+ "<group chip=\"Si5338\"><regMap /></group>"
				+ "<group chip=\"Si5338\"><regMap><setting name=\"PLL_KPHI\" numberOfBits=\"6\" /><setting name=\"pll_kphi\" numberOfBits=\"1\" /></regMap></group>"
				+ "<group chip=\"Si5338\"><regMap><setting name=\"MS0_P1\" numberOfBits=\"18\" /></regMap></group>"
				+ "</chipConfig>";
			var data = new XMLDataInterface();
			data.LoadUnencryptedXMLDataFromStream(new MemoryStream(Encoding.UTF8.GetBytes(xml)));

			var map = data.GetRegisterMap("SI5338");
			Assert.Equal(1, map.Count);
			Assert.Equal(6u, ((chipConfigGroupSetting)map.GetValueByKey("pll_kphi")).numberOfBits);
			Assert.False(map.ContainsKey("ms0_p1"));
			Assert.Equal(0, data.GetRegisterMap("Si5351").Count);
		}

		[Fact]
		public void Device_library_fractions_convert_exactly_to_the_legacy_planners_form()
		{
			var third = (LegacyRationalFraction)new Com.ValmeRix.Timing.Misc.RationalFraction(new System.Numerics.BigInteger(100), new System.Numerics.BigInteger(3));
			Assert.Equal(33UL, third.w);
			Assert.Equal(1UL, third.n);
			Assert.Equal(3UL, third.d);
			Assert.Equal(F(156250000), (LegacyRationalFraction)new Com.ValmeRix.Timing.Misc.RationalFraction(156.25e6));
		}
			// Job D1: a new design of the family as the program makes it (its part family service and
		// part dictionary), saved to a project file and opened again, then planned.
		static ISingleDeviceDesign New_Saved_And_Opened(PartFamilyID family, Action register)
		{
			register();
			PartFamilyService service = PartFamilyServices.Service(family);
			ISingleDeviceDesign design = service.Create_New_Design(service.Get_Parts().First().ID);
			string file = Path.GetTempFileName();
			try
			{
				TimingProject.Save(file, design, false);
				return (ISingleDeviceDesign)TimingProject.Load(file, EncryptionMode.Plain).Devices[0];
			}
			finally { File.Delete(file); }
		}

		[Fact]
		public void D1_Si5302_new_design_saves_and_opens_and_plans_no_clocks()
		{
			var design = (Com.ValmeRix.Timing.Device.Si5302.Data.Si5302Design)New_Saved_And_Opened(PartFamilyID.Si5302, Com.ValmeRix.Timing.Device.Si5302.Misc.Si5302PartFamilyService.Register);
			Assert.Equal(PartID.SI5302C, design.Part.ID);
			// The part's clock pins are not in the code, so the planner finds no clocks to plan.
			Exception e = Record.Exception(() => design.Compute_Freq_Plan());
			Assert.Contains("No input(s) or output(s) clock has been enabled", e.Message);
		}

		[Fact]
		public void D1_Si52200_new_design_saves_and_opens_but_has_no_planner_limits()
		{
			var design = (Com.ValmeRix.Timing.Device.Si52200.Data.Si52200Design)New_Saved_And_Opened(PartFamilyID.Si52200, Com.ValmeRix.Timing.Device.Si52200.Misc.Si52200PartFamilyService.Register);
			Assert.Equal(PartID.Si52200, design.Part.ID);
			// Planning stops where the code holds no planner limits (Fpfd, Fvco) for the part.
			Assert.IsType<NotSupportedException>(Record.Exception(() => design.Compute_Freq_Plan()));
		}
	}
}
