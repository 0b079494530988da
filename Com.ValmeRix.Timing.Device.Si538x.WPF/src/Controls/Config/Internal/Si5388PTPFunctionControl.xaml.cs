/*
 * Combo box for an output's PTP function. Bind ties it to one clock output's PTP_Function property
 * and listens for changes to that output. While the output's Mode is Off, the control is disabled
 * and shows the disabled caption.
 */
using System.ComponentModel;

using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Si5388PTPFunctionControl.xaml 的交互逻辑
	/// </summary>
	public partial class Si5388PTPFunctionControl : EnumComboEditControl<Si5388PTPFunctionID>, IBindClock, IBindClock<ISingleDeviceDesign>
	{
		private Si538xClockOutputConfig output;

		/// <summary>
		/// Forwards the interface's Tag to the control's own Tag, so both refer to the same value.
		/// </summary>
		object IBindClock<ISingleDeviceDesign>.Tag
		{
			get
			{
				return base.Tag;
			}
			set
			{
				base.Tag = value;
			}
		}

		public Si5388PTPFunctionControl()
		{
			// Three choices are registered, each paired with the caption the list displays.
			Add(Si5388PTPFunctionID.None, "Off");
			Add(Si5388PTPFunctionID.OnePPS, "1 Pulse Every Second");
			Add(Si5388PTPFunctionID.One_Pulse_Every_Millisecond, "1 Pulse Every Millisecond");
			base.Use_Caption_Disabled = true;
			base.Caption_Disabled = "<Unavailable>";
		}

		public void Bind(ISingleDeviceDesign design, string clock_name)
		{
			// The cast throws if the named output is not a Si538xClockOutputConfig.
			output = (Si538xClockOutputConfig)design.Config.Outputs[clock_name];
			Bind(output, "PTP_Function");
			output.WeakAddHandler("PropertyChanged", Output_PropertyChanged);
			// Sets the initial enabled state, since the handler only reacts to later Mode changes.
			Update_Enabled();
		}

		private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Other property changes are ignored; only a Mode change can alter availability.
			if (e.PropertyName == ClockConfig.Mode_Key)
			{
				Update_Enabled();
			}
		}

		private void Update_Enabled()
		{
			// Off disables the control; every other mode enables it.
			if (((ClockConfig)output).Mode == ClockConfigMode.Off)
			{
				base.IsEnabled = false;
				return;
			}
			base.IsEnabled = true;
		}
	}
}
