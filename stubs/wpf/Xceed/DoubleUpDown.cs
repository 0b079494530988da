// Stand-in for Xceed.Wpf.Toolkit.DoubleUpDown (Extended WPF Toolkit): a text box that holds a double,
// with the members the code calls. Spinning is by the arrow keys.
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace Xceed.Wpf.Toolkit
{
	public class DoubleUpDown : TextBox
	{
		public static readonly DependencyProperty ValueProperty = DependencyProperty.Register("Value", typeof(double?), typeof(DoubleUpDown),
			new FrameworkPropertyMetadata(null, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, (d, e) => ((DoubleUpDown)d).OnValueChanged(e)));
		public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(double.MinValue));
		public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(double.MaxValue));
		public static readonly DependencyProperty IncrementProperty = DependencyProperty.Register("Increment", typeof(double), typeof(DoubleUpDown), new FrameworkPropertyMetadata(1.0));
		public static readonly DependencyProperty FormatStringProperty = DependencyProperty.Register("FormatString", typeof(string), typeof(DoubleUpDown), new FrameworkPropertyMetadata("", (d, e) => ((DoubleUpDown)d).Show()));

		public static readonly RoutedEvent ValueChangedEvent = EventManager.RegisterRoutedEvent("ValueChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<object>), typeof(DoubleUpDown));

		public event RoutedPropertyChangedEventHandler<object> ValueChanged
		{
			add { AddHandler(ValueChangedEvent, value); }
			remove { RemoveHandler(ValueChangedEvent, value); }
		}

		public double? Value { get => (double?)GetValue(ValueProperty); set => SetValue(ValueProperty, value); }
		public double Minimum { get => (double)GetValue(MinimumProperty); set => SetValue(MinimumProperty, value); }
		public double Maximum { get => (double)GetValue(MaximumProperty); set => SetValue(MaximumProperty, value); }
		public double Increment { get => (double)GetValue(IncrementProperty); set => SetValue(IncrementProperty, value); }
		public string FormatString { get => (string)GetValue(FormatStringProperty); set => SetValue(FormatStringProperty, value); }

		bool _showing;

		void OnValueChanged(DependencyPropertyChangedEventArgs e)
		{
			Show();
			RaiseEvent(new RoutedPropertyChangedEventArgs<object>(e.OldValue, e.NewValue, ValueChangedEvent));
		}

		void Show()
		{
			_showing = true;
			Text = Value.HasValue ? Value.Value.ToString(FormatString ?? "", CultureInfo.CurrentCulture) : "";
			_showing = false;
		}

		protected override void OnTextChanged(TextChangedEventArgs e)
		{
			base.OnTextChanged(e);
			if (_showing)
				return;
			if (string.IsNullOrWhiteSpace(Text))
				Value = null;
			else if (double.TryParse(Text, NumberStyles.Float, CultureInfo.CurrentCulture, out double v))
				Value = Math.Max(Minimum, Math.Min(Maximum, v));
		}

		protected override void OnPreviewKeyDown(KeyEventArgs e)
		{
			// Only the Up and Down keys spin, counting an empty value as zero. There are no
			// spinner buttons and no mouse-wheel spinning, both of which Xceed's DoubleUpDown has.
			if (e.Key == Key.Up || e.Key == Key.Down)
			{
				double v = (Value ?? 0) + (e.Key == Key.Up ? Increment : -Increment);
				Value = Math.Max(Minimum, Math.Min(Maximum, v));
				e.Handled = true;
			}
			base.OnPreviewKeyDown(e);
		}
	}
}
