/*
 * Offers a three-choice radio-button editor for a clock input's mode. Each button is paired with
 * one Si512xClockInputMode value and two text lines fetched by number from XUZ.ZZ. Bind passes a
 * source object and property name to the binder, which ties the selected button to that property.
 */
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.CodeDom.Compiler;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using System.Runtime.Versioning;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Markup;
using System.Windows.Media.Animation;
using System.Windows.Threading;

namespace A
{
	/// <summary>
	/// Si512xClockModeEdit.xaml 的互動邏輯
	/// </summary>
	public partial class Si512xClockModeEdit : UserControl, IComponentConnector
	{
		private RadioButtonWithTextWrapBinder<Si512xClockInputConfig.Si512xClockInputMode> Binder = new RadioButtonWithTextWrapBinder<Si512xClockInputConfig.Si512xClockInputMode>();

		public Si512xClockModeEdit()
		{
			InitializeComponent();
			// Each Add pairs a button with the mode it selects. InitializeComponent must run first
			// because it creates the named buttons from the XAML.
			Binder.Add(Cmos_Button, Si512xClockInputConfig.Si512xClockInputMode.Unused);
			Binder.Add(Differential_Button, Si512xClockInputConfig.Si512xClockInputMode.X_In);
			Binder.Add(External_Reference_Button, Si512xClockInputConfig.Si512xClockInputMode.CLK_In);
			Cmos_Button.Text1 = XUZ.ZZ(7311);
			Differential_Button.Text1 = XUZ.ZZ(8440);
			External_Reference_Button.Text1 = XUZ.ZZ(8455);
			Cmos_Button.Text2 = XUZ.ZZ(8466);
			Differential_Button.Text2 = XUZ.ZZ(8704);
			External_Reference_Button.Text2 = XUZ.ZZ(8807);
		}

		public void Bind(object source, string property_name)
		{
			this.Binder.Bind(source, property_name);
		}
	}
}
