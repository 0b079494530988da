/*
 * Drives the crystal tool's forms and planners without a user, through reflection: Get and F read
 * a private field, or a property when no field matches, and Click calls a private event handler
 * with a null sender and EventArgs.Empty. A test that runs a message loop or a modal form steers
 * it with a Windows Forms Timer whose Tick answers dialogs and then ends the loop. Its asserts run
 * only after Run or ShowDialog has returned. Planner results are checked by reading the divider
 * and multiplier settings back from the device object and rebuilding the output frequency from
 * them. The static version-file setting is pointed at a local file and set back to null
 * afterwards.
 */
using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using App.Crystal;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
using Xunit;

// The test host runs under Mono, whose Windows Forms driver, WCF client and thread pool crashed the host once when
// the forms ran beside the other tests: every test runs one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
	// one collection: the forms of both programs share Mono's single Windows Forms driver, so they run one at a time
	[Collection("WinForms")]
	public class AppCrystalTests
	{
		/// <summary>
		/// Walks from the runtime type up through each base type, because a non-public field is
		/// found only on the type that declares it. The first match wins, so a field in a derived
		/// class hides a field of the same name further up. With no field, the property is looked
		/// up on the runtime type alone, and a name that matches neither ends in a
		/// NullReferenceException from the null PropertyInfo.
		/// </summary>
		internal static object Get(object o, string name)
		{
			var t = o.GetType();
			FieldInfo f = null;
			for (var c = t; c != null && f == null; c = c.BaseType)
				f = c.GetField(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public);
			return f != null ? f.GetValue(o) : t.GetProperty(name, BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public).GetValue(o);
		}

		/// <summary>
		/// The cast throws InvalidCastException when the member holds another type, so a control
		/// that changed type fails the test at this read.
		/// </summary>
		internal static T F<T>(object o, string name)
		{
			return (T)Get(o, name);
		}

		/// <summary>
		/// No base-type search is made, so only non-public instance methods on the runtime type are
		/// found. The handler gets a null sender, so it must not use it. Any exception the handler
		/// throws arrives wrapped in a TargetInvocationException.
		/// </summary>
		internal static void Click(object o, string handler)
		{
			o.GetType().GetMethod(handler, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(o, new object[] { null, EventArgs.Empty });
		}

		[Fact]
		public void A1_start_opens_the_picker_over_MainForm2_and_then_the_chosen_panel()
		{
			// the picker's update check reads a version file on this machine, not the web
			App.Crystal.VerChk.SoftwareVersionChecker.VersionFileUrlSetting = "file:///dev/null";
			var form = new MainForm2();
			bool offline = false;
			string panel = null;
			int ticks = 0;
			// The Timer ticks only while a message loop runs, here the one Application.Run starts
			// below, so every step of the test happens inside that loop on the UI thread.
			var driver = new Timer() { Interval = 200 };
			driver.Tick += (s, e) =>
			{
				ticks++;
				foreach (Form open in Application.OpenForms)
				{
					var picker = open as I2cAddressDialog;
					if (picker != null)
					{
						// no board attached: the picker offers offline use only
						offline = ((RadioButton)Get(picker, "rb_Disconnect")).Checked;
						((RadioButton)Get(picker, "Si514Radio")).Checked = true;
						Click(picker, "btnOK_Click");
						// Returning leaves the panel search for a later tick, once the picker is
						// no longer among the open forms.
						return;
					}
				}
				// Each UserControl on the main form overwrites panel, so the last one in Controls
				// order is the one reported.
				foreach (Control c in form.Controls)
					if (c is UserControl)
						panel = c.GetType().Name;
				// At 200 ms a tick, more than 50 ticks is about 10.2 seconds. After that the loop
				// ends with panel still null, and the asserts below fail.
				if (panel != null || ticks > 50)
				{
					driver.Stop();
					// a dialog left open would hold the loop: the guard ends them all
					if (panel == null)
						Application.Exit();
					else
						form.Close();
				}
			};
			driver.Start();
			// Blocks until the main form closes or Application.Exit runs. The asserts come after
			// it so that none of them throws inside a Tick handler.
			Application.Run(form);
			driver.Dispose();
			App.Crystal.VerChk.SoftwareVersionChecker.VersionFileUrlSetting = null;
			Assert.True(offline);
			Assert.Equal("FrequencyPlannerControl2", panel);
		}

		[Fact]
		public void A2_tuner_plans_a_new_frequency_offline_and_steps_ppm()
		{
			using (var tuner = new FrequencyTunerControl())
			{
				tuner.SetPackage(I2cAddressDialog.DeviceSeries.Si57x);
				tuner.OpenDevice();
				F<NumericUpDown>(tuner, "nudFout0").Value = 100m;
				Click(tuner, "btnApply_Click");
				Assert.True(F<Button>(tuner, "btnGo").Enabled);
				F<NumericUpDown>(tuner, "nudFout1").Value = 156.25m;
				Click(tuner, "btnGo_Click");

				// the part now holds a plan for 156.25 MHz from the 114.285 MHz crystal
				var device = (Si57x)Get(tuner, "device");
				decimal hs = device.ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType.HSDIV_HP_BW);
				decimal n1 = device.ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType.N1_HP_BW);
				decimal rfreq = device.ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType.RFREQ_HP_BW);
				// The output is rebuilt as 114285000 × RFREQ / (HS_DIV × N1) from the read-back
				// values and must lie within 1 Hz of 156250000.
				Assert.InRange((double)(114285000m * rfreq / (hs * n1)), 156249999.0, 156250001.0);
				Assert.NotEqual("", F<RichTextBox>(tuner, "rtbProcedure").Text);
				var combos = (IList)F<ListBox>(tuner, "LB_dividerCombinations").DataSource;
				Assert.True(combos.Count > 1);

				// use another combination from the list
				F<ListBox>(tuner, "LB_dividerCombinations").BindingContext = new BindingContext();
				F<ListBox>(tuner, "LB_dividerCombinations").SelectedIndex = combos.Count - 1;
				// Fields 1 and 2 of the chosen line are the values the part must hold afterwards
				// as HS_DIV and N1.
				string[] parts = ((string)combos[combos.Count - 1]).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Click(tuner, "Btn_ApplyCombination_Click");
				Assert.Equal(decimal.Parse(parts[1]), device.ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType.HSDIV_HP_BW));
				Assert.Equal(decimal.Parse(parts[2]), device.ReadSettingDecimalFormat(Si57xSettings.Si57xSettingType.N1_HP_BW));

				ulong before = device.ReadSetting(Si57xSettings.Si57xSettingType.RFREQ_HP_BW);
				F<NumericUpDown>(tuner, "nudppm").Value = 100m;
				Click(tuner, "btnAdd_Click");
				// The total is shown with two decimals here; the Si514 planner below shows six.
				Assert.Equal("100.00", F<TextBox>(tuner, "tbxTotalPPM").Text);
				// A step of 100 ppm multiplies RFREQ by 1.0001. The window allows 0.1 ppm either
				// side, since ReadSetting returns a whole number.
				Assert.InRange(device.ReadSetting(Si57xSettings.Si57xSettingType.RFREQ_HP_BW) / (double)before, 1.0000999, 1.0001001);
				Click(tuner, "btnSubtract_Click");
				Assert.Equal("0.00", F<TextBox>(tuner, "tbxTotalPPM").Text);
				// Subtracting the same step must restore the exact value, not one within a
				// tolerance.
				Assert.Equal(before, device.ReadSetting(Si57xSettings.Si57xSettingType.RFREQ_HP_BW));
			}
		}

		[Fact]
		public void A2_tuner_keeps_its_start_frequency_when_a_new_one_is_refused()
		{
			using (var tuner = new FrequencyTunerControl())
			{
				tuner.SetPackage(I2cAddressDialog.DeviceSeries.Si57x);
				tuner.OpenDevice();
				F<NumericUpDown>(tuner, "nudFout0").Value = 100m;
				Click(tuner, "btnApply_Click");
				// the refusal's message is closed by a timer
				var closer = new Timer() { Interval = 200 };
				closer.Tick += (s, e) =>
				{
					foreach (Form open in Application.OpenForms)
					{
						// One form per tick: the first open form is closed and the loop is left.
						open.Close();
						return;
					}
				};
				closer.Start();
				F<NumericUpDown>(tuner, "nudFout0").Value = 3m;
				Click(tuner, "btnApply_Click");
				closer.Dispose();
				F<NumericUpDown>(tuner, "nudppm").Value = 100m;
				Click(tuner, "btnAdd_Click");
				// The step is taken from the kept 100 MHz: 100 MHz + 100 ppm = 100 MHz + 10 kHz =
				// 100.010000000 MHz. Had 3 MHz been kept, the result would be near 3.0003 MHz.
				Assert.Contains("~100.010000000 MHz", F<RichTextBox>(tuner, "rtbSmallFreqResults").Text);
			}
		}

		[Fact]
		public void A2_out_of_range_frequencies_are_refused_with_their_message()
		{
			string refusal = FrequencyValidator.AX(1500000000L, false, 4850000000L, 5670000000L);
			Assert.Contains("1500.000000 MHz is out of range", refusal);
			Assert.Equal("", FrequencyValidator.AX(1417500000L, false, 4850000000L, 5670000000L));
			Assert.NotEqual("", FrequencyValidator.AX(3000000L, true, 4850000000L, 5670000000L));
			Assert.NotEqual("", FrequencyValidator.HX(900000000L, false));
			Assert.NotEqual("", FrequencyValidator.CalculateFVCO_Fo(300000000.0));
		}

		[Fact]
		public void A2_speed_grade_and_divider_rules_filter_the_plans()
		{
			var plan = new FrequencyPlan();
			FrequencyPlanList all = plan.FindSolution(10000000L, 114285000L);
			Assert.All(all, p => Assert.InRange(p.fosc, plan.FoscMinHz, plan.FoscMaxHz));
			Assert.All(all, p => Assert.True(p.n1 == 1 || p.n1 % 2 == 0));
			Assert.Contains(all, p => p.hs_div == 11);
			Assert.DoesNotContain(plan.RemoveInvalidDividers(all, SpeedGrade.Unspecified), p => p.hs_div == 11);
			Assert.Empty(plan.FindSolution(900000000L, 114285000L, SpeedGrade.B));
			// the crystal behind a running output
			Assert.Equal(114285000L, plan.FindSolution(156250000L, 5, 6, 4687500000.0 / 114285000.0).fxtal);
			Assert.False(FrequencyValidator.XX(114285000L, 115000000L));
		}

		[Fact]
		public void A3_si514_planner_loads_a_plan_lists_others_and_steps_ppm()
		{
			using (var planner = new FrequencyPlannerControl2())
			{
				planner.SetDeviceInfo(I2cAddressDialog.DeviceSeries.Si514);
				planner.OpenDevice();
				F<NumericUpDown>(planner, "nudFout1").Value = 156.25m;
				Click(planner, "btnGo_Click");
				var device = (Si514)Get(planner, "PO");
				decimal m = device.ReadSettingDecimalFormat(Si514Settings.Si514SettingType.X32_40bits);
				decimal hs = device.ReadSettingDecimalFormat(Si514Settings.Si514SettingType.XA21_3bits);
				decimal ls = device.ReadSettingDecimalFormat(Si514Settings.Si514SettingType.XA24_5bits);
				// Uses the same 1 Hz window, rebuilt as 31980000 × X32_40bits / (XA21_3bits ×
				// XA24_5bits). 31980000 is also the crystal value the settings dialog gives Si514
				// in A5.
				Assert.InRange((double)(31980000m * m / (hs * ls)), 156249999.0, 156250001.0);
				Assert.True(((IList)F<ListBox>(planner, "LB_dividerCombinations").DataSource).Count > 1);
				Assert.True(F<Button>(planner, "btnAdd").Enabled);

				ulong before = device.ReadSetting(Si514Settings.Si514SettingType.X32_40bits);
				F<NumericUpDown>(planner, "nudppm").Value = 50m;
				Click(planner, "btnAdd_Click");
				Assert.Equal("50.000000", F<TextBox>(planner, "tbxTotalPPM").Text);
				// A step of 50 ppm gives a ratio of 1.00005, allowed 0.01 ppm either side.
				Assert.InRange(device.ReadSetting(Si514Settings.Si514SettingType.X32_40bits) / (double)before, 1.0000499, 1.0000501);
			}
		}

		[Fact]
		public void A3_si514_ppm_total_starts_again_after_another_combination()
		{
			using (var planner = new FrequencyPlannerControl2())
			{
				planner.SetDeviceInfo(I2cAddressDialog.DeviceSeries.Si514);
				planner.OpenDevice();
				F<NumericUpDown>(planner, "nudFout1").Value = 156.25m;
				Click(planner, "btnGo_Click");
				F<NumericUpDown>(planner, "nudppm").Value = 50m;
				Click(planner, "btnAdd_Click");
				var list = F<ListBox>(planner, "LB_dividerCombinations");
				list.BindingContext = new BindingContext();
				list.SelectedIndex = ((IList)list.DataSource).Count - 1;
				Click(planner, "Btn_ApplyCombination_Click");
				// Applying another combination restarts the total, so adding 10 shows 10.000000,
				// not 60.000000.
				F<NumericUpDown>(planner, "nudppm").Value = 10m;
				Click(planner, "btnAdd_Click");
				Assert.Equal("10.000000", F<TextBox>(planner, "tbxTotalPPM").Text);
			}
		}

		[Fact]
		public void A4_si549_planner_loads_the_lowest_vco_plan()
		{
			using (var planner = new FrequencyPlannerControl())
			{
				string result = null;
				// Only the message of the last ResultReported raised is kept.
				planner.ResultReported += m => result = m;
				planner.SetPartFamily(I2cAddressDialog.DeviceSeries.Si549);
				planner.OpenDevice();
				F<NumericUpDown>(planner, "nudFout").Value = 100m;
				Click(planner, "btnGo_Click");
				Assert.Equal("Frequency plan loaded.", result);
				Assert.NotEqual("", F<RichTextBox>(planner, "rtbPlan").Text);
				var combos = (IList)F<ListBox>(planner, "LB_dividerCombinations").DataSource;
				string[] first = ((string)combos[0]).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
				Assert.Equal("10.800000", first[0]);
				// The first field reads 10.800000, which is 100 × 108 / 1000, and its divider
				// fields must multiply to 108.
				Assert.Equal(108 * 1, int.Parse(first[1]) * int.Parse(first[2]));
				Assert.NotEqual("", planner.CheckFrequency(900000000L));
			}
		}

		[Fact]
		public void A5_settings_dialog_defaults_and_update_check_of_a_version_file()
		{
			using (var dialog = new CrystalConfigDialog())
			{
				dialog.Device = I2cAddressDialog.DeviceSeries.Si514;
				Assert.Equal(31980000L, dialog.CrystalHz);
				Assert.Equal(2080000000L, dialog.MinFreqHz);
			}
			string file = Path.GetTempFileName();
			try
			{
				// the setting points the check at a version file on this machine
				App.Crystal.VerChk.SoftwareVersionChecker.VersionFileUrlSetting = new Uri(file).AbsoluteUri;
				var newer = new App.Crystal.VerChk.SoftwareVersionChecker("Clock Toolkit", true, "http://www.valmerix.com/version.txt");
				// The file is written after the checker is made and rewritten between calls, so
				// each CheckIfUpdateNeeded reads it afresh. Only the Clock Toolkit line decides:
				// the newer-looking Other Tool entry is not taken as the new version.
				File.WriteAllText(file, "Other Tool=9.9.9\nClock Toolkit=6.3.1\n");
				Assert.True(newer.CheckIfUpdateNeeded());
				Assert.Equal("6.3.1", newer.NewVersionNumber);
				File.WriteAllText(file, "Clock Toolkit=6.2.0\n");
				Assert.False(newer.CheckIfUpdateNeeded());
				App.Crystal.VerChk.SoftwareVersionChecker.VersionFileUrlSetting = new Uri(file + ".missing").AbsoluteUri;
				// A missing file gives false, not an exception.
				Assert.False(newer.CheckIfUpdateNeeded());
			}
			finally
			{
				// This runs in finally, so the setting goes back to null and the temp file is
				// removed even when an assert above has failed.
				App.Crystal.VerChk.SoftwareVersionChecker.VersionFileUrlSetting = null;
				File.Delete(file);
			}
		}

		[Fact]
		public void A5_settings_dialog_stays_open_on_a_refused_range()
		{
			using (var dialog = new CrystalConfigDialog())
			{
				bool clicked = false, stayed = false;
				// Each tick does one thing: it closes a message, or changes the range and clicks
				// OK, or records the outcome and cancels.
				var driver = new Timer() { Interval = 200 };
				driver.Tick += (s, e) =>
				{
					foreach (Form open in Application.OpenForms)
						if (open != dialog)
						{
							open.Close(); // the refusal's message
							return;
						}
					if (!clicked)
					{
						clicked = true;
						// A minimum of 5.7 above a maximum of 5.67 is the range that OK must
						// refuse.
						F<NumericUpDown>(dialog, "nudFoscMin").Value = 5.7m;
						F<NumericUpDown>(dialog, "nudFoscMax").Value = 5.67m;
						// clicked from outside this tick, so that the next tick closes the refusal's message
						dialog.BeginInvoke(new Action(() => F<Button>(dialog, "btnOk").PerformClick()));
						return;
					}
					// This is reached only on a tick with no other form open, that is, after the
					// refusal's message was closed. A dialog that had accepted the range would no
					// longer be visible.
					stayed = dialog.Visible;
					driver.Stop();
					// Setting DialogResult on a modal form closes it, so ShowDialog returns
					// Cancel.
					dialog.DialogResult = DialogResult.Cancel;
				};
				driver.Start();
				Assert.Equal(DialogResult.Cancel, dialog.ShowDialog());
				driver.Dispose();
				Assert.True(stayed);
				// The refused value is left in the box, not reset.
				Assert.Equal(5.7m, F<NumericUpDown>(dialog, "nudFoscMin").Value);
			}
		}

		[Fact]
		public void A6_board_jobs_report_that_no_board_answers()
		{
			FrequencyValidator.SerialNumber = "EC300-1";
			FrequencyValidator.I2cAddress = 0x55;
			// With no board attached, the search reports failure through its ConnectionResult,
			// while the direct reads and writes below throw CommunicationException.
			ConnectionResult found = FrequencyValidator.FindProgrammer();
			Assert.True(found.Failed);
			Assert.Contains("USBXpress", found.ErrorMessage);
			Assert.Throws<CommunicationException>(() => FrequencyValidator.ReadSerialNumber());
			var evb = new UniOscEVB("EC300-1");
			Assert.Throws<CommunicationException>(() => evb.ReadVDD());
			Assert.Throws<CommunicationException>(() => evb.SetVDD(UniOscEVB.VDDOptions.EVB_3p3));
			var control = new LowLevelControl();
			Assert.Throws<CommunicationException>(() => control.Open("EC300-1", 0x55));
		}
	}
}
