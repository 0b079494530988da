using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.CodeDom.Compiler;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for DCOPageControl.xaml
	/// </summary>
	public partial class DCOPageControl : Si538xWizardPageControl
	{
		public DCOPageControl()
		{
			this.InitializeComponent();
		}

		public override void Show( WizardShowPageMode mode )
		{
			base.Show( mode );

			// Bind the page to the current data that is in the Wizard state
			this.DCOControl.Bind( this.Design );

			// This page never blocks Next; any DCO setting is accepted here.
			this.Wizard.Set_Button_Enable( WizardButtonID.Next, true );
		}
	}
}
