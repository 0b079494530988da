/*
 * Plots phase-noise simulation results against offset frequency. The output curve sits on the left
 * axis; an optional input curve sits on a secondary right axis, and each axis label is coloured
 * like its curve. Both Y ranges are rounded to 10-unit grid steps and padded to the same number of
 * steps, so the gridlines of the two axes coincide. The X axis gets custom labels at every decade,
 * and the crosshair text is rewritten with formatted frequencies and dBc/Hz values. Clear_Data
 * empties the chart between runs.
 */
using DoubleRange = Com.ValmeRix.Timing.Device.Misc.MinMaxDoubleRange;
using System;
using System.Collections.Generic;
using System.Linq;
using DevExpress.Xpf.Charts;
using System.Windows.Media;
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Windows.Internal
{
	/// <summary>
	/// Interaction logic for PhaseNoiseChartControl.xaml
	/// </summary>
	public partial class PhaseNoiseChartControl : UserControl
	{
		/// <summary>
		/// Y grid step, used both for rounding axis ranges and as the axis grid spacing.
		/// </summary>
		private int y_axis_grid_interval = 10;

		/// <summary>
		/// Each colour is used for its series brush and for the matching axis labels and title.
		/// </summary>
		Color color_jpll = Color.FromRgb(52, 100, 158);
		Color color_jin = Color.FromRgb(164, 65, 61);

		public PhaseNoiseChartControl()
		{
			InitializeComponent();

			JPLL_Series.Points.Clear(); // There's sometimes some default junk in there
			IN_Series.Points.Clear();

			// Adds labels at 1, 10, 100 … 1e10, eleven decade marks in all.
			for (double d = 1; d <= 10000000000.0; d *= 10)
			{
				Diagram.ActualAxisX.CustomLabels.Add(new CustomAxisLabel(d, d.ToString_Freq_Pretty(0)));
			}

			this.Chart.CustomDrawCrosshair += Chart_CustomDrawCrosshair;
		}

		public void Update_Data(PhaseNoiseSimulator.Result result, bool show_input_in_if_avail)
		{
			this.Chart.CrosshairEnabled = true;
			Chart.Legend.DataContext = result.RMS_Jitter_Formatted + " (BW " + result.IBW_Start_Freq_Actual.ToString_Freq_Pretty(1) + " - " + result.IBW_End_Freq_Actual.ToString_Freq_Pretty(1);

			this.JPLL_Series.Brush = new SolidColorBrush(color_jpll);
			this.JPLL_Series.DisplayName = result.Config.Output.Name + ": " + result.Config.Output.Frequency.ToFreqString(Timing.Misc.RationalFraction.FormatMode.Pretty_Freq, Timing.Misc.RationalFraction.Rounding.Exact, 16);
			// Offsets supply the X values and output magnitudes the Y values.
			this.JPLL_Series.DataSource = new ChartDataSourceWrapper(result.Offset_Freqs, result.Output_Mag);

			// The input curve is hidden when the result has no input phase noise or the caller
			// turns it off. The left axis alone then covers the output range.
			if (result.Input_PN == null || !show_input_in_if_avail)
			{
				this.IN_Series.Visible = false;
				this.SecondaryAxisY.Visible = false;

				SetupYAxis(LeftAxis, GetAxisMagRange(result.Output_Mag));
				LeftAxisLabels.Foreground = LeftAxisTitle.Foreground = new SolidColorBrush(Colors.Black);
			}
			else
			{
				LeftAxisLabels.Foreground = LeftAxisTitle.Foreground = new SolidColorBrush(color_jpll);
				RightAxisLabels.Foreground = RightAxisTitle.Foreground = new SolidColorBrush(color_jin);
				this.SecondaryAxisY.Visible = true;
				this.IN_Series.Visible = true;
				this.IN_Series.Brush = new SolidColorBrush(color_jin);
				this.IN_Series.DisplayName = result.Config.Input.Name + ": " + result.Config.Input.Frequency.ToFreqString(Timing.Misc.RationalFraction.FormatMode.Pretty_Freq, Timing.Misc.RationalFraction.Rounding.Exact, 16);
				this.IN_Series.DataSource = new ChartDataSourceWrapper(result.Offset_Freqs, result.Input_Mag);
				// Attaches the input curve to the right-hand axis, so it keeps its own scale.
				this.IN_Series.SetValue(XYDiagram2D.SeriesAxisYProperty, this.SecondaryAxisY);

				DoubleRange output_range = GetAxisMagRange(result.Output_Mag);
				// The int cast applies before the division. Because the ranges come out of
				// Round_To_Interval with the 10 step, this counts whole grid steps.
				int output_range_intervals = (int)Math.Abs(output_range.Max - output_range.Min) / y_axis_grid_interval;

				DoubleRange input_range = GetAxisMagRange(result.Input_PN.Mag);
				int input_range_intervals = (int)Math.Abs(input_range.Max - input_range.Min) / y_axis_grid_interval;

				// Only the Max of the axis with fewer steps is extended. Example: output -160..-80
				// gives 8 steps and input -150..-110 gives 4, so the input becomes -150..-70; both
				// axes now have 8 steps and their gridlines meet.
				if (output_range_intervals < input_range_intervals)
				{
					output_range = new DoubleRange(output_range.Min, output_range.Min + input_range_intervals * y_axis_grid_interval);
				}
				else if (output_range_intervals > input_range_intervals)
				{
					input_range = new DoubleRange(input_range.Min, input_range.Min + output_range_intervals * y_axis_grid_interval);
				}

				SetupYAxis(LeftAxis, output_range);
				SetupYAxis(SecondaryAxisY, input_range);
			}
			
			// No side margins, so the curve spans the X axis edge to edge.
			AxisXRange.ActualWholeRange.AutoSideMargins = false;
			AxisXRange.ActualWholeRange.SideMarginsValue = 0;

			Chart.Legend.Visibility = Visibility.Visible;
		}

		/// <summary>
		/// Pins the axis to exactly the given range with no margins, so the step alignment done
		/// above is not undone by auto-scaling.
		/// </summary>
		private void SetupYAxis(AxisY2D axis, DoubleRange range)
		{
			axis.NumericScaleOptions.GridSpacing = y_axis_grid_interval;

			axis.ActualWholeRange.AutoSideMargins = false;
			axis.ActualWholeRange.SideMarginsValue = 0;
			axis.ActualWholeRange.SetMinMaxValues(range.Min, range.Max);
		}

		/// <summary>
		/// Min and Max of an empty sequence throw, so at least one magnitude is required.
		/// </summary>
		private DoubleRange GetAxisMagRange(IEnumerable<double> vals)
		{
			return RangeUtils.Round_To_Interval(vals.Min(), vals.Max(), y_axis_grid_interval);
		}

		public void Clear_Data()
		{
			this.Chart.CrosshairEnabled = false;
			// Empty arrays instead of dropping the data sources, so both series stay bound but
			// draw nothing.
			this.JPLL_Series.DataSource = new ChartDataSourceWrapper(new double[] { }, new double[] { });
			this.IN_Series.DataSource = new ChartDataSourceWrapper(new double[] { }, new double[] { });
			Chart.Legend.Visibility = Visibility.Hidden;
		}

		public void Render_To_PNG(double w_inches, double h_inches, int dpi, string filename)
		{
			UIUtils.Render_Offscreen_To_PNG(this, w_inches, h_inches, dpi, filename);
		}

		private void Chart_CustomDrawCrosshair(object sender, CustomDrawCrosshairEventArgs e)
		{
			// Nothing to relabel when the crosshair is not over any series.
			if (e.CrosshairElementGroups.Count == 0) return;
			try
			{
				// This means the mouse is just on one curve
				if (e.CrosshairElementGroups[0].CrosshairElements.Count == 1)
				{
					foreach (CrosshairElementGroup cg in e.CrosshairElementGroups)
					{
						CrosshairElement element = cg.CrosshairElements[0];
						// The point argument arrives as text and is parsed back into a frequency.
						double offset_freq = Double.Parse(element.SeriesPoint.Argument);
						double mag = element.SeriesPoint.Value;
						element.LabelElement.Text = mag.ToString("F2") + " dBc/Hz at " + offset_freq.ToString_Freq_Pretty(2);
					}
				}
				// This means the mouse is between two curves
				else
				{
					CrosshairElementGroup group = e.CrosshairElementGroups[0];
					// With several curves, the shared header holds the offset frequency and each
					// element label names its series.
					double offset_freq = Double.Parse(group.HeaderElement.Text);
					group.HeaderElement.Text = offset_freq.ToString_Freq_Pretty(2);
					foreach (CrosshairElement element in group.CrosshairElements)
					{
						double mag = element.SeriesPoint.Value;
						element.LabelElement.Text = element.Series.DisplayName + ": " + mag.ToString("F2") + " dBc/Hz";
					}
				}
			}
			catch
			{
			}
		}
	}
}
