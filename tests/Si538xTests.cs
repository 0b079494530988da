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

		// A port's static IP address and subnet mask must be whole dotted quads of octets 0 to 255
		// (PTPModuleConfigDynamicPropertyValidator); an octet above 255 or text around the quad
		// is an error, as the writer puts the text as it stands into the PTPORT command.
		[Fact]
		public void PTP_module_validator_refuses_a_malformed_ip_address_and_subnet_mask()
		{
			var design = (PTPModuleDesign)new PTPModulePartFamilyService().Create_New_Design(PartID.M88);
			var validator = new PTPModuleConfigDynamicPropertyValidator(design.Config);

			validator.Validate_IP_Address("192.168.1.300", design.Config.Ports[0]);
			Assert.NotNull(validator["IP_Address"]);
			validator.Validate_IP_Address("192.168.1.30", design.Config.Ports[0]);
			Assert.Null(validator["IP_Address"]);
			validator.Validate_Subnet_Mask("255.255.255.0/24");
			Assert.NotNull(validator["Subnet_Mask"]);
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

		// A version 4.0 register export (check-byte format) with its version line among other lines is
		// upgraded (Si538xRegisterExportUpgrader): the version becomes 6.0 and the F02D line where Mod5
		// goes stays in the output.
		[Fact]
		public void Si538x_register_export_upgrade_of_a_version_4_file_keeps_the_F02D_line()
		{
			string before = "Register Map Version 4.0\n//Generated By: ClockBuilder Pro v2.0, Part:  M88, Design ID: T\n"
				+ "  // Pre-PLL   \n  // F027    F028 \n   F02D 00\n";
			string after = new Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xRegisterExportUpgrader().Upgrade_String(before);
			Assert.Contains("Register Map Version 6.0", after);
			Assert.Contains("   F02D 00", after);
		}

		// A grade with output frequencies for domain 1 only clones to a grade with domain 1 only
		// (Si538xDeviceGradeInfo.Clone), so its flattened output frequencies can be read.
		[Fact]
		public void Si538x_grade_clone_keeps_only_the_domains_it_has()
		{
			var grade = new Com.ValmeRix.Timing.Device.Si538x.Misc.Si538xDeviceGradeInfo();
			grade.Output_Frequencies_PICAL_By_Domain[1] = new[] { new Com.ValmeRix.Timing.Misc.RationalFraction(25m) };
			var clone = grade.Clone();
			Assert.Equal(new[] { 1 }, clone.PICAL_Domain_Numbers);
			Assert.Single(clone.Output_Frequencies_PICAL());
		}
}
}
