/*
 * Code-behind for a supply-settings panel with a core-voltage editor and a core-supply editor. The
 * core-voltage editor is limited to 3.3, 2.5 and 1.8 and is bound to profile 0. The
 * Show_Core_Voltage dependency property, false by default, decides whether the core-voltage label,
 * text block and editor are shown. Its static change callback forwards to the instance, which
 * switches their visibility and the row height together.
 */
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.IO;
using Com.ValmeRix.Timing.Device.Si533x.Misc;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF
{
	/// <summary>
	/// Interaction logic for UIOutputSupplySettings.xaml
	/// </summary>
	internal partial class UIOutputSupplySettings : UserControl
	{
		public UIOutputSupplySettings ()
		{
			InitializeComponent();

			// WPF does not raise the change callback for a default value, so the initial collapsed
			// state is applied here after the named elements exist.
			Update_Visibilty();
		}

		public void Bind (Si533xDesign design)
		{
			CoreVoltageEdit.Bind(
				design.Config.Misc.Profiles[0],
				"Core_Voltage",
				new double[] {
					3.3,
					2.5,
					1.8
				}
			);

			CoreSupplyEdit.Bind(design, 0);
		}

		/// <summary>
		/// The default is false, so the core-voltage row starts collapsed until a caller sets the
		/// property to true.
		/// </summary>
		public static DependencyProperty Show_Core_Voltage_Property = DependencyProperty.Register (
			nameof(Show_Core_Voltage), typeof(bool), typeof(UIOutputSupplySettings), new FrameworkPropertyMetadata (false,
				FrameworkPropertyMetadataOptions.None,
				new PropertyChangedCallback(Show_Core_Voltage_Property_Changed)));

		[System.ComponentModel.CategoryAttribute("ValmeRix")]
		[System.ComponentModel.DescriptionAttribute("This is displayed in VS.NET property editor")]
		public bool Show_Core_Voltage
		{
			get
			{
				return (bool)GetValue(Show_Core_Voltage_Property);
			}
			set
			{
				SetValue(Show_Core_Voltage_Property, value);
			}
		}

		protected void On_Show_Core_Voltage_Property_Changed (DependencyPropertyChangedEventArgs e)
		{
			Update_Visibilty();
		}

		private void Update_Visibilty ()
		{
			if (Show_Core_Voltage)
			{
				CoreVoltageBlock.Visibility = Visibility.Visible;
				CVVOLabel.Visibility = Visibility.Visible;
				CoreVoltageEdit.Visibility  = Visibility.Visible;

				// Auto lets the row fit its visible content.
				CVGridheight.Height = GridLength.Auto;
			}
			else
			{
				CoreVoltageBlock.Visibility = Visibility.Collapsed;
				CVVOLabel.Visibility = Visibility.Collapsed;
				CoreVoltageEdit.Visibility = Visibility.Collapsed;

				// When hidden, the row keeps a fixed height of 7 instead of shrinking to zero.
				CVGridheight.Height = new GridLength(7);
			}
		}

		/// <summary>
		/// The cast assumes the sender is this control type, which holds because the property is
		/// registered only on it.
		/// </summary>
		private static void Show_Core_Voltage_Property_Changed (DependencyObject sender, DependencyPropertyChangedEventArgs args)
		{
			((UIOutputSupplySettings)sender).On_Show_Core_Voltage_Property_Changed(args);
		}

	}
}
