// Stand-in for DevExpress.Xpf.Charts (DevExpress WPF charts): the chart, diagram, axes, series and
// crosshair types that the code sets up. The chart draws its line series as polylines in a plain box.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media;
using System.Windows.Shapes;

namespace DevExpress.Xpf.Charts
{
	public enum HorizontalPosition { Left, LeftOutside, Center, Right, RightOutside }
	public enum VerticalPosition { Top, TopOutside, Center, Bottom, BottomOutside }
	public enum AxisAlignment { Near, Far, Zero }

	public class Legend : ContentControl
	{
		public HorizontalPosition HorizontalPosition { get; set; }
		public VerticalPosition VerticalPosition { get; set; }
	}

	public class AxisLabel : Control
	{
	}

	public class AxisTitle : ContentControl
	{
	}

	public class CustomAxisLabel
	{
		public CustomAxisLabel() { }
		public CustomAxisLabel(object value, object content) { Value = value; Content = content; }
		public object Value { get; set; }
		public object Content { get; set; }
	}

	/// <summary>The range an axis shows; SetMinMaxValues fixes it, otherwise it follows the data.</summary>
	public class Range
	{
		public bool AutoSideMargins { get; set; } = true;
		public double SideMarginsValue { get; set; }
		public object MinValue { get; private set; }
		public object MaxValue { get; private set; }
		/// <summary>
		/// The two values are only stored, and Draw never reads them. DevExpress fixes the axis to
		/// this range instead.
		/// </summary>
		public void SetMinMaxValues(object min, object max) { MinValue = min; MaxValue = max; }
	}

	public class NumericScaleOptions
	{
		public double GridSpacing { get; set; } = 1;
	}

	public abstract class AxisBase : FrameworkElement
	{
		public AxisLabel Label { get; set; }
		public AxisTitle Title { get; set; }
		public bool GridLinesVisible { get; set; }
		public bool Visible { get; set; } = true;
		public bool Logarithmic { get; set; }
		public Range WholeRange { get; set; } = new Range();
		public Range ActualWholeRange => WholeRange;
		public NumericScaleOptions NumericScaleOptions { get; set; } = new NumericScaleOptions();
		public List<CustomAxisLabel> CustomLabels { get; } = new List<CustomAxisLabel>();
	}

	public class AxisX2D : AxisBase { }
	public class AxisY2D : AxisBase { }
	public class SecondaryAxisY2D : AxisY2D
	{
		public AxisAlignment Alignment { get; set; } = AxisAlignment.Near;
	}

	public class SeriesPoint
	{
		public SeriesPoint() { }
		public SeriesPoint(string argument, double value) { Argument = argument; Value = value; }
		public string Argument { get; set; }
		public double Value { get; set; }
	}

	/// <summary>A line series: its points come from Points or from DataSource (items with Argument and Value members).</summary>
	public class LineSeries2D : FrameworkElement
	{
		public ObservableCollection<SeriesPoint> Points { get; } = new ObservableCollection<SeriesPoint>();
		public Brush Brush { get; set; } = Brushes.Black;
		public string DisplayName { get; set; }
		public bool Visible { get; set; } = true;
		public string ArgumentDataMember { get; set; } = "Argument";
		public string ValueDataMember { get; set; } = "Value";
		object _dataSource;
		public object DataSource { get => _dataSource; set { _dataSource = value; Changed?.Invoke(); } }
		internal event Action Changed;

		internal IEnumerable<Point> Data()
		{
			foreach (var p in Points)
				if (double.TryParse(p.Argument, out double x))
					yield return new Point(x, p.Value);
			if (DataSource is IEnumerable items)
				foreach (var item in items)
				{
					var t = item.GetType();
					object a = t.GetProperty(ArgumentDataMember)?.GetValue(item);
					object v = t.GetProperty(ValueDataMember)?.GetValue(item);
					if (a != null && v != null)
						yield return new Point(Convert.ToDouble(a), Convert.ToDouble(v));
				}
		}
	}

	[ContentProperty("Series")]
	public class XYDiagram2D : FrameworkElement
	{
		public static readonly DependencyProperty SeriesAxisYProperty = DependencyProperty.RegisterAttached("SeriesAxisY", typeof(AxisY2D), typeof(XYDiagram2D));
		public static void SetSeriesAxisY(LineSeries2D series, AxisY2D axis) => series.SetValue(SeriesAxisYProperty, axis);
		public static AxisY2D GetSeriesAxisY(LineSeries2D series) => (AxisY2D)series.GetValue(SeriesAxisYProperty);

