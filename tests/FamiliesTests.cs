using System;
using System.Linq;
using System.Reflection;
using Com.ValmeRix.Timing.Device.Si5332;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Xunit;

namespace Tests
{
	// The device families 018, 020, 023, 033, 008 and 015.
	public class FamiliesTests
	{
		// Si5332: the register setting names the baseline and the exports look fields up by.
		[Fact]
		public void Si5332_every_field_names_its_own_setting_and_the_name_constants_agree()
		{
			foreach (Si5332Field f in Enum.GetValues(typeof(Si5332Field)))
				Assert.Equal(f.ToString(), Si5332FieldName.GetSetting(f));

			var constants = typeof(Si5332FieldName).GetFields(BindingFlags.Public | BindingFlags.Static)
				.Where(fi => fi.FieldType == typeof(string)).ToList();
			Assert.Equal(Enum.GetNames(typeof(Si5332Field)).OrderBy(n => n), constants.Select(fi => fi.Name).OrderBy(n => n));
			foreach (var fi in constants)
				Assert.Equal(fi.Name, (string)fi.GetValue(null));
		}

		// Si535x: the unit scales of its frequencies are the powers of ten their values name.
		[Fact]
		public void Si535x_scales_are_powers_of_ten_up_and_down()
		{
			Assert.Equal(1e12, Scale.Tera.ToDouble());
			Assert.Equal(1e3, Scale.Kilo.ToDouble());
			Assert.Equal(1.0, Scale.None.ToDouble());
			Assert.Equal(1e-6, Scale.Micro.ToDouble(), 15);
			Assert.Equal(1.0, Scale.Femto.ToDouble() * 1e15, 12);
		}
	}
}

namespace Tests
{
	using Com.ValmeRix.Timing.Device.Si512x.Misc;

	// The device families 033 (Si512x), 008 (SiMock1) and 015 (SiMock2).
	public class FamiliesBTests
	{
		// Si512x REFOUT: the design check and the Si51218 planner take the three-stage divider
		// chain nearest the wanted divider.
		[Fact]
		public void Si512x_refout_divider_is_the_nearest_chain_product_and_the_smaller_on_a_tie()
		{
			var exact = Si512xUtils.Get_Closest_Ideal_Divider(4098);
			Assert.Equal(4098, exact.Total_Divider);
			Assert.Equal(4098, exact.Divider_1 * exact.Divider_2 * exact.Divider_3);

			// 2053 is prime and beyond the middle stage: 2052 and 2054 are as near, the smaller wins.
			Assert.Equal(2052, Si512xUtils.Get_Closest_Ideal_Divider(2053).Total_Divider);
			// Below the first stage's minimum of 2 and above the largest chain 32 x 2047 x 8.
			Assert.Equal(2, Si512xUtils.Get_Closest_Ideal_Divider(1).Total_Divider);
			var top = Si512xUtils.Get_Closest_Ideal_Divider(600000);
			Assert.Equal(32 * 2047 * 8, top.Total_Divider);
			Assert.Equal(new[] { 32, 2047, 8 }, new[] { top.Divider_1, top.Divider_2, top.Divider_3 });
		}

		// Si512x plan: an output one part in ten thousand off its wanted frequency shows its
		// error in parts per million, not as the bare ratio rounded to 0.
		[Fact]
		public void Si512x_small_output_error_is_shown_in_parts_per_million()
		{
			var output = new Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan.Si512xFreqPlanOutputFrequency { Wanted_Frequency = 10000000, Calculated_Frequency = 10001000 };
			Assert.Equal("100 PPM", output.ToErrorString());
		}

		// Si514 NVM export: each posted setting is written on a line of its own, so the file
		// reads back field by field.
		[Fact]
		public void Si514_nvm_export_writes_each_field_on_its_own_line()
		{
			var edut = new Com.ValmeRix.Timing.Device.Si514.IO.Si514EasyDUT();
			edut.Set_Frequency(100000000);
			string file = System.IO.Path.GetTempFileName();
			try
			{
				Si512xImportExportUtils.Export_514_NVM(edut, file);
				var fields = System.IO.File.ReadAllLines(file).Where(line => line.StartsWith("FIELD[")).ToList();
				Assert.True(fields.Count > 1);
				Assert.All(fields, line => Assert.Matches(@"^FIELD\[\w+\] = \d+$", line));
			}
			finally { System.IO.File.Delete(file); }
		}

