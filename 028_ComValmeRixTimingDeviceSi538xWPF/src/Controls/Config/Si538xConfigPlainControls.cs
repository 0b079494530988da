using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

// Controls that the config views' markup names and no file holds: each in its plainest working form,
// with just what the views' code calls (the views' drawings and texts are not in the sources).

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	/// <summary>
	/// The Si5389's input power diagram (default levels of PWRDN, SPI_4W, GPIO_A and GPIO_B): a blank
	/// diagram whose device labels name the design's part.
	/// </summary>
	public class Si5389InputPower : UserControl
	{
		public Si5389InputPower()
		{
			Content = new Grid();
		}

		public void Customize(Si538xDesign design)
		{
			TimingUIUtils.Update_Diagram_Device_Labels(design, this);
		}
	}

	/// <summary>
	/// The holdover timeline under the name the MCU loop view's markup gives it (Controls.Config): the same
	/// control as <see cref="Controls.Si538xHoldoverControl"/>.
	/// </summary>
	public class Si538xHoldoverControl : Controls.Si538xHoldoverControl
	{
	}
}

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	/// <summary>
	/// Edits the I2C base address (Si538xMiscConfig.I2C_Base_Address) of the bound design.
	/// </summary>
	public class I2CBaseAddressControl : UserControl
	{
		private readonly TextBox Address_Box = new TextBox { MinWidth = 40 };

		public I2CBaseAddressControl()
		{
			var panel = new StackPanel { Orientation = Orientation.Horizontal };
			panel.Children.Add(new TextBlock { Text = "I2C base address: ", VerticalAlignment = VerticalAlignment.Center });
			panel.Children.Add(Address_Box);
			Content = panel;
		}

		public void Bind(Si538xDesign design)
		{
			Address_Box.SetBinding(TextBox.TextProperty, new Binding(Si538xMiscConfig.I2C_Base_Address_Key)
			{
				Source = design.Config.Misc,
				Mode = BindingMode.TwoWay,
				UpdateSourceTrigger = UpdateSourceTrigger.LostFocus,
				TargetNullValue = ""
			});
		}
	}

	/// <summary>The notice above the outputs that an output misses its PLL: blank (its text is not in the sources).</summary>
	public class OutputMissesPLLNotice : UserControl
	{
		public OutputMissesPLLNotice()
		{
			Content = new TextBlock { TextWrapping = TextWrapping.Wrap };
		}
	}

	/// <summary>The clock output select panel of the Si5342/Si5344 editor: holds the bound design (what it shows is not in the sources).</summary>
	public class ClockOutSelectControl : UserControl
	{
		public Si538xDesign Design { get; private set; }

		public ClockOutSelectControl()
		{
			Content = new Grid();
		}

		public void Bind(Si538xDesign design)
		{
			Design = design;
			DataContext = design;
		}
	}
}
