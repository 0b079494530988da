using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.PyDesign;
using Com.ValmeRix.Timing.Device.Si5332.IO;
using Com.ValmeRix.Timing.Device.Si5332.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Misc;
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

		// Si5332 MCU code export: a wait's comment ends its line, so the wait loop stays code.
		[Fact]
		public void Si5332_exported_wait_loop_is_not_inside_its_comment()
		{
			var mcu = new Si5332ExportMCU();
			mcu.I2C_Wait_Until_Value(0x6A, 0x0C, 1, 1, "Wait for lock");
			Assert.StartsWith("\twhile", mcu.String_Builder.ToString().Split(new[] { "\r\n" }, StringSplitOptions.None)[1]);
		}

		// Si5332 register map build: a CSV setting that starts mid-byte gets a register for every
		// byte it touches, each masked to the bits it holds.
		[Fact]
		public void Si5332_regmap_csv_setting_starting_mid_byte_covers_every_byte_it_touches()
		{
			string dir = Path.Combine(Path.GetTempPath(), "FamiliesATests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				var opts = new Si5332RegmapDataConverter.Options { Input_Xml_File_Path = Path.Combine(dir, "in.xml"), Output_Xml_File_Path = Path.Combine(dir, "out.xml"),
					Input_Csv_File_Path = Path.Combine(dir, "add.csv"), Remove_Csv_File_Path = Path.Combine(dir, "remove.csv") };
				var serializer = new XmlSerializer(typeof(Si5332RegmapData));
				using (var fs = File.Create(opts.Input_Xml_File_Path))
					serializer.Serialize(fs, new Si5332RegmapData { Settings = new List<Si5332RegmapSetting>() });
				File.WriteAllText(opts.Remove_Csv_File_Path, "");
				File.WriteAllText(opts.Input_Csv_File_Path, "Name,Address,Start,Bits,Description,RO,SC\nFIELD_A,0x20,6,12,,,\n");
				Si5332RegmapDataConverter.Add_Settings_From_CSV(opts);
				using (var fs = File.OpenRead(opts.Output_Xml_File_Path))
				{
					var setting = ((Si5332RegmapData)serializer.Deserialize(fs)).Settings.Single();
					Assert.Equal(new byte[] { 0xC0, 0xFF, 0x03 }, setting.Registers.Select(r => r.Mask));
				}
			}
			finally { Directory.Delete(dir, true); }
		}

		// Si55xx DCO: a step moves the output by the divider's actual step, a fraction of the base
		// frequency (1e-6 of 100 MHz is 100 Hz); step 0 leaves the base frequency.
		[Fact]
		public void Si55xx_DCO_step_moves_the_output_by_the_actual_step_fraction()
		{
			var divider = new Si55xxDCOForDivider(Si55xxDCODividerID.IDA) { Enable = true, Step_Pct_Actual = new RationalFraction(1, 1000000) };
			var output = new Si55xxOutputConfig { Frequency = RationalFraction.OA(100e6) };

			Assert.Equal(RationalFraction.OA(100000100), divider.Calc_To_Step(output, 1).New_Frequency);
			Assert.Equal(RationalFraction.OA(100e6), divider.Calc_To_Step(output, 0).New_Frequency);
		}

		// Si535x export: the ppm offset is actual minus nominal, relative to the actual frequency,
		// so 100.0001 MHz against a 100 MHz plan is +1.000 and the reverse is negative.
		[Fact]
		public void Si535x_exported_ppm_offset_is_positive_when_actual_is_above_nominal()
		{
			var design = new Com.ValmeRix.Timing.Device.Si535x.Data.Si535xDesign { Config = new Com.ValmeRix.Timing.Device.Si535x.Data.Si535xConfig { Outputs = new Com.ValmeRix.Timing.Device.Si535x.Data.Si535xClockOutputConfigList() } };
			var config = new Com.ValmeRix.Timing.Device.Si535x.Data.Si535xClockOutputConfig();
			design.Config.Outputs.Add(config);
			var output = (Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan.Si535xFreqPlanOutput)Activator.CreateInstance(typeof(Com.ValmeRix.Timing.Device.Si535x.FrequencyPlan.Si535xFreqPlanOutput), true);
			output.Index = config.Index;
			var method = typeof(Com.ValmeRix.Timing.Device.Si535x.IO.Si535xImportExportUtils).GetMethod("Get_Frequency_Advanced", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static);
			Func<double, double, string> ppm = (actual, nominal) =>
			{
				config.Frequency = RationalFraction.OA(actual);
				output.Frequency = RationalFraction.OA(nominal);
				return (string)method.Invoke(null, new object[] { output, design, Com.ValmeRix.Timing.Device.Si535x.IO.Si535xImportExportUtils.OutputFsIdentifier.None });
			};

			Assert.Equal(1.0, double.Parse(ppm(100000100, 100e6), System.Globalization.CultureInfo.InvariantCulture), 3);
			Assert.True(double.Parse(ppm(100e6, 100000100), System.Globalization.CultureInfo.InvariantCulture) < 0);
		}

		// Si55xx input label: an input in use whose frequency is not known yet is labelled
		// without a frequency instead of failing.
		[Fact]
		public void Si55xx_input_label_leaves_out_a_frequency_not_yet_known()
		{
			var input = new Si55xxInputConfig { Mode = Com.ValmeRix.Timing.Device.Data.ClockConfigMode.PLL };

			Assert.Equal(input.Label(Si55xxInputConfig.LabelComponent.Name), input.Label(Si55xxInputConfig.LabelComponent.Name | Si55xxInputConfig.LabelComponent.Frequency));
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
