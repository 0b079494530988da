/*
 * Holds the data types for phase noise simulation: a configuration, frequency/magnitude point
 * sets, notes aimed at the GUI or the report, and a result with RMS jitter and CSV export. Static
 * helpers read a two-column CSV of points and smooth it with a clipped moving average. They also
 * drop points that rise above that smoothed curve as spurs. Remove_Spurs relies on Average
 * returning one value per input point at the same index. Derived simulators can add rows to the
 * report summary table through a virtual hook.
 */
using FloatRange = Com.ValmeRix.Timing.Device.Misc.MinMaxDoubleRange;
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Misc;
using System.Text.RegularExpressions;
using System.Numerics;
using Free.Misc;
using System.IO;
using System.Globalization;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Misc
{
	public class PhaseNoiseSimulator
	{
		public static string General_Note;
		public static string Ideal_Input_PN_Label;
		public static string High_Jitter_Input_PN_Label;

		[Serializable]
		public enum InputPNMode
		{
			File,
			Ideal,
			HighJitter,
			// Members that callers name, with values of their own.
			Flat_Noise_0_Hz,
			Flat_Noise_10_MHz,
			HighSpeedIODefaults,
			None,
			Use_Output_Config

		}

		/// <summary>
		/// Filter uses HasFlag, so Filter(GUI) returns notes aimed at GUI or Both, while
		/// Filter(Both) returns only notes aimed at Both.
		/// </summary>
		[Flags]
		public enum NoteTarget
		{
			GUI = 0x01,
			Report = 0x02,
			Both = GUI | Report
		}

		public class Note
		{
			public NoteTarget Target;
			public string Text;
		}

		public class NoteList: List<Note>
		{
			public NoteList() : base() {}
			public void Add( NoteTarget target, string format, params object[] args )
			{
				base.Add( new Note
				{
					Target = target,
					Text = StrEx.Format( format, args ) 
				} );
			}

			/// <summary>
			/// Notes added without a target go to both the GUI and the report.
			/// </summary>
			public void Add( string format, params object[] args )
			{
				Add( NoteTarget.Both, format, args );
			}

			public Note[] Filter(NoteTarget target)
			{
				return this.Where( vd => vd.Target.HasFlag( target ) ).ToArray();
			}
		}
		public class PointData
		{
			public IList<double> Freq;
			public IList<double> Mag;

			public PointData()
			{
				Freq = new List<double>();
				Mag = new List<double>();
			}
			public PointData( IList<double> freq, IList<double> mag)
			{
				Freq = freq;
				Mag = mag;
			}
			/// <summary>
			/// Count comes from Freq alone; Save_CSV indexes Mag by the same position, so both
			/// lists must have equal length.
			/// </summary>
			public int Count { get { return Freq.Count; } }

			public void Save_CSV( string csv_filename )
			{
				var writer = File.CreateText( csv_filename );
				writer.WriteLine( "Freq_Hz, Mag_dBc/Hz" );
				for (int i = 0; i < Freq.Count; i++)
				{
					writer.WriteLine( Freq[i] + "," + Mag[i] );
				}
				writer.Close();
			}
		}

		public class Result
		{
			public IPhaseNoiseSimulator Simulator;
			public ISingleDeviceDesignWithPlan Design;
			public SimConfig Config;
			public PointData Input_PN;
			public IList<double> Offset_Freqs;
			public IList<double> Input_Mag;
			public IList<double> Output_Mag;

			public double IBW_Start_Freq_Actual;
			public double IBW_End_Freq_Actual;
			public double RMS_Jitter_Seconds;

			public NoteList Notes = new NoteList();

			public Result()
			{}

			public int Count { get { return Offset_Freqs.Count; } }
			/// <summary>
			/// First() and Last() throw InvalidOperationException when Offset_Freqs is empty.
			/// </summary>
			public FloatRange Offset_Freq_Range { get { return new FloatRange( Offset_Freqs.First(), Offset_Freqs.Last() ); } }
			public bool Uses_Input { get { return Simulator.Uses_Input(Config.Output); } }

			public string RMS_Jitter_Formatted { get { return HumanReadable.To_String_N( RMS_Jitter_Seconds, 1 ); } }

			public void Save_Points( string csv_filename )
			{
				// The input column is written only when the output uses the input and the input
				// noise came from a file. Otherwise the file has just the offset and output
				// columns.
				var used_input = Uses_Input && Config.Input_PN_Mode == InputPNMode.File; 
				var row = new StringList("Offset Frequency");
				if (used_input)
					row.Add( Config.Input.Name );
				row.Add( Config.Output.Name );

				var writer = File.CreateText( csv_filename );
				writer.WriteLine( row.To_Delimited( "," ) );
				for (int i = 0; i < Offset_Freqs.Count; i++)
				{
					// "E16" writes scientific notation with sixteen decimals, so 1000 becomes
					// 1.0000000000000000E+003.
					row = new StringList( new string[] { Offset_Freqs[i].ToString("E16") } );
					if (used_input)
						row.Add( Input_Mag[i].ToString("E16") );
					row.Add( Output_Mag[i].ToString("E16") );
					writer.WriteLine( row.To_Delimited( "," ) );
				}
				writer.Close();
			}
		}

		public class SimConfig
		{
			public static double Default_IBW_Start_Freq;
			public static double Default_IBW_End_Freq;

			public ISingleDeviceDesign Design;
			public IDesignClockInputConfig Input;
			public InputPNMode Input_PN_Mode = InputPNMode.Ideal;
			public string Input_PN_CSV_Filename = null;
			public IDesignClockOutputConfig Output;

			/// <summary>
			/// Instance defaults give an integration band from 12 kHz to 20 MHz.
			/// </summary>
			public double IBW_Start_Freq = 12000;
			public double IBW_End_Freq = 20E6;
		}

		/// <summary>
		/// An extra row of the report's summary table: its title and lines of description.
		/// </summary>
		public class ReportRow
		{
			public string Title { get; set; }
			public IList<string> Description { get; set; } = new List<string>();
		}

		public enum ReportSummaryTablePosition
		{
			BeforeInput,
			AfterOutput
		}

		public PhaseNoiseSimulator()
		{ }

		#region Main Operational Methods

		/// <summary>
		/// A point is kept only if its magnitude is at most mag_threshold above the smoothed value
		/// at the same index. With the default 2, a point at -100 over an average of -105 is
		/// dropped, and -104 is kept.
		/// </summary>
		public static PointData Remove_Spurs( PointData data, int avg_window = 20, double mag_threshold = 2 )
		{
			var avgd = Average( data, avg_window, true );
			var filtered = new PointData();
			for (int i = 0; i < data.Count; i++)
			{
				if (data.Mag[i] <= avgd.Mag[i] + mag_threshold)
				{
					filtered.Freq.Add( data.Freq[i] );
					filtered.Mag.Add( data.Mag[i] );
				}
			}
			return filtered;
		}

		/// <summary>
		/// Adjust_End_Slope uses a linear fit line to adjust the end slope of the Averaged points
		/// since the end of the points cannot be just averaged.
		/// </summary>
		public static PointData Average( PointData data, int look_behind_ahead_size, bool adjust_end_slope = true)
		{
			// The result's Freq is the same list object as the input's; only Mag is a new array.
			var averaged = new PointData( data.Freq, new double[data.Count] );
			for(int i = 0; i < data.Count; i++)
			{
				double sum = 0;
				int num = 0;
				// The window is clipped at both ends. With size 20, index 0 averages points 0 to
				// 20 (21 values), while an interior index averages 41 values.
				for(int num_looker = i - look_behind_ahead_size; num_looker <= i + look_behind_ahead_size; num_looker++)
				{
					if (num_looker >= 0 && num_looker < data.Count)
					{
						sum += data.Mag[num_looker];
						num ++;
					}
				}
				averaged.Mag[i] = sum / num;
			}

			// Lines are fitted through the first and last look_behind_ahead_size raw points and
			// evaluated at the end frequencies. The end points are then pulled toward the fitted
			// value, with the correction fading linearly to zero over size points. For example, an
			// average of -100 and a fit of -110 give slope -0.1, and index 0 becomes -100 -
			// (-100)(-0.1)(1) = -110.
			if (adjust_end_slope)
			{
				// Fix up left slope
				var freqs = data.Freq.Take( look_behind_ahead_size ).ToArray();
				var mags = data.Mag.Take( look_behind_ahead_size ).ToArray();
				var fn = MathNet.Numerics.Fit.LineFunc( freqs, mags );
				var left_origin_point = averaged.Mag[0]; // averaged point at the end
				var left_fitted_point = fn( data.Freq[0] ); // fitted line point at the end
				var left_slope = 1 - left_fitted_point / left_origin_point;

				// Fix up right slope
				freqs = Sequences.Take_Last( data.Freq, look_behind_ahead_size ).ToArray();
				mags = Sequences.Take_Last( data.Mag, look_behind_ahead_size ).ToArray();
				fn = MathNet.Numerics.Fit.LineFunc( freqs, mags );
				var right_origin_point = averaged.Mag.Last(); // averaged point at the end
				var right_fitted_point = fn( data.Freq.Last() ); // fitted line point at the end
				var right_slope = 1 - right_fitted_point / right_origin_point;

				// Math.Min keeps short inputs in range. When there are fewer than twice the size
				// in points, the left and right corrections overlap on the same points.
				for (int i = 0; i < Math.Min( look_behind_ahead_size, averaged.Mag.Count ); i++)
				{
					averaged.Mag[i] -= averaged.Mag[i] * left_slope * (look_behind_ahead_size - i) / look_behind_ahead_size;
					averaged.Mag[averaged.Mag.Count-1-i] -= averaged.Mag[averaged.Mag.Count-1-i] * right_slope * (look_behind_ahead_size - i) / look_behind_ahead_size;
				}
			}

			return averaged;
		}
		#endregion

		#region General CSV Parsing and Handling Methods
		public static PointData Parse_CSV_Plot_Data( string csv_filename)
		{
			// The filename doubles as the description in the error thrown for a file without data.
			using (var filestream = File.OpenRead( csv_filename ))
				return Parse_CSV_Plot_Data( filestream, csv_filename );
		}

		public static PointData Parse_CSV_Plot_Data( Stream stream, string description)
		{
			PointData data = new PointData();
			var rdr = new CSVReader( stream );

			string[] line;
			while( (line = rdr.Read__Next_Line()) != null )
			{
				// A row is used only if it has exactly two fields and its first field matches the
				// numeric pattern. Header and other rows are skipped.
				if (line.Length == 2 && Regex.IsMatch( line[0], @"\s*[+\-0-9.][0-9.E+\-]+\s*" ))
				{
					// double.Parse uses the invariant culture, so a dot is always read as the
					// decimal separator.
					data.Freq.Add( double.Parse(line[0], CultureInfo.InvariantCulture) );
					data.Mag.Add( double.Parse( line[1], CultureInfo.InvariantCulture ) );
				}
			}

			// Throws a plain Exception when no row qualified, so callers never get an empty
			// PointData from parsing.
			if (data.Count == 0)
			{
				throw new Exception( "No data found in CSV plot file: " + description );
			}

			return data;
		}

		#endregion

		#region Extra Global Methods for Report
		/// <summary>
		/// This function is declared virtual to enable specific devices to overwrite it and 
		/// insert additional details that may be pertinent to the specific device.
		/// </summary>
		public virtual IEnumerable<A.ExtraReportSummaryRow> Define_Extra_Report_Summary_Rows( ReportSummaryTablePosition pos )
		{ 
			// The base version adds no rows at either position.
			return Enumerable.Empty<A.ExtraReportSummaryRow>(); 
		}
		#endregion
	}
}
