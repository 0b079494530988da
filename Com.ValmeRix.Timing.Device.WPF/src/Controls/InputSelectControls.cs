using System;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;

using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// The input clock's load-capacitance choice (the Si535x input select control names it): R_Slider binds a combo of
	/// the property's values to the object's property.
	/// </summary>
	public class ClockInputControl : UserControl
	{
		private readonly ComboBox Combo = new ComboBox();

		public ClockInputControl()
		{
			this.Content = this.Combo;
		}

		public void R_Slider(object obj, string property)
		{
			Type type = obj.GetType().GetProperty(property).PropertyType;
			this.Combo.ItemsSource = type.IsEnum ? Enum.GetValues(type) : null;
			this.Combo.SetBinding(Selector.SelectedItemProperty, new Binding(property) { Source = obj, Mode = BindingMode.TwoWay });
		}
	}

	/// <summary>
	/// The input selection of a design (the Si535x input select control): SetDesign keeps the design and the name of
	/// the setting that selects the input; the code states nothing further.
	/// </summary>
	public class InputSelectControl : UserControl
	{
		public ISingleDeviceDesign Design { get; private set; }
		public string Setting_Name { get; private set; }

		public void SetDesign(ISingleDeviceDesign design, string setting_name)
		{
			this.Design = design;
			this.Setting_Name = setting_name;
		}
	}

	/// <summary>
	/// The reference doubler's panel, shown for the parts that have one (the Si535x input select control shows or
	/// hides it; nothing in it is looked up).
	/// </summary>
	public class RefDoublerPropertyControl : UserControl
	{
	}

	/// <summary>
	/// The reference frequency's panel, shown for the parts that have one (the Si535x input select control).
	/// </summary>
	public class RefFreqPropertyControl : UserControl
	{
	}

	/// <summary>
	/// The phase-locked loop's panel, shown for the parts that have one (the Si535x input select control).
	/// </summary>
	public class PhaseLockedLoopControl : UserControl
	{
	}
}
