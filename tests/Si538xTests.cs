using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PTPModule.Data;
using Com.ValmeRix.Timing.Device.PTPModule.Misc;
using Xunit;

namespace Tests
{
	// Si538x family (026) and the PTP module (037).
	public class Si538xTests
	{
		// The family as the tools register it (025 PartFamilies): the program finds its service by design
		// type, and the EVB test tool's list (029) starts with the firmware write. A new design stops with the
		// code's message: the part list (Si538xGlobals.Parts) is chip data the code does not hold.
		[Fact]
		public void Si538x_registered_family_service_answers_for_its_parts()
		{
			Com.ValmeRix.Timing.ClockBuilderApp.CommandLineTools.Core.PartFamilies.Register_Part_Families();
			var service = Com.ValmeRix.Timing.Device.API.PartFamilyServices.Service<Com.ValmeRix.Timing.Device.Si538x.Data.Si538xDesign>();
			Assert.IsType<Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xPartFamilyService>(service);
			var first = System.Linq.Enumerable.First(System.Linq.Enumerable.First(service.EVB_Testers()).Operations);
			Assert.Equal(new[] { PartID.Si5376A }, first.Specialized_For_Parts);
			var stop = Assert.ThrowsAny<System.Exception>(() => Com.ValmeRix.Timing.Device.API.PartFamilyServices.Create_New_Design(PartID.Si5345));
			Assert.Equal("Part ID Si5345 is not supported by any part family service", stop.Message);
		}

		// An even R outside the R divider's range is refused by the range check (the limits of
		// Si538xGlobals: 2 to 2^25); R = 1 stays allowed, as the device checks it apart.
		[Fact]
		public void Si538x_R_divider_limits_refuse_an_even_R_above_the_maximum()
		{
			var limits = new Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core.RDividerLimits(25, 1, 2, 1UL << 25);
			Assert.False(limits.Can_Store(1UL << 26));
			Assert.True(limits.Can_Store(1UL << 24));
			Assert.Equal("", limits.Error(1));
		}

		// A pad numbered 10 or above keeps its whole number, and its trailing B marks the
		// complementary clock pad (Si538xPad.DesignPin).
		[Fact]
		public void Si538x_design_pin_of_a_two_digit_complementary_clock_pad()
		{
			var pin = new Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPad.DesignPin(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPad.PadID.CLK10B);
			Assert.Equal(Com.ValmeRix.Timing.Device.Si538x.IO.Si538xPad.PadType.ClockBar, pin.Type);
			Assert.Equal(10, pin.Bit);
		}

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

		// D3: a new M88 design made by its family service, given the three required choices, and
		// written by the config writer; with SyncE on, DSPLL A takes the SyncE commands (PLLCFG1).
		[Fact]
		public void PTP_module_config_writer_writes_the_commands_of_a_grandmaster_design()
		{
			var design = (PTPModuleDesign)new PTPModulePartFamilyService().Create_New_Design(PartID.M88);
			Assert.Throws<System.Exception>(() => PTPModuleConfigWriter.Configuration_API_Test(design));

			design.Config.Role_Config.Clock_Role = PTPClockRole.GM;
			design.Config.Role_Config.Clock_Profile = PTPClockProfile.Default;
			design.Config.Network_Config.Master_Port = MxxPort.Port1;
			design.Config.Network_Config.SyncE = true;
			string[] lines = PTPModuleConfigWriter.Configuration_API_Test(design).Split(new[] { "\r\n", "\n" }, System.StringSplitOptions.None);

			Assert.Equal("PTPORT0,0", lines[0]);
			Assert.Contains("PLLCFG1,1,1", lines);
			Assert.DoesNotContain(lines, l => l.StartsWith("PLLCFGA"));
			Assert.Contains("PLLCFGC,1,1g,opt1", lines);
			// The onboard TCXO (the default oscillator) gives the PTP configuration its 0 field.
			Assert.Contains("PTPCFG,2,0", lines);
			Assert.Contains("OSCHOT,1000", lines);
		}
}
}
