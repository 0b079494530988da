using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

// Controls that the config views' markup names, each in its plainest working form,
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

	/// <summary>
	/// The phase delay view's diagram (its markup's UG): Show_Diagram shows the part's phase delay diagram,
	/// chosen as the diagram host in Si538xPhaseDelayControl.cs (a repeated copy, kept out of the build) chooses it.
	/// </summary>
	public class Si538xPhaseDelayDiagramHost : Grid
	{
		public void Show_Diagram(Si538xDesign design)
		{
			Children.Clear();
			UserControl child = Create_Diagram(design);
			if (child != null)
			{
				child.Width = child.Height = double.NaN;
				Children.Add(child);
			}
		}

		private static UserControl Create_Diagram(Si538xDesign design)
		{
			switch (design.Part_ID)
			{
				case PartID.Si5357:
				case PartID.Si5358:
				case PartID.Si5359:
				case PartID.Si5381:
					return new Internal.Si5381PhaseDelayDiagram();
				case PartID.Si5385:
				case PartID.Si5382:
					return new Internal.Si5382PhaseDelayDiagram();
				case PartID.Si5380:
				case PartID.Si5389:
					return new Internal.Si5380PhaseDelayDiagram();
				default:
					switch (design.Meta.Max_Num_N_Dividers)
					{
						case 5: return new Internal.Si538xPhaseDelay5N6PlusOutputDiagram();
						case 4: return new Internal.Si538xPhaseDelay4N4OutputDiagram();
						case 2: return new Internal.Si538xPhaseDelay2N2OutputDiagram();
						default: return null;
					}
			}
		}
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

	/// <summary>The Si5381 engineering samples' clock outputs diagram: blank (its drawing is not in the sources).</summary>
	public class Si5382_Si5387ClockOutputsDiagram_P : UserControl
	{
		public Si5382_Si5387ClockOutputsDiagram_P()
		{
			Content = new Grid();
		}
	}

	/// <summary>
	/// One PLL's line on the alternate PLL clock frequency view: the PLL's name and its
	/// hitless switching standards. The header above the lines is blank (its captions are not in the sources).
	/// </summary>
	internal class AlternatePLLClockFrequencyItemControl : UserControl
	{
		private readonly TextBlock Text_Block = new TextBlock { TextWrapping = TextWrapping.Wrap };

		public AlternatePLLClockFrequencyItemControl()
		{
			Content = Text_Block;
		}

		public static void SetupHeader(Si538xDesign design, Grid header)
		{
			header.Children.Clear();
		}

		public void Bind(Si538xHitlessSwitchingHelper.PLLConfig pll, bool first)
		{
			Text_Block.Text = pll.PLL.Name + ": " + pll.Standards_Text(Si538xHitlessSwitchingHelper.StandardLabel.Long, ", ");
		}
	}
}
