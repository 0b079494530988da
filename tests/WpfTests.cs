using System;
using System.IO;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using Xunit;

namespace Tests
{
	// The non-visual rules of the WPF framework (006) that the wizard and the preferences rest on.
	public class WpfTests
	{
		public class FirstPage { }
		public class SecondPage { }

		public enum PageID
		{
			[PageControl(typeof(FirstPage))] First,
			[PageControl(typeof(SecondPage))] Second,
			Unnamed,
		}

		// A wizard page's control comes from the attribute on its page-ID member, under both names
		// the engines call; a page that names none is refused.
		[Fact]
		public void Page_control_is_the_class_its_page_id_names()
		{
			Assert.IsType<FirstPage>(PageControlFactory.Create<PageID, object>(PageID.First));
			Assert.IsType<SecondPage>(Form_Factory.New_Form_By_ID_Type<PageID, object>(PageID.Second));
			Assert.Throws<NotSupportedException>(() => PageControlFactory.Create<PageID, object>(PageID.Unnamed));
		}

		public class Prefs
		{
			public string Name = "default";
			public int Count;
		}

		// Preferences: a first start finds no file and gets the defaults; what is written is read
		// back; without new_if_missing a missing file is an error the engine catches.
		[Fact]
		public void Preferences_file_round_trip_and_first_start()
		{
			string dir = Path.Combine(Path.GetTempPath(), "WpfTests-" + Guid.NewGuid().ToString("N"));
			Directory.CreateDirectory(dir);
			try
			{
				string path = Path.Combine(dir, "Preferences.xml");
				var db = new SimpleObjectXMLDatabase<Prefs>(path, true);
				Assert.Equal("default", db.Read().Name);

				db.Write(new Prefs { Name = "mine", Count = 3 });
				var back = new SimpleObjectXMLDatabase<Prefs>(path, false).Read();
				Assert.Equal("mine", back.Name);
				Assert.Equal(3, back.Count);

				Assert.Throws<FileNotFoundException>(() => new SimpleObjectXMLDatabase<Prefs>(Path.Combine(dir, "none.xml"), false).Read());
			}
			finally { Directory.Delete(dir, true); }
		}

		// The register editors' sync: a number and its bytes (little endian, as the register
		// editor hands them over) follow each other, and a change is announced.
		[Fact]
		public void Hex_bin_dec_sync_keeps_number_and_bytes_alike()
		{
			var sync = new SyncHexBinDecEditors { Num_Bytes = 2 };
			int updates = 0;
			sync.ValueUpdated += (s, e) => updates++;
			sync.Value_Double = 0x1234;
			Assert.Equal(new byte[] { 0x34, 0x12 }, sync.Value_Bytes);
			sync.Value_Bytes = new byte[] { 0xFF, 0x01 };
			Assert.Equal(0x01FF, sync.Value_Double);
			Assert.Equal(2, updates);
		}

		public class Bits : Com.ValmeRix.Timing.WPF.Controls.IBitEditor
		{
			public event EventHandler<Com.ValmeRix.Timing.WPF.Controls.ValueUpdatedEventArgs> ValueUpdated { add { } remove { } }
			public ushort Value { get; set; }
			public int Num_Bits { get; set; }
			public bool IsEnabled { get; set; }
		}

		// An 8-byte unsigned register gets the full range 0 .. 2^64-1 for its editors.
		[Fact]
		public void Hex_bin_dec_sync_of_64_unsigned_bits_has_a_valid_range()
		{
			var sync = new SyncHexBinDecEditors { Num_Bytes = 8, Numeric_Encoding = SyncHexBinDecEditors.NumericEncoding.UnsignedInteger, Bit_Editor = new Bits() };
			sync.Start();
			Assert.Equal(0, sync.Minimum);
			Assert.Equal((double)ulong.MaxValue, sync.Maximum);
		}

		public class LiveBits : Com.ValmeRix.Timing.WPF.Controls.IBitEditor
		{
			public event EventHandler<Com.ValmeRix.Timing.WPF.Controls.ValueUpdatedEventArgs> ValueUpdated;
			public ushort Value { get; set; }
			public int Num_Bits { get; set; }
			public bool IsEnabled { get; set; }
			public void Edit() { ValueUpdated?.Invoke(this, new Com.ValmeRix.Timing.WPF.Controls.ValueUpdatedEventArgs()); }
		}

		// A 16-bit bit editor never takes a wider value, so a bit edit can't cut its upper bits.
		[Fact]
		public void Hex_bin_dec_sync_keeps_bits_above_16_from_the_bit_editor()
		{
			var bits = new LiveBits();
			var sync = new SyncHexBinDecEditors { Num_Bits = 24, Bit_Editor = bits };
			sync.Start(0x123456);
			bits.Edit();
			Assert.Equal(0x123456, sync.Value_Double);
		}

		// E1: the app reaches a family's wizard and EVB window through its registered UI service; a
		// family that nothing registered is refused by name, never handed on as null.
		[Fact]
		public void Unregistered_family_ui_service_is_refused()
		{
			Assert.Throws<Latino.Exception>(() => Com.ValmeRix.Timing.Device.WPF.Misc.PartFamilyUIServices.Service(Com.ValmeRix.Timing.Device.Misc.PartFamilyID.Si5302));
		}

		// F3: the dashboard's draft datasheet addendum is the design's report, written as a PDF.
		[Fact]
		public void Datasheet_addendum_writes_the_design_report_as_pdf()
		{
			var design = new Com.ValmeRix.Timing.Device.SiMock1.Misc.SiMock1PartFamilyService().Create_New_Design(Com.ValmeRix.Timing.Device.Misc.PartID.Si5386);
			var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid() + ".pdf");
			Com.ValmeRix.Timing.Device.WPF.Misc.DatasheetAddendumPDF.Write_PDF((Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan)design, file, Com.ValmeRix.Timing.Device.WPF.Misc.DatasheetAddendumType.Draft_Dist);
			var pdf = File.ReadAllText(file);
			File.Delete(file);
			Assert.StartsWith("%PDF", pdf);
			Assert.Contains("Si5386", pdf);
		}

		// The phase-noise report: an extra summary row shows its title once, and its description
		// lines sit inside the row's cell.
		[Fact]
		public void Report_summary_row_keeps_its_description_in_the_cell()
		{
			var sb = new Com.ValmeRix.Timing.Device.StrBuilder();
			var row = new Com.ValmeRix.Timing.Device.Misc.PhaseNoiseSimulator.ReportRow { Title = "Jitter", Description = { "a", "b" } };
			typeof(Com.ValmeRix.Timing.Device.WPF.Misc.PhaseNoiseSimulationReportGenerator)
				.GetMethod("Generate_Extra_Summary_Rows", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static)
				.Invoke(null, new object[] { sb, new[] { row } });
			var html = System.Text.RegularExpressions.Regex.Replace(sb.ToString(), @"\s+", " ");
			Assert.Single(System.Text.RegularExpressions.Regex.Matches(html, "Jitter"));
			Assert.Contains(@"<td colspan=""3""> a <br/> b </td></tr></table>", html);
		}
	}
}