		// D1 new design: the simulated families make a design with their part's clocks.
		[Fact]
		public void SiMock_new_designs_carry_their_parts_clocks()
		{
			var d1 = (Com.ValmeRix.Timing.Device.SiMock1.Data.SiMock1Design)new Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5386);
			Assert.Equal(new[] { "IN0", "IN1", "IN2", "XA/XB" }, System.Linq.Enumerable.Select(d1.Config.Inputs.Items, c => c.Name));
			Assert.Equal(4, d1.Config.Outputs.Items.Count);
			Assert.Equal(3, d1.Meta.Max_Num_N_Dividers);
			var d2 = (Com.ValmeRix.Timing.Device.SiMock2.Data.SiMock2Design)new Com.ValmeRix.Timing.Device.SiMock2.Misc.SiMock2PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5332B_SiMock);
			Assert.Equal(6, d2.Config.Outputs.Items.Count);
			Assert.Equal(4, d2.Meta.Divider_Names.Count);
		}

		// D1 project file: each family's new design saves to a project file and opens again as the same part.
		[Fact]
		public void New_designs_save_and_open()
		{
			var designs = new Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign[] {
				new Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5386),
				new Com.ValmeRix.Timing.Device.SiMock2.Misc.SiMock2PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5332B_SiMock),
				new Com.ValmeRix.Timing.Device.PTPModule.Misc.PTPModulePartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.M88) };
			foreach (var design in designs)
			{
				string file = System.IO.Path.GetTempFileName();
				try
				{
					Com.ValmeRix.Timing.Device.Data.TimingProject.Save(file, design, false);
					var back = Com.ValmeRix.Timing.Device.Data.TimingProject.Load(file, Com.ValmeRix.Timing.Misc.EncryptionMode.Plain).Devices[0];
					Assert.Equal(design.GetType(), back.GetType());
					Assert.Equal(design.Part_ID, ((Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesign)back).Part_ID);
				}
				finally { System.IO.File.Delete(file); }
			}
		}

		// D2 simulated board: the SiMock1 register image takes the fields its offline DUT writes by name.
		[Fact]
		public void SiMock1_register_image_holds_the_named_fields()
		{
			var edut = new Com.ValmeRix.Timing.Device.SiMock1.IO.SiMock1EasyDUT(Com.ValmeRix.Timing.Device.Misc.PartID.Si5386);
			edut.Set("BYP1_EN", 1UL);
			edut.Set("M_NUM", 100UL);
			Assert.Equal(1UL, edut.Get("BYP1_EN"));
			Assert.Equal(100UL, edut.Get("M_NUM"));
		}

		// SiMock2 plan with no input in it: the 250 MHz output gets its divider, then the solve
		// reports an unrealizable plan instead of failing on the divider's name or a null reference.
		[Fact]
		public void SiMock2_plan_without_inputs_is_unrealizable()
		{
			var d = (Com.ValmeRix.Timing.Device.SiMock2.Data.SiMock2Design)new Com.ValmeRix.Timing.Device.SiMock2.Misc.SiMock2PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5332B_SiMock);
			foreach (var clock in d.Config.Inputs.Items.Cast<Com.ValmeRix.Timing.Device.Data.ClockConfig>().Concat(d.Config.Outputs.Items))
				clock.Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled;
			d.Config.Outputs.Items[0].Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Enabled;
			d.Config.Outputs.Items[0].Frequency = new Com.ValmeRix.Timing.Misc.RationalFraction(2.5e8);
			Assert.Throws<Com.ValmeRix.Timing.Device.FrequencyPlan.FrequencyPlanUnrealizableException>(() => d.Create_Freq_Plan_Solver().Solve());
		}
	}
}

namespace Tests
{
	using Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB;

	// The part 009 (Si533x legacy planner).
	public class FamiliesCTests
	{
		// Legacy plan: a cloned plan's output channels are its own, so editing one leaves the original as it was.
		[Fact]
		public void Legacy_plan_clone_has_its_own_output_channels()
		{
			var plan = new FreqPlanComponents(new LegacyRationalFraction(25000000L), new LegacyRationalFraction(25000000L), new LegacyRationalFraction(2500000000L), 1);
			var copy = (FreqPlanComponents)plan.Clone();
			copy.GetOutputChannel(0).dividerOD = 4;
			Assert.Equal(1, plan.GetOutputChannel(0).dividerOD);
		}
	}
}
