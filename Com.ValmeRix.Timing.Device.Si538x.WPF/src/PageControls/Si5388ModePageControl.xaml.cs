using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Part1WPF;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.PageControls;
using Com.ValmeRix.Timing.WPF.Wizard;
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.PageControls
{
	/// <summary>
	/// Chip-specific page in new design Wizard.
	/// Interaction logic for Si5388ModePageControl.xaml
	/// </summary>
	public partial class Si5388ModePageControl : Si538xWizardPageControl
	{
		public Si5388ModePageControl()
		{
			this.InitializeComponent();
			
			// Lets give the view some extra room to expand and show stuff
			this.Size_Mode_Width = WizardPageSizeMode.SizeToParent;
			this.Size_Mode_Height = WizardPageSizeMode.SizeToParent;
		}


		/// <summary>
		/// Plan calculation for this page runs modally.
		/// </summary>
		public override bool Plan_Calc_Is_Modal => true;

		
		public override void Show( WizardShowPageMode mode )
		{
			base.Show( mode );

			// The handler is attached on every showing, and Leaving_Page detaches it again.
			this.Design.Config.Si5388.PropertyChanged += Si5388_PropertyChanged;

			this.ModeControl.Bind( this.Design.Config.Si5388 );
			
			this.Update_Next_Button();
		}

		protected override void Leaving_Page()
		{
			base.Leaving_Page();
			this.Design.Config.Si5388.PropertyChanged -= this.Si5388_PropertyChanged;
		}

		private void Si5388_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only the watched property changes the Next state, so other changes are ignored.
			if( e.PropertyName == Strings.Si5388_Watched_Property )
				this.Update_Next_Button();
		}

		private void Update_Next_Button()
		{
			// Next needs a mode other than ZDB_CORE and a nonzero grade; grade 0 counts as no
			// grade chosen.
			this.Wizard.Set_Button_Enable( WizardButtonID.Next, this.Design.Config.Si5388.Mode != Si5388ModeID.ZDB_CORE && (int) this.Design.Config.Si5388.Grade != 0);
		}
	}
}
