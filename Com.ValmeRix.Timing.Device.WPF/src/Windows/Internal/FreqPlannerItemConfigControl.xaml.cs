/*
 * Builds an editor row for one frequency-planner property override and keeps it in step with that
 * override. The constructor shows only the one editor widget that fits the override's data type
 * and binds it to the override's value. It also subscribes to the override's PropertyChanged event
 * so that enabling, disabling or editing refreshes the widgets and the reset button. When the
 * override is disabled, its value is reset to the default. The subscription is removed when the
 * control unloads.
 */
using System;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;

namespace Com.ValmeRix.Timing.Device.WPF.Windows.Internal
{
	/// <summary>
	/// Interaction logic for FreqPlannerItemConfigControl.xaml
	/// </summary>
	public partial class FreqPlannerItemConfigControl : UserControl
	{
		/// <summary>
		/// The override this row edits, set once by the second constructor. The event handlers and
		/// helpers below dereference it, so they assume that constructor was used.
		/// </summary>
		IFreqPlannerPropertyOverride m_overr;

		public FreqPlannerItemConfigControl()
		{
			InitializeComponent();
		}

		public FreqPlannerItemConfigControl(IFreqPlannerPropertyOverride overr) : this()
		{
			m_overr = overr;
			CheckBox_Enabled.Content = overr.ID;
			CheckBox_Enabled.Bind(overr, FreqPlannerPropertyOverride.Enabled_Key);

			// Collapse every editor first, so that only the single editor chosen by the switch
			// below ends up visible.
			this.ComboBox_FreqDouble.Visibility =
			this.TextEntryPopup_Frequency.Visibility =
			this.CheckBox_Boolean.Visibility =
			this.Spin_FractionalShort.Visibility =
			this.Spin_FractionalLong.Visibility =
			this.ComboBox_Enum.Visibility = Visibility.Collapsed;
			switch (overr.Data_Type)
			{
				// The frequency popup is bound to the ClockFrequency object held in Value, not to
				// the Value key, so it follows that object instance.
				case FreqPlannerPropertyDataType.Frequency: TextEntryPopup_Frequency.Bind(overr.Value as Data.IClockFrequency); TextEntryPopup_Frequency.Visibility = Visibility.Visible; break;
				// The combo box offers the fixed values 13.0 down to 5.0 in steps of 1.
				case FreqPlannerPropertyDataType.FreqDouble: ComboBox_FreqDouble.Bind(overr, FreqPlannerPropertyOverride.Value_Key, new double[] { 13.0, 12.0, 11.0, 10.0, 9.0, 8.0, 7.0, 6.0, 5.0 }); ComboBox_FreqDouble.Visibility = Visibility.Visible; break;
				case FreqPlannerPropertyDataType.Double: Spin_FractionalLong.Bind(overr, FreqPlannerPropertyOverride.Value_Key); Spin_FractionalLong.Visibility = Visibility.Visible; break;
				case FreqPlannerPropertyDataType.Bool: CheckBox_Boolean.Bind(overr, FreqPlannerPropertyOverride.Value_Key); CheckBox_Boolean.Visibility = Visibility.Visible; break;
				case FreqPlannerPropertyDataType.Integer: Spin_FractionalShort.Bind(overr, FreqPlannerPropertyOverride.Value_Key); Spin_FractionalShort.Visibility = Visibility.Visible; break;
				case FreqPlannerPropertyDataType.Enum: ComboBox_Enum.Bind(overr, FreqPlannerPropertyOverride.Value_Key, false); ComboBox_Enum.Visibility = Visibility.Visible; break;
				// Any data type without an editor here aborts construction, so the row is never
				// built half-configured.
				default: throw new Exception("Unsupported Freq Planner data type for " + overr.ID);
			}
			// Sets the initial enabled state from the override before any change events arrive.
			UpdateControlsEnabled();

			// Unhooked in the Unloaded handler, so the override stops calling into this control
			// once it leaves the tree.
			overr.PropertyChanged += Override_PropertyChanged;

			if (!String.IsNullOrEmpty(overr.Description))
			{
				this.helpToolTip.ToolTip = overr.Description;
			}
			else
			{
				this.helpToolTip.Visibility = Visibility.Collapsed;
			}

			// The whole row is disabled without this permission, whatever enabled state the
			// individual editors have.
			this.IsEnabled = Timing.Security.SecurityManager.CheckPermission(Timing.Security.Permission.Show_Debug_Register_Freq_Planner);
			this.Unloaded += Si538xFreqPlannerItemConfigControl_Unloaded;
		}

		private void Override_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Runs on every property change of the override. Whenever the override is off, its
			// value goes back to the default before the widgets are refreshed.
			if (!m_overr.Enabled) ResetValueToDefault();
			UpdateControlsEnabled();
		}

		private void Button_Reset_Click(object sender, RoutedEventArgs e)
		{
			ResetValueToDefault();
		}

		private void Si538xFreqPlannerItemConfigControl_Unloaded(object sender, RoutedEventArgs e)
		{
			m_overr.PropertyChanged -= Override_PropertyChanged;
		}

		private void UpdateControlsEnabled()
		{
			this.TextEntryPopup_Frequency.IsEnabled =
			this.CheckBox_Boolean.IsEnabled =
			this.ComboBox_FreqDouble.IsEnabled =
			this.Spin_FractionalLong.IsEnabled =
			this.Spin_FractionalShort.IsEnabled =
			this.ComboBox_Enum.IsEnabled = m_overr.Enabled;
			// Reset is offered only while the override is on and the value differs from the
			// default.
			this.Button_Reset.IsEnabled = m_overr.Enabled && !ValueMatchesDefault();
		}

		private void ResetValueToDefault()
		{
			if (m_overr.Data_Type == FreqPlannerPropertyDataType.Frequency)
			{
				Data.ClockFrequency val = m_overr.Value as Data.ClockFrequency;
				Data.ClockFrequency def = m_overr.Default as Data.ClockFrequency;
				// Changes the Frequency of the existing ClockFrequency in place rather than
				// assigning a new Value, so the popup bound to that object in the constructor sees
				// the change. With no default frequency, the value's frequency becomes null.
				val.Frequency = !Timing.Misc.RationalFraction.Eq(def.Frequency, null) ? def.Frequency.Copy() : null;
				// When the result has no frequency, the Enabled box is unchecked.
				if (m_overr.Value == null || (Timing.Misc.RationalFraction.Eq(def.Frequency, null)))
				{
					CheckBox_Enabled.IsChecked = false;
				}

			}
			else
			{
				m_overr.Value = m_overr.Default;
			}
		}

		private bool ValueMatchesDefault()
		{
			// Frequencies are compared by their inner RationalFraction, so two null frequencies
			// count as equal.
			if (m_overr.Data_Type == FreqPlannerPropertyDataType.Frequency)
			{
				// Treat null values as the same (i.e. if both are user-reset)
				return Timing.Misc.RationalFraction.Eq((m_overr.Value as Data.ClockFrequency).Frequency, (m_overr.Default as Data.ClockFrequency).Frequency);
			}


			else return m_overr.Value == m_overr.Default;
		}
	}
}
