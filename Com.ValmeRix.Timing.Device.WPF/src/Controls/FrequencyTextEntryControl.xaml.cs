/*
 * Text editor for one clock's frequency expression. Bind points the editor at the clock's
 * Frequency_User property and listens weakly for clock changes, keeping the editor's input-needed
 * flag in step with Is_Freq_Valid.
 */
using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

using Free.Misc;
using DevExpress.Xpf.Editors;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	public partial class FrequencyTextEntryControl : UserControl, IFrequencyBinding
	{
		protected IClockFrequency Clock;

		public FrequencyTextEntryControl()
		{
			InitializeComponent();

		}

		public void Bind(IClockFrequency clock)
		{
			Clock = clock;

			// A null clock disables the control and clears the text instead of binding.
			if (clock == null)
			{
				IsEnabled = false;
				Frequency_Edit.EditValue = "";
				return;
			}

			IsEnabled = true;

			Frequency_Edit.Bind(clock, ClockFrequency.Frequency_User_Key);

			clock.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
		}

		public void Bind(IDesignClockConfigList design_clock_list, String clock_name)
		{
			Bind(design_clock_list[clock_name]);
		}

		public void Focus_And_Select()
		{
			Frequency_Edit.SelectAll();

			UIUtils.Focus_First(Frequency_Edit);
		}

		/// <summary>
		/// Runs for every clock property change; the editor is flagged as needing input whenever
		/// the clock reports an invalid frequency.
		/// </summary>
		protected virtual void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			if (Clock == null)
				return;

			Frequency_Edit.Input_Needed = !Clock.Is_Freq_Valid;
		}

		/// <summary>The text editor, as the controls holding this one name it.</summary>
		public Com.ValmeRix.Timing.WPF.Controls.SiTextEdit Text_Entry { get { return Frequency_Edit; } }

		/// <summary>Shows the bound clock's frequency status again, as a clock change would.</summary>
		public void Refresh_Status_Display_From_Clock()
		{
			// Calls the handler directly with a null property name, the PropertyChangedEventArgs
			// form that means all properties.
			if (Clock != null) Clock_PropertyChanged(Clock, new PropertyChangedEventArgs(null));
		}
	}
}
