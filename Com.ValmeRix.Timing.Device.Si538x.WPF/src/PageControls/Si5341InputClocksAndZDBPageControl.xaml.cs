/*
 * Wizard page for the input clocks and the XA/XB input. Show subscribes to Config changes, binds
 * the inputs control to the design and sets Next. Leaving_Page unsubscribes. Next and
 * Ready_For_Calculation use one condition: the inputs are valid and XA_XB is valid.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Interaction logic for Si5341InputClocksAndZDBPageControl.xaml
	/// </summary>
	public partial class Si5341InputClocksAndZDBPageControl : Si538xWizardPageControl
	{
		public Si5341InputClocksAndZDBPageControl()
		{
			this.InitializeComponent();
			this.Sizes_To_Parent(); 
		}

		public override void Show( WizardShowPageMode mode )
		{
			base.Show( mode );

			this.Config.PropertyChanged += this.Config_PropertyChanged;

			this.ClockInputsControl.Bind( this.Design );

			this.Update_Next_Button();
		}

		protected override void Leaving_Page()
		{
			base.Leaving_Page();
			this.Config.PropertyChanged -= this.Config_PropertyChanged;
		}

		public override bool Ready_For_Calculation
		{
			get
			{
				// Check that all 
				// (1) all enabled clock inputs have valid frequencies
				if( this.Config.Inputs.Is_Valid )
				{
					// XA_XB is consulted only once the inputs are valid, so the result is a
					// short-circuit AND of the two.
					return this.Config.XA_XB.Is_Valid;
				}
				return false;
			}
		}


		private void Config_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Any Config property change re-evaluates Next, with no filtering by property name.
			this.Update_Next_Button();
		}

		private void Update_Next_Button()
		{
			// The conditional expression is the same AND as Ready_For_Calculation. Invalid inputs
			// give false whatever XA_XB holds.
			this.Wizard.Set_Button_Enable(WizardButtonID.Next, this.Config.Inputs.Is_Valid? this.Config.XA_XB.Is_Valid:false );
		}
	}
}
