/*
 * Edits the frequency of one IClockFrequency. A null clock disables the control and shows a dash.
 * Otherwise the editor is bound to the user frequency key, and every property change on the clock
 * refreshes the editor's Input_Needed flag.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.Si5332.UI
{
	internal partial class FrequencyEditControl : UserControl
	{
		/// <summary>
		/// Kept for Clock_PropertyChanged, which reads validity from it.
		/// </summary>
		protected IClockFrequency clock;

		public FrequencyEditControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// A null clock leaves the editor unbound and subscribes nothing, so the change handler
		/// never runs for it.
		/// </summary>
		public void Bind(IClockFrequency clock_frequency)
		{
			clock = clock_frequency;
			if (clock_frequency == null)
			{
				base.IsEnabled = false;
				Frequency_Edit.EditValue = "\u2013";
				return;
			}
			base.IsEnabled = true;
			Frequency_Edit.Bind(clock_frequency, ClockFrequency.Frequency_User_Key);
			clock_frequency.Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
		}

		public void Focus_Editor()
		{
			Frequency_Edit.SelectAll();
			UIUtils.Focus_First(Frequency_Edit);
		}

		/// <summary>
		/// Output configs are judged by Is_Master_Freq_Valid and other clocks by Is_Freq_Valid; the
		/// flag is recomputed on every property change, whatever its name.
		/// </summary>
		protected virtual void Clock_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			Si5332ClockOutputConfig si5332ClockOutputConfig = clock as Si5332ClockOutputConfig;
			if (si5332ClockOutputConfig == null)
			{
				Frequency_Edit.Input_Needed = !clock.Is_Freq_Valid;
			}
			else
			{
				Frequency_Edit.Input_Needed = !si5332ClockOutputConfig.Is_Master_Freq_Valid;
			}
		}
	}
}
