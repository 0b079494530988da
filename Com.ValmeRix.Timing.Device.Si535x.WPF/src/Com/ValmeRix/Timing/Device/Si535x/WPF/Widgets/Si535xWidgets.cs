/*
 * WPF widgets for configuring Si535x clock devices, each bound to a device configuration or output
 * object. A dialog shows the block diagram for the chosen part and sizes itself to fit. A
 * pin-function combo builds its list of functions from the pin register map for the configured
 * part and package, and rebuilds it when the config reports that all its properties changed. The
 * pinout tab passes its setup through to that combo. A crosstalk indicator binds to an output's
 * config and turns its crosstalk warnings into a tooltip. A frequency editor picks its caption
 * from the clock's readiness, its entered text and, for frequency-select outputs, the profile
 * index.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using Com.ValmeRix.Timing.Device.Si535x.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si535x.WPF.Widgets
{
	public partial class ConfigureOutputDialog : Window
	{
		/// <summary>
		/// Shows exactly one diagram and shrinks the window to fit it. For Si5348 the height is 360
		/// - 30 = 330, and for the 5350 and 5351 it is 360 - 96 = 264. For any other part ID, the
		/// visibility and height stay as InitializeComponent set them.
		/// </summary>
		internal ConfigureOutputDialog(PartID part_id)
		{
			this.InitializeComponent();
			if (part_id == PartID.Si5348)
			{
				this.Diagram_5348.Visibility = Visibility.Visible;
				this.Diagram_5350.Visibility = Visibility.Collapsed;
				this.Diagram_5351.Visibility = Visibility.Collapsed;
				base.Height = 360.0 - 30.0;
				return;
			}
			if (part_id == PartID._5350)
			{
				this.Diagram_5348.Visibility = Visibility.Collapsed;
				this.Diagram_5350.Visibility = Visibility.Visible;
				this.Diagram_5351.Visibility = Visibility.Collapsed;
				base.Height = 360.0 - 96.0;
				return;
			}
			if (part_id == PartID._5351)
			{
				this.Diagram_5348.Visibility = Visibility.Collapsed;
				this.Diagram_5350.Visibility = Visibility.Collapsed;
				this.Diagram_5351.Visibility = Visibility.Visible;
				base.Height = 360.0 - 96.0;
			}
		}
	}

	/// <summary>
	/// Combo box whose choices are pin functions, bound to a named property of the config.
	/// </summary>
	public class Si535xPinFunctionComboEdit : ComboEditControl<PinControlledFunction>
	{
		private Si535xConfig config;

		private string property_name;

		private int pin_number;

		/// <summary>
		/// Setup has to run before any update, because Update_Items reads config, pin_number and
		/// property_name.
		/// </summary>
		public void Setup(Si535xConfig config, string property_name, int pin_number)
		{
			this.config = config;
			this.property_name = property_name;
			this.pin_number = pin_number;
			((NotifyPropertyChanged)config).Add_PropertyChanged_Weak_Handler(Config_PropertyChanged);
			this.Update_Items();
		}

		private void Config_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			// An empty property name is the PropertyChanged signal for all properties changing, so
			// the list is rebuilt only then and not on changes to single properties.
			if (args.PropertyName == "")
			{
				this.Update_Items();
			}
		}

		private void Update_Items()
		{
			List<PinControlledFunction> list = new List<PinControlledFunction>();
			list.AddRange(Si535xGlobals.Pin_Functions);
			// The readable GPO input function is never offered in this combo.
			list.Remove(PinControlledFunction.Input_GPO_Readable);
			Si535xPinRegisterMapItem si535xPinRegisterMapItem;
			// PDN is removed only when the pin has an entry for this part and package and that
			// entry reports no PDN support for the package and part grade. A pin without an entry
			// keeps PDN.
			if (Si535xGlobals.Pin_Register_Map[this.config.Design.Part_ID][this.config.Package_Type].TryGetValue(this.pin_number, out si535xPinRegisterMapItem) && !si535xPinRegisterMapItem.Supports_PDN(this.config.Package_Type, this.config.Design.Part_Grade_Fixed))
			{
				list.Remove(PinControlledFunction.Input_PDN);
			}
			// Rebinding with the filtered list replaces the combo's previous items.
			base.Bind(this.config, this.property_name, list, false, false);
		}

		protected override string Caption_Fixed(ComboEditCaptionMode mode, PinControlledFunction item)
		{
			return Si535xUIStrings.Get_Pin_Function_Name(item);
		}
	}

	public partial class Si535xPinoutTab : UserControl
	{
		public Si535xPinoutTab()
		{
			this.InitializeComponent();
		}

		public void Setup(Si535xConfig config, string property_name, int pin_number)
		{
			// Every "1" in the label text becomes the pin number, so "Pin 1" becomes "Pin 12" for
			// pin 12.
			this.Pin_Label.Text = this.Pin_Label.Text.Replace("1", pin_number.ToString());
			this.Function_Combo.Setup(config, property_name, pin_number);
		}
	}

	internal partial class Si535xClockOutputPanel : UserControl
	{
		public Si535xClockOutputPanel()
		{
			this.InitializeComponent();
		}
	}

	internal partial class Si535xClockPanel : UserControl
	{
		public Si535xClockPanel()
		{
			this.InitializeComponent();
		}
	}

	internal partial class Si535xOutputNumberLine : UserControl
	{
		public Si535xOutputNumberLine()
		{
			this.InitializeComponent();
		}

		public string Index
		{
			get
			{
				return this.Index_Text.Text;
			}
			set
			{
				this.Index_Text.Text = value;
				this.Update_Line();
			}
		}

		private void Update_Line()
		{
			// The line ends at X2 = 31.875 when an index is shown and at 25.0 when the index is
			// null or empty.
			this.Number_Line.X2 = ((!string.IsNullOrEmpty(this.Index)) ? 31.875 : 25.0);
		}
	}

	internal partial class Si535xFixedOutputs : UserControl
	{
		public Si535xFixedOutputs()
		{
			this.InitializeComponent();
		}
	}

	internal class Si535xFrequencyEdit : FrequencyTextEntryAndDisplayPopupEdit
	{
	}

	internal class Si535xCrosstalkIndicator : ClockOutputCrosstalkIndicatorControl2
	{
		public Si535xCrosstalkIndicator()
		{
		}

		/// <summary>
		/// Binding fails before the base bind when the named output is not an Si535x output config.
		/// </summary>
		public override void Bind(ISingleDeviceDesign design, string clock_name)
		{
			// If the named output is missing or not an Si535xClockOutputConfig, Clock_Config
			// becomes null; the check below tests Clock_Config for null and throws before
			// binding.
			this.Clock_Config = (design.Config.Outputs[clock_name] as Si535xClockOutputConfig);
			if (this.Clock_Config == null)
			{
				throw new ArgumentException(clock_name + " does not exist in the design.");
			}
			base.Bind(design, clock_name);
		}

		protected override string Compute_ToolTip()
		{
			// The tooltip has a header line, then a separator with one bullet per warning when
			// warnings exist. The wizard hint is added only when there are warnings and
			// Show_Crosstalk_Wizard_Tooltip is set.
			PaneTextFormatter paneTextFormatter = new PaneTextFormatter(string.Format("Crosstalk wizard results for '{0}':", base.Output.Name));
			bool flag = base.Output.Crosstalk_Warnings.Any<string>();
			if (flag)
			{
				paneTextFormatter.Add_Separator();
				foreach (string text in base.Output.Crosstalk_Warnings)
				{
					paneTextFormatter.Add_Bullet(text);
				}
			}
			if (flag && this.Show_Crosstalk_Wizard_Tooltip)
			{
				paneTextFormatter.Add_Bullet("Press the Si5350 Crosstalk Wizard button to find a valid solution.");
			}
			return paneTextFormatter.Build().ToString();
		}

		protected Si535xClockOutputConfig Clock_Config;
	}

	internal class Si535xClockFrequencyEdit : FrequencyTextEntryAndDisplayPopupEdit
	{
		/// <summary>
		/// The default caption mode forces the user's fraction for IEEE values.
		/// </summary>
		public Si535xClockFrequencyEdit()
		{
			base.Caption_Mode = FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.ForceUserFractionIfIEEE;
		}

		public int Profile_Index
		{
			get
			{
				return this.profile_index;
			}
			set
			{
				this.profile_index = value;
			}
		}

		/// <summary>
		/// For a plain output, the editor listens for Freq_Valid changes so the caption is
		/// refreshed when validity flips.
		/// </summary>
		public void Bind_Output(Si535xClockOutputConfig output)
		{
			this.clock_config = output;
			((NotifyPropertyChanged)this.clock_config).Add_PropertyChanged_Weak_Handler(Clock_PropertyChanged);
			base.Bind(output);
		}

		/// <summary>
		/// For a frequency-select output, clock_config becomes its master clock and the editor
		/// binds to the frequency-select config itself. No change handler is added here.
		/// </summary>
		public void Bind_Output(Si535xFSelClockOutputConfig output)
		{
			this.clock_config = output.Master_Clock;
			this.fsel_config = output;
			base.Bind(this.fsel_config);
		}

		private void Clock_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			if (args.PropertyName == "Freq_Valid")
			{
				this.Update_Custom_Caption();
			}
		}

		/// <summary>
		/// The caption has three states. It is disabled until the clock is ready for entry, enabled
		/// and asking for input while the entered text is blank, and otherwise shows the frequency.
		/// </summary>
		protected override void Update_Custom_Caption()
		{
			if (base.Clock == null || !base.Clock.Is_Ready_For_Frequency_Entry)
			{
				base.Caption = "Set the frequency on the master clock first.";
				base.Combo.IsEnabled = false;
				base.Input_Needed = false;
				return;
			}
			if (base.Clock.Frequency_User.IsBlank())
			{
				base.Combo.IsEnabled = true;
				base.Input_Needed = true;
				if (this.clock_config.Is_Fsel)
				{
					// The prompt names the profile: index 0 reads "low" and any other index reads
					// "high".
					base.Caption = "Enter the {0} profile frequency.".FormatWith(new object[]
					{
						(this.Profile_Index == 0) ? "low" : "high"
					});
					return;
				}
				base.Caption = "Enter the clock frequency.";
				return;
			}
			else
			{
				base.Combo.IsEnabled = true;
				base.Input_Needed = false;
				string text;
				if (base.Caption_Mode == FrequencyTextEntryAndDisplayPopupEdit.CaptionMode.ForceDecimal)
				{
					text = base.Clock.Frequency_User;
				}
				else if (!base.Clock.Is_Freq_Valid && base.Clock.Frequency == null)
				{
					text = base.Clock.Frequency_User;
				}
				else
				{
					// The digit count follows the free width past 160 units, clamped to between 4
					// and 16. For example, a width of 300 at font size 12 gives 140/12 = 11.67,
					// which truncates to 11. A width under 160 goes negative and is raised to 4.
					int val = (int)((base.ActualWidth - 160.0) / base.Combo.FontSize);
					val = MathUtil.Clamp(4, val, 16);
					// Frequency-select outputs show only the normalized fraction, and other
					// outputs add the 32-bit IEEE string.
					RationalFraction.FormatMode mode = this.clock_config.Is_Fsel ? RationalFraction.FormatMode.NormalizedFractionOnly : RationalFraction.FormatMode.NormalizedFractionAndIEEEString32;
					text = base.Clock.Frequency.ToFreqString(mode, RationalFraction.RoundingMode.Round, val);
				}
				if (this.clock_config.Is_Fsel)
				{
					// A frequency-select caption is prefixed with its profile, as in "Freq (low) =
					// 25 MHz".
					text = "Freq ({0}) = {1}".FormatWith(new object[]
					{
						(this.Profile_Index == 0) ? "low" : "high",
						text
					});
				}
				base.Caption = text;
				return;
			}
		}

		private int profile_index;

		private Si535xClockOutputConfig clock_config;

		private Si535xFSelClockOutputConfig fsel_config;
	}

	public partial class Si535xSyncPolarityDialog : UserControl
	{
		/// <summary>
		/// Each of the three polarity options gets a title in Text1 and an explanation in Text2.
		/// </summary>
		public Si535xSyncPolarityDialog()
		{
			this.InitializeComponent();
			this.Non_Inverted_Option.Text1 = "Non-inverted Clockbuilder Pro style";
			this.Inverted_Option.Text1 = "Inverted";
			this.Default_Option.Text1 = "Default";
			this.Non_Inverted_Option.Text2 = "Non-inverted is defined as output rises 180° before rising edge of SIFOUTx (negative 0.5nS or -180° at 500MHz) and falls 180° before falling edge of SIFOUTx. Inverted is defined as output falls 180° before rising edge of SIFOUTx (positive 0.5nS or +180° at 500MHz) and rises 180° before falling edge of SIFOUTx.\r\n\r\nInternal Si5346B-C device:  Non-Inverted is defined as output rises 270° before rising edge of SIFOUTx (negative ~0.7nS or -270° at 500MHz) and falls 270° before falling edge of SIFOUTx. Inverted is defined as output falls 270° before rising edge of SIFOUTx (positive ~0.7nS or +270° at 500MHz) and rises 270° before falling edge of SIFOUTx.";
			this.Inverted_Option.Text2 = "For CMOS, you can also invert the output manually by choosing “4 in 6 Outputs” mode and unchecking the \"+\" output enable bit.";
			this.Default_Option.Text2 = "When a differential output is used for SYNC, the signal will match the positive (true) polarity of that output.";
		}
	}

	/// <summary>
	/// Popup editor that hosts the sync polarity dialog through its manager.
	/// </summary>
	public class Si535xSyncPolarityPopupEdit : PopupEditControlWithManager<Si535xSyncPolarityDialog>
	{
		public Si535xSyncPolarityPopupEdit()
		{
			base.Manager.BeforePopup += this.Manager_BeforePopup;
		}

		private void Manager_BeforePopup(object sender, EventArgs e)
		{
		}
	}
}
