/*
 * Edits and summarizes a clock output's spread-spectrum settings. The popup shows a one-line
 * caption built from the output and, just before it opens, hands its stored output and profile
 * index to the inner edit control. The edit control binds its editors to the output's spread
 * fields. Whenever the output's enable flag, direction or spread changes, or the chosen profile's
 * loop bandwidth changes, it re-chooses which spread editor and unit are visible and rewrites the
 * direction label.
 */
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;

namespace A
{
	internal partial class SpreadSpectrumEditControl : UserControl
	{
		private Si533xClockOutputConfig output;
		private Si533xProfile Profile;

		// Constructor

		public SpreadSpectrumEditControl()
		{
			InitializeComponent();
		}

		// Methods

		public void SetOutput(Si533xClockOutputConfig output, int profile_index)
		{
			// The output must be stored first, because UpdateVisibility at the end and both change
			// handlers read this.output.
			this.output = output;
			this.output.Add_PropertyChanged_Weak_Handler(Output_PropertyChanged);
			this.Profile = output.Design.Config.Misc.Profiles[profile_index];
			// Subscribing to the profile makes a Loop_Bandwidth change refresh the visibility,
			// even though UpdateVisibility itself reads only output fields.
			this.Profile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);
			this.SwitchCheckEdit.Bind(this.output, nameof(this.output.SS_Enabled));
			this.SpreadPercentagePpmEdit.Bind(this.output, nameof(this.output.SS_Spread_Percentage));
			this.OffsetControl.Bind(output);
			this.SpreadPercentageUnit.Bind(this.output, nameof(this.output.SS_Spread_Percentage));
			this.UpdateVisibility();
		}
		private void Profile_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			if (e.PropertyName == nameof(Si533xProfile.Loop_Bandwidth))
			{
				this.UpdateVisibility();
			}
		}
		private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Only these three output properties affect what UpdateVisibility shows, so other
			// changes are ignored.
			if (e.PropertyName == nameof(this.output.SS_Enabled) || e.PropertyName == nameof(this.output.SS_Direction) || e.PropertyName == nameof(this.output.SS_Spread_Percentage))
			{
				this.UpdateVisibility();
			}
		}

		/// <summary>
		/// With spread spectrum on, the ppm editor and its unit are shown. With it off, the other
		/// editor and the second unit are shown, and that unit's value is cleared to null. The
		/// label reads Down Spread only for the Down direction and Center Spread for any other
		/// direction.
		/// </summary>
		private void UpdateVisibility()
		{
			if (this.output.SS_Enabled)
			{
				this.SpreadPercentagePpmEdit.Visibility = Visibility.Visible;
				this.SpreadPercentageEdit.Visibility = Visibility.Collapsed;
				this.SpreadPercentageUnit.Visibility = Visibility.Visible;
				this.SpreadPercentageUnit2.Visibility = Visibility.Collapsed;
			}
			else
			{
				this.SpreadPercentageUnit.Visibility = Visibility.Collapsed;
				this.SpreadPercentagePpmEdit.Visibility = Visibility.Collapsed;
				this.SpreadPercentageUnit2.Visibility = Visibility.Visible;
				this.SpreadPercentageEdit.Visibility = Visibility.Visible;
				this.SpreadPercentageUnit2.Value = null;
			}
			if (this.output.SS_Direction == Si533xSpreadSpectrumDirection.Down)
			{
				this.DirectionTextBlock.Text = "Down Spread:";
				return;
			}
			this.DirectionTextBlock.Text = "Center Spread:";
		}
	}

	[SuppressMessage("Design", "CA1001:Types that own disposable fields should be disposable", Justification = "<Pending>")]
	internal class SpreadSpectrumPopup : Com.ValmeRix.Timing.WPF.Controls.PopupEditControlWithManager<SpreadSpectrumEditControl>
	{
		private int ProfileIndex;
		private Si533xProfile Profile;
		private Si533xClockOutputConfig output;

		// Constructor

		public SpreadSpectrumPopup()
		{
			this.Manager.BeforePopup += this.Manager_BeforePopup;
		}

		// Methods

		public void SetOutput(Si533xClockOutputConfig output, int profile_index)
		{
			this.output = output;
			this.output.Add_PropertyChanged_Weak_Handler(this.Output_PropertyChanged);
			this.ProfileIndex = profile_index;
			this.Profile = output.Design.Config.Misc.Profiles[profile_index];
			this.UpdateUI();
		}

		/// <summary>
		/// The edit control is bound only here, just before the popup opens, so it uses the output
		/// and profile index from the latest SetOutput call.
		/// </summary>
		private void Manager_BeforePopup(object sender, EventArgs e)
		{
			this.Manager.Control.SetOutput(this.output, this.ProfileIndex);
		}

		private void Output_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// Any output property change rebuilds the caption and enabled state.
			this.UpdateUI();
		}

		private void UpdateUI()
		{
			// The checks for a disabled mode, a SAWB source, and RationalFraction.FA on the
			// frequency against 3.5e+8 run before the enable checks. When any of them holds, the
			// caption is Not Supported, even if spread spectrum is also off.
			if (this.output.Mode == Com.ValmeRix.Timing.Device.Data.ClockConfigMode.Disabled || this.output.Source == Si533xClockOutputSource.SAWB || RationalFraction.FA(this.output.Frequency, 3.5e+8))
			{
				this.Caption = "Not Supported";
				this.IsEnabled = false;
				return;
			}
			this.IsEnabled = true;
			if (!this.output.Is_Enabled || !this.output.SS_Enabled)
			{
				this.Caption = "Disabled";
				return;
			}
			// A Down spread shows the percentage alone, and any other direction adds a ± prefix.
			// If the values print as 0.5 and 31.5, a Down spread gives "0.5 %, 31.5 kHz" and a
			// Center spread gives "±0.5 %, 31.5 kHz".
			string sp_caption = (this.output.SS_Direction == Si533xSpreadSpectrumDirection.Down) ? $"{this.output.SS_Spread_Percentage} %" : $"±{this.output.SS_Spread_Percentage} %";
			this.Caption = $"{sp_caption}, {this.output.SS_Modulation_Rate} kHz";
		}
	}
}
