/*
 * Unit tests, run with xUnit, for the base library: exact rational arithmetic and its text forms,
 * text, HTML and CSV table output, hex data blocks and checksums, encrypted XML settings files,
 * command-line option parsing, bit-field helpers, prime factoring, colour conversion, the task
 * queue and the regmap CSV converter. Each test builds its own objects and checks results only
 * through public members. The tests that need files write them to temporary paths and delete them
 * afterwards.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using A;
using Com.ValmeRix.Timing.Misc;
using Free.Misc;
using Xunit;

namespace Tests
{
	public class BaseLibraryTests
	{
		// D4 rational arithmetic

		[Fact]
		public void Rational_arithmetic_stays_exact()
		{
			// 1/3 + 1/6 = 2/6 + 1/6 = 3/6, and the expected "1/2" shows that the sum comes back
			// reduced to lowest terms.
			RationalFraction third = new RationalFraction(1, 3);
			RationalFraction sixth = new RationalFraction(1, 6);
			Assert.Equal("1/2", (third + sixth).ToFractionString());
			Assert.Equal("4/9", RationalFraction.Pow(new RationalFraction(2, 3), 2).ToFractionString());
			// Decimal text is read exactly: 3.5 = 35/10, which reduces to 7/2, and the next line
			// shows that the minus sign goes onto the numerator.
			Assert.Equal("7/2", new RationalFraction("3.5").ToFractionString());
			Assert.Equal("-7/2", new RationalFraction("-3.5").ToFractionString());
			// The trailing " k" scales by 1000: 2.5 × 1000 = 2500. Whole values are still written
			// over a denominator of 1.
			Assert.Equal("2500/1", new RationalFraction("2.5 k").ToFractionString());
			// The mixed form splits 7/2 into the whole part 3 and the rest 1/2.
			Assert.Equal("3 1/2", new RationalFraction(7, 2).ToMixedString());
			Assert.True(new RationalFraction(7, 2) > 3.4);
			// The short names the parts call are the same operators
			Assert.Equal(third + sixth, RationalFraction.UZ(third, sixth));
			Assert.Equal(3.5, (double)RationalFraction.GA(new RationalFraction(7, 2)));
		}

		[Fact]
		public void Rational_division_with_remainder_and_rounding()
		{
			// 7/2 divided by 1 gives the whole quotient 3 and the remainder 7/2 − 3 = 1/2.
			var r = RationalFraction.DivRem(new RationalFraction(7, 2), new RationalFraction(1));
			Assert.Equal("3/1", r.quotinent.ToFractionString());
			Assert.Equal("1/2", r.remainder.ToFractionString());
			// 10/3 ≈ 3.333, so Floor gives 3 and Ceil gives 4, both as fractions over 1.
			Assert.Equal("3/1", new RationalFraction(10, 3).Floor().ToFractionString());
			Assert.Equal("4/1", new RationalFraction(10, 3).Ceil().ToFractionString());
		}

		[Fact]
		public void Rational_rejects_zero_denominator_bad_text_and_unfit_normalization()
		{
			Assert.Throws<DivideByZeroException>(() => new RationalFraction(1, 0));
			Assert.Throws<FormattedException>(() => new RationalFraction("three"));
			// 1000/3 cannot be brought within 8-bit numerator and denominator
			Assert.Throws<FormattedException>(() => RationalFraction.Normalize(new RationalFraction(1000, 3), (byte)8, (byte)8));
			// Assert.Throws matches the exact type, so 2 raised to 1/2, which has no rational
			// value, must throw plain Exception.
			Assert.Throws<Exception>(() => RationalFraction.Pow(new RationalFraction(2), new RationalFraction(1, 2)));
		}

		// D4 text and table output

		[Fact]
		public void Text_output_joins_lines_per_format_and_renders_bars()
		{
			var lines = new List<string> { "A", "B" };
			// HTML output opens with <p>, starts each line with a tab and ends every line but the
			// last with <br />. Lines are joined by Environment.NewLine, with no trailing
			// separator.
			Assert.Equal("<p>\tA<br />" + Environment.NewLine + "\tB", TextFunctions.JoinLines(LineOutputFormat.HTML, lines));
			Assert.Equal(">>\tA" + Environment.NewLine + ">>\tB", TextFunctions.JoinLines(LineOutputFormat.Text, lines));
			// With the flag set, the count is written before the word, and only the count of 2
			// gets the plural "s".
			Assert.Equal("2 Bytes", TextFunctions.Pluralize(2, "Byte", true));
			Assert.Equal("1 Byte", TextFunctions.Pluralize(1, "Byte", true));
			// A bar whose Minimum is above its Maximum is refused with ArgumentException.
			Assert.Throws<System.ArgumentException>(() => TextFunctions.RenderBar(new TextFunctions.BarOptions { Minimum = 1, Maximum = 0 }));
		}

		[Fact]
		public void Text_format_numbers_its_tokens_in_order()
		{
			// Each @\n token takes the nth argument, counting from 1.
			Assert.Equal("a|b", TextFunctions.Format(@"@\1|@\2", "a", "b"));
		}

		[Fact]
		public void Line_output_lays_out_text_and_csv_tables()
		{
			var text = LineOutput.Create(LineOutputFormat.Text);
			text.Add_Header("Address", "Value");
			text.Add("0x10", 1);
			text.Add("0x1234", 255);
			text.Finish();
			string[] lines = text.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			// The four lines are the header, its rule and the two rows. Count counts only the data
			// rows, hence 2.
			Assert.Equal(4, lines.Length);
			// The "|" separators of the header and the first row sit at the same column.
			Assert.Equal(lines[0].IndexOf('|'), lines[2].IndexOf('|'));
			Assert.StartsWith("0x1234", lines[3]);
			Assert.Equal(2, text.Count);

			// Without a header the first row fixes the columns, and no header line or rule is written.
			var bare = LineOutput.Create(LineOutputFormat.Text);
			// With no Add_Header call, only the two rows are written, and they still line up with
			// each other.
			bare.Add("0x10", 1);
			bare.Add("0x1234", 255);
			bare.Finish();
			lines = bare.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(2, lines.Length);
			Assert.Equal(lines[0].IndexOf('|'), lines[1].IndexOf('|'));

			// The CSV table is built with the lower-level calls, and its text is read from
			// String_Builder. Plain values come out joined by bare commas.
			var csv = new LineOutput(LineOutput.LineOutputType.GeneralReport, LineOutputFormat.CSV);
			csv.Post_Headers(new List<string> { "Address", "Value" });
			csv.Add_Line(new List<string> { "0x10", "1" });
			csv.Finish_Output_Construction();
			Assert.Contains("0x10,1", csv.String_Builder.ToString());
			Assert.Equal("csv", LineOutput.File_Extension(LineOutputFormat.CSV));
		}

		[Fact]
		public void Text_table_keeps_its_rows_for_any_format_and_pads_short_rows()
		{
			// IN1 has two cells for three columns. The short row is padded, so its separator still
			// lines up with the heading's. The four lines are the heading, its underline and the
			// two rows.
			var table = new TextTable(TextTable.TableStyle.Underlined, LineOutputFormat.Text);
			table.Heading("Pin", "Mode", "Code");
			table.Row("IN0", "Low", "A");
			table.Row("IN1", "High");
			table.EndTable();
			string[] lines = table.ToString().Split(new[] { Environment.NewLine }, StringSplitOptions.RemoveEmptyEntries);
			Assert.Equal(4, lines.Length);
			Assert.Equal(lines[0].IndexOf('|'), lines[3].IndexOf('|'));
			Assert.StartsWith("IN1", lines[3]);
			// After EndTable the same rows can be written again in another format.
			Assert.Contains("IN0,Low,A", table.Format(TextTable.OutputFormat.CSV));
		}

		[Fact]
		public void Table_rows_pack_and_parse_back()
		{
			// A null cell packs to an empty field. Parsing gives strings back, so the null returns
			// as "" and 16 returns as "16".
			string line = CsvWriter.PackLine(';', new object[] { "Address", 16, null, "Value" });
			Assert.Equal("Address;16;;Value", line);
			Assert.Equal(new[] { "Address", "16", "", "Value" }, CsvReader.ParseLine(';', line));
		}

		// D4 hex files

		[Fact]
		public void Hex_data_compares_by_checksum()
		{
			Hex_Data data = new Hex_Data();
			// Bytes 01 to 04 are stored from address 0x10, so 0x12 holds the third byte, 0x03.
			// Address 0x14 is one past the end and reads as null, not 0.
			data.Add(0x10, new byte[] { 0x01, 0x02, 0x03, 0x04 });
			Assert.Equal((byte?)0x03, data.Get(0x12));
			Assert.Null(data.Get(0x14));

			// The clone has the same MD5 checksum. After the Set below, the two checksums differ,
			// which shows the change did not reach the original.
			Hex_Data copy = data.Clone();
			Assert.Equal(data.Get_MD5_Checksum(), copy.Get_MD5_Checksum());
			// A change in the last byte of a block counts too
			copy.Set(0x13, 0xFF);
			Assert.NotEqual(data.Get_MD5_Checksum(), copy.Get_MD5_Checksum());
			// 1 + 2 + 3 + 0xFF = 261, so the checksum here is the plain sum of the stored bytes.
			Assert.Equal((ulong)(1 + 2 + 3 + 0xFF), copy.Get_Checksum(0));
		}

		[Fact]
		public void Hex_data_refuses_to_save_nothing()
		{
			// Hex data with no blocks throws plain Exception when asked for Intel HEX.
			Assert.Throws<Exception>(() => new Hex_Data().To_String(Hex_Data.Format.IntelHex));
		}

		// D4 XML and encrypted project files

		public class Sample_Settings : XmlSerializableClass<Sample_Settings>
		{
			protected override string Encryption_Key => "sample-key";
			/// <summary>
			/// Get_Property and Set_Property are called without a name, yet the raised-events test
			/// below shows that each property is reported under its own name.
			/// </summary>
			public string Name { get => Get_Property<string>(); set => Set_Property(value); }
			public int Count { get => Get_Property<int>(); set => Set_Property(value); }
		}

		[Fact]
		public void Encrypted_xml_file_saves_and_loads_back()
		{
			// GetTempFileName creates an empty file, and the finally block deletes it even when an
			// assert fails.
			string path = System.IO.Path.GetTempFileName();
			try
			{
				new Sample_Settings { Name = "Clock A", Count = 3 }.Save(path);
				string raw = System.IO.File.ReadAllText(path);
				// Neither the value nor an XML declaration shows in the raw file, so the saved
				// file is not plain XML.
				Assert.DoesNotContain("Clock A", raw);
				Assert.DoesNotContain("<?xml", raw);

				Sample_Settings back = Sample_Settings.Restore(path);
				Assert.Equal("Clock A", back.Name);
				Assert.Equal(3, back.Count);
				Assert.Equal(path, back.Filename);
			}
			finally
			{
				System.IO.File.Delete(path);
			}
		}

		[Fact]
		public void Encrypted_xml_restore_refuses_a_plain_or_damaged_file()
		{
			string path = System.IO.Path.GetTempFileName();
			try
			{
				// Save_To_String gives text that Restore cannot read once it is written to a file
				// as it stands.
				System.IO.File.WriteAllText(path, new Sample_Settings { Name = "plain" }.Save_To_String());
				Assert.ThrowsAny<Exception>(() => Sample_Settings.Restore(path));
			}
			finally
			{
				System.IO.File.Delete(path);
			}
		}

		[Fact]
		public void Property_changes_are_raised_once_per_new_value()
		{
			// Setting Name to "x" a second time raises no event because the value is unchanged.
			// The expected sequence is therefore exactly Name, then Count.
			var settings = new Sample_Settings();
			var raised = new List<string>();
			settings.PropertyChanged += (s, e) => raised.Add(e.PropertyName);
			settings.Name = "x";
			settings.Name = "x";
			settings.Count = 2;
			Assert.Equal(new[] { "Name", "Count" }, raised);
		}

		// D4 command-line parsing

		public class Sample_Opts : CommandLineProgramOptions
		{
			/// <summary>
			/// Public fields become options, with underscores written as hyphens: no_header is
			/// --no-header and format_name is --format-name. A bool field is a flag that takes no
			/// value.
			/// </summary>
			public string project = "";
			public bool no_header;
			public int count;
			public string format_name;
			public LineOutputFormat Format = LineOutputFormat.Text;
		}

		public class Sample_Program : A.CommandLineProgram<Sample_Opts>
		{
			public bool Ran;
			public readonly List<string> Shown = new List<string>();
			public override void ConfigureParser(QW parser)
			{
				// The base parser setup runs first. The extra call then converts the text given
				// for format_name into the Format field.
				base.ConfigureParser(parser);
				AddLineOutputFormatOption("format_name", "Format", "format", "Output format");
			}
			/// <summary>
			/// These overrides gather messages in Shown and mark Run in Ran instead of printing or
			/// exiting, so a test can see whether the program ran or reported.
			/// </summary>
			public override void OnParseError(Exception exception) { Shown.Add(exception.Message); }
			public override void Run() { Ran = true; }
			public override void ShowErrors() { Shown.AddRange(Errors); }
			public override void ShowHelp() { Shown.Add(BuildHelp().ToString()); }
			public override void ShowVersion() { Shown.Add("version"); }
			public override void Terminate() { }
			public override void WriteLine(string format, params object[] args) { }
			public override void WriteLine() { }
		}

		[Fact]
		public void Command_line_sets_options_and_runs()
		{
			var program = new Sample_Program();
			// The options use three forms: a value in the next word (--project a.proj), a bare
			// flag (--no-header) and name=value (--count=3). "extra" matches no option, so it ends
			// up in Args.
			program.Execute(new[] { "--project", "a.proj", "--no-header", "--count=3", "--format-name=HTML", "extra" });
			Assert.True(program.Ran);
			Assert.Equal("a.proj", program.Options.project);
			Assert.True(program.Options.no_header);
			Assert.Equal(3, program.Options.count);
			Assert.Equal(LineOutputFormat.HTML, program.Options.Format);
			Assert.Equal(new[] { "extra" }, program.Options.Args);
		}

		/// <summary>
		/// The bad arguments are a missing value, a value that is not a number, an unknown option
		/// and a name that is not a LineOutputFormat. Each one must leave Ran false and put
		/// something in Shown.
		/// </summary>
		[Theory]
		[InlineData("--count")]
		[InlineData("--count=many")]
		[InlineData("--bogus")]
		[InlineData("--format-name=Paper")]
		public void Command_line_errors_are_shown_and_stop_the_run(string arg)
		{
			var program = new Sample_Program();
			program.Execute(new[] { arg });
			Assert.False(program.Ran);
			Assert.NotEmpty(program.Shown);
		}

		[Fact]
		public void Command_line_help_lists_the_options_instead_of_running()
		{
			var program = new Sample_Program();
			program.Execute(new[] { "--help" });
			Assert.False(program.Ran);
			// In the help text, an option that takes a value is listed as --name=value and a flag
			// is listed bare.
			Assert.Contains("--project=value", program.Shown[0]);
			Assert.Contains("--no-header", program.Shown[0]);
		}

		[Fact]
		public void Option_specification_gives_its_long_and_short_names_and_value_kind()
		{
			// In "--help|h:s", the long name follows the dashes, the short name follows the bar
			// and ":s" asks for a required string. ToString drops the leading dashes.
			var arg = new ArgumentDefinition("--help|h:s");
			Assert.Equal(new[] { "help" }, arg.LongOptionLs);
			Assert.Equal(new[] { 'h' }, arg.ShortOptionLs);
			Assert.Equal(OptionValueEnum.RequiredValue, arg.OptionValueType);
			Assert.Equal(typeof(string), arg.Type);
			Assert.Equal("help|h:s", arg.ToString());
		}

		[Fact]
		public void Signed_fields_read_back_and_a_full_mask_keeps_every_bit()
		{
			Assert.Equal(1, BasicTypeEx.ReadSigned(1UL, 4));
			// ToUnsigned and ReadSigned with the same 4-bit width give back -3 unchanged.
			Assert.Equal(-3, BasicTypeEx.ReadSigned(BasicTypeEx.ToUnsigned(-3, 4), 4));
			// A mask over bits 63 down to 0 has every bit set, so it equals ulong.MaxValue.
			Assert.Equal(ulong.MaxValue, BasicTypeEx.BitMask64(63, 0));
		}

		[Fact]
		public void Factor_gives_prime_factors_in_order_with_repeats()
		{
			// 12 = 2 × 2 × 3, listed in ascending order with the 2 repeated. 1 has no prime
			// factors.
			Assert.Equal(new List<int> { 2, 2, 3 }, SmallPrimeUtility.Factor(12));
			Assert.Empty(SmallPrimeUtility.Factor(1));
		}

		[Fact]
		public void Frequencies_are_written_in_each_format_mode()
		{
			var third = new RationalFraction(1, 3);
			var hz = Units.UnitID.Hertz;
			// Verbose mode writes the decimal cut to 4 places, then the fraction in parentheses.
			// The next line drops the fraction.
			Assert.Equal("0.3333 (1 / 3)", third.ToFormattedString(RationalFraction.FormatMode.Verbose, hz, RationalFraction.JOL.Wrap_In_Parens, RationalFraction.HOL.Limit_To_Max_Decimal_Places, 4));
			Assert.Equal("0.3333", third.ToFormattedString(RationalFraction.FormatMode.Verbose, hz, RationalFraction.JOL.Suppress, RationalFraction.HOL.Limit_To_Max_Decimal_Places, 4));
			// 1/3 is cut to three places, and "..." marks that the digits go on.
			Assert.Equal("0.333...", third.ToFormattedString(RationalFraction.FormatMode.Decimal, hz, RationalFraction.JOL.Suppress, RationalFraction.HOL.Ellipsis, 3));
			// 1/6 = 0.1666…, so the repeating 6 goes in parentheses after the 1, which does not
			// repeat.
			Assert.Equal("0.1(6)", new RationalFraction(1, 6).ToFormattedString(RationalFraction.FormatMode.Normal, hz, RationalFraction.JOL.Suppress, RationalFraction.HOL.RepeatingDecimals, 16));
			// the user's entry form: a plain fraction only when the decimal doesn't end
			Assert.Equal("1/3", third.ToFreqString(RationalFraction.FormatMode.ExactTimingGuru, 16));
			// 625/4 = 156.25 ends, so the decimal is written. 1/3 does not end, so it is written
			// as "1/3".
			Assert.Equal("156.25", new RationalFraction(625, 4).ToFreqString(RationalFraction.FormatMode.ExactTimingGuru, 16));
			// −2/3 = −0.666…, which rounds to −0.67 at 2 places.
			Assert.Equal("-0.67", new RationalFraction(-2, 3).ToFormattedString(RationalFraction.FormatMode.Fixed, hz, RationalFraction.JOL.Suppress, RationalFraction.HOL.All, 2));
			// 12345 = 1.2345e4, and at 3 places the trailing 5 does not lift the result to 1.235.
			Assert.Equal("1.234e4", new RationalFraction(12345).ToFormattedString(RationalFraction.FormatMode.Scientific, hz, RationalFraction.JOL.Suppress, RationalFraction.HOL.Limit_To_Max_Decimal_Places, 3));
			// 156,250,000 Hz is 156.25 MHz, and the unused places of the 6 allowed are not padded
			// with zeros.
			Assert.Equal("156.25", new RationalFraction(156250000).ToFreqString(RationalFraction.FormatMode.Decimal, RationalFraction.FreqUnit.MHz, 6));
		}

		[Fact]
		public void Force_within_limit_finds_the_closest_fraction_that_fits()
		{
			var pi = new RationalFraction(355, 113);
			// 355/113 has a denominator above 10. Within d ≤ 10 the fraction returned is 22/7.
			Assert.Equal(new RationalFraction(22, 7), RationalFraction.Force_Within_Limit(pi, (n, d) => d <= 10));
			// When the limit already holds, the same instance comes back. When no fraction fits,
			// the result is null.
			Assert.Same(pi, RationalFraction.Force_Within_Limit(pi, (n, d) => true));
			Assert.Null(RationalFraction.Force_Within_Limit(pi, (n, d) => false));
		}

		[Fact]
		public void Rational_fraction_json_reads_back_what_it_writes()
		{
			string json = Newtonsoft.Json.JsonConvert.SerializeObject(new RationalFraction(16, 19));
			Assert.Equal(new RationalFraction(16, 19), Newtonsoft.Json.JsonConvert.DeserializeObject<RationalFraction>(json));
		}

		[Fact]
		public void Colour_from_channels_has_its_hls_and_hls_helpers_give_opaque_colours()
		{
			var red = new Free.HLSRGB((byte)255, (byte)0, (byte)0);
			// For pure red, luminance is (max + min) / 2 = (1 + 0) / 2 = 0.5, and saturation is 1.
			Assert.Equal(0.5f, red.Luminance);
			Assert.Equal(1f, red.Saturation);
			Assert.Equal(255, Free.HLSRGB.HLstoRGB(0f, 0.5f, 1f).A);
		}

		public class FieldDumpNode
		{
			/// <summary>
			/// Parent points back up the tree, so walking the fields runs from root to child and
			/// back to root.
			/// </summary>
			public FieldDumpNode Parent;
			public FieldDumpNode Child;
			public TimeSpan Wait;
		}

		[Fact]
		public void Field_dump_names_a_back_reference_and_a_time_span_without_endless_descent()
		{
			var root = new FieldDumpNode { Child = new FieldDumpNode() };
			// This assignment closes the cycle. The dump must still return, and it must name both
			// the back reference and the TimeSpan field.
			root.Child.Parent = root;
			string text = ZG.GetAllChildInfo(root, new string[0], ZG.UG.H);
			Assert.Contains("Parent", text);
			Assert.Contains("Wait", text);
		}

		[Fact]
		public void Task_queue_fed_from_many_threads_runs_no_more_tasks_at_once_than_its_limit()
		{
			var queue = new TaskQueue(TaskQueue.QueueMode.WZ, 1);
			// Eight threads block on one gate so that their calls arrive together. running counts
			// the task bodies in progress and most keeps the peak. The peak is updated under a
			// lock because reading and writing most with Math.Max is not atomic.
			int running = 0, most = 0;
			for (int round = 0; round < 50; round++)
			{
				var gate = new System.Threading.ManualResetEventSlim();
				var done = new System.Threading.CountdownEvent(8);
				for (int i = 0; i < 8; i++)
					new System.Threading.Thread(() =>
					{
						gate.Wait();
						queue.YZ("task", null, () =>
						{
							int now = System.Threading.Interlocked.Increment(ref running);
							lock (queue) most = Math.Max(most, now);
							System.Threading.Thread.Sleep(2);
							System.Threading.Interlocked.Decrement(ref running);
							done.Signal();
						});
					}).Start();
				gate.Set();
				// The 10-second bound turns a hang into a failed test instead of a blocked run.
				Assert.True(done.Wait(10000));
			}
			Assert.Equal(1, most);
		}

		[Fact]
		public void Task_queue_worker_runs_a_long_backlog_without_exhausting_its_stack()
		{
			var queue = new TaskQueue(TaskQueue.QueueMode.ZZ, 1);
			var gate = new System.Threading.ManualResetEventSlim();
			var done = new System.Threading.CountdownEvent(10000);
			// This first task blocks on the gate while 10,000 more are added behind it. Opening
			// the gate leaves the whole backlog to be run in one go.
			queue.YZ("first", null, () => gate.Wait());
			for (int i = 0; i < 10000; i++)
				queue.YZ("task", null, () => done.Signal());
			gate.Set();
			Assert.True(done.Wait(60000));
		}

		[Fact]
		public void Hex_block_shifts_up_past_its_start_and_refuses_to_shift_below_zero()
		{
			var block = new Hex_Data.Block(0x10, new byte[] { 1 });
			// 0x10 + 0x20 = 0x30. Shifting by −0x40 would give a start below zero, so it throws
			// and the start stays at 0x30.
			block.Shift(0x20);
			Assert.Equal(0x30u, block.Starting_Address);
			Assert.Throws<IO>(() => block.Shift(-0x40));
			Assert.Equal(0x30u, block.Starting_Address);
		}

		[Fact]
		public void Buffer_validator_with_only_a_minimum_passes_values_at_or_above_it()
		{
			var validator = new BufferValidator(new KLL(0, 0, 5));
			// 200 and 5 pass and 4 fails, so the minimum of 5 is inclusive and no upper bound
			// applies.
			Assert.True(validator.Validate(new byte[] { 200 }).Success);
			Assert.True(validator.Validate(new byte[] { 5 }).Success);
			Assert.False(validator.Validate(new byte[] { 4 }).Success);
		}

		[Fact]
		public void Hex_data_text_shows_the_addresses()
		{
			Hex_Data data = new Hex_Data();
			data.Add(0x10, new byte[] { 0x01, 0x02 });
			Assert.StartsWith("10: Data Bytes = ", data.ToString());
			Assert.Contains("\"Length\"  = 2", data.To_String(Hex_Data.Display_Type.Summary_Format_Version_1));
		}

		[Fact]
		public void Member_info_gives_a_blank_line_for_a_null_name()
		{
			Assert.Equal(3, ZG.Info("", new Version(1, 2), "Major", null).Split('\n').Length);
		}

		[Fact]
		public void Tool_version_of_another_tool_encodes_back_to_its_bytes()
		{
			byte[] data = { 0x21, 0x03, 0x20 };
			TimingToolVersion version = new TimingToolVersion(data);
			Assert.Null(version.Tool);
			// ToBytes gives the three bytes in the reverse order, so they are reversed before the
			// comparison.
			Assert.Equal(data, version.ToBytes().Reverse());
		}

		[Fact]
		public void Regmap_csv_flags_read_only_fields_and_not_write_only_ones()
		{
			string csv = System.IO.Path.GetTempFileName(), xml = System.IO.Path.GetTempFileName();
			// The columns are the address, four empty columns, the name, the access and the
			// description. R/O should mark a field as read-only and W/O should not.
			System.IO.File.WriteAllText(csv, "Addr,,,,,Name,Access,Description\n5,,,,,RO_FIELD,R/O,a\n6,,,,,WO_FIELD,W/O,b\n");
			Com.ValmeRix.Timing.Device.Build.RegmapDataFromCsv.Parse_Csv(new Com.ValmeRix.Timing.Device.Build.RegmapDataFromCsv.Options { Input_Csv_File_Path = csv, Output_Xml_File_Path = xml });
			var regmap = (Com.ValmeRix.Timing.Device.StandardRegmapData)new System.Xml.Serialization.XmlSerializer(typeof(Com.ValmeRix.Timing.Device.StandardRegmapData)).Deserialize(new System.IO.StringReader(System.IO.File.ReadAllText(xml)));
			System.IO.File.Delete(csv); System.IO.File.Delete(xml);
			// The settings keep the order of the CSV rows, RO_FIELD first and then WO_FIELD.
			Assert.Equal(new[] { true, false }, regmap.Settings.Select(s => s.Is_Read_Only));
		}
	}
}