		public AxisX2D AxisX { get; set; } = new AxisX2D();
		public AxisY2D AxisY { get; set; } = new AxisY2D();
		public AxisX2D ActualAxisX => AxisX;
		public AxisY2D ActualAxisY => AxisY;
		public ObservableCollection<SecondaryAxisY2D> SecondaryAxesY { get; } = new ObservableCollection<SecondaryAxisY2D>();
		public ObservableCollection<LineSeries2D> Series { get; } = new ObservableCollection<LineSeries2D>();
	}

	public class CrosshairLabelElement { public string Text { get; set; } }
	public class CrosshairGroupHeaderElement { public string Text { get; set; } }

	public class CrosshairElement
	{
		public SeriesPoint SeriesPoint { get; set; }
		public LineSeries2D Series { get; set; }
		public CrosshairLabelElement LabelElement { get; } = new CrosshairLabelElement();
	}

	public class CrosshairElementGroup
	{
		public List<CrosshairElement> CrosshairElements { get; } = new List<CrosshairElement>();
		public CrosshairGroupHeaderElement HeaderElement { get; } = new CrosshairGroupHeaderElement();
	}

	public class CustomDrawCrosshairEventArgs : EventArgs
	{
		public List<CrosshairElementGroup> CrosshairElementGroups { get; } = new List<CrosshairElementGroup>();
	}
	public delegate void CustomDrawCrosshairEventHandler(object sender, CustomDrawCrosshairEventArgs e);

	[ContentProperty("Diagram")]
	public class ChartControl : ContentControl
	{
		readonly Canvas canvas = new Canvas { ClipToBounds = true };
		readonly DockPanel panel = new DockPanel();
		Legend _legend;

		public ChartControl()
		{
			panel.Children.Add(canvas);
			base.Content = panel;
			SizeChanged += (s, e) => Draw();
		}

		public bool CrosshairEnabled { get; set; } = true;
		/// <summary>
		/// This event is never raised in this stub; DevExpress raises it while drawing the
		/// crosshair.
		/// </summary>
		public event CustomDrawCrosshairEventHandler CustomDrawCrosshair;

		public Legend Legend
		{
			get => _legend;
			set
			{
				if (_legend != null) panel.Children.Remove(_legend);
				_legend = value;
				if (value != null) { DockPanel.SetDock(value, Dock.Top); panel.Children.Insert(0, value); }
			}
		}

		XYDiagram2D _diagram;
		public XYDiagram2D Diagram
		{
			get => _diagram;
			set
			{
				_diagram = value;
				if (value != null)
					value.Series.CollectionChanged += (s, e) => { foreach (var ser in value.Series) { ser.Changed -= Draw; ser.Changed += Draw; } Draw(); };
			}
		}

		/// <summary>Draws each visible series scaled to the box (log scale on x when the axis asks for it).</summary>
		void Draw()
		{
			canvas.Children.Clear();
			if (_diagram == null || ActualWidth <= 0 || ActualHeight <= 0)
				return;
			bool logx = _diagram.AxisX.Logarithmic;
			foreach (var series in _diagram.Series.Where(s => s.Visible))
			{
				// Each series is scaled to its own minimum and maximum, so series drawn together
				// share no axes. WholeRange, the secondary axes, GridSpacing, custom labels and a
				// logarithmic Y axis are never read. DevExpress plots all series against common,
				// labelled axes.
				var pts = series.Data().Where(p => !logx || p.X > 0).Select(p => new Point(logx ? Math.Log10(p.X) : p.X, p.Y)).ToList();
				if (pts.Count < 2)
					continue;
				double x0 = pts.Min(p => p.X), x1 = pts.Max(p => p.X), y0 = pts.Min(p => p.Y), y1 = pts.Max(p => p.Y);
				double w = Math.Max(canvas.ActualWidth, 1), h = Math.Max(canvas.ActualHeight, 1);
				var line = new Polyline { Stroke = series.Brush, StrokeThickness = 1.5 };
				foreach (var p in pts)
					line.Points.Add(new Point((p.X - x0) / Math.Max(x1 - x0, 1e-12) * w, h - (p.Y - y0) / Math.Max(y1 - y0, 1e-12) * h));
				canvas.Children.Add(line);
			}
		}
	}
}
