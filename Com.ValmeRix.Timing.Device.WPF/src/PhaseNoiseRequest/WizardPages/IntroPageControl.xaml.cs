/*
 * Intro page: each Show sets the header, disables Next, and fills flow_document in Text mode with
 * fixed strings placed around the design's Part_Name.
 */
using System.Text;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Wizard;
using A;

namespace Com.ValmeRix.Timing.Device.WPF.PhaseNoiseRequest.WizardPages
{
	public partial class IntroPageControl : PNWizardPageControl
	{
		public IntroPageControl()
		{
			this.InitializeComponent();
		}

		public override void Show(Com.ValmeRix.Timing.WPF.Wizard.WizardShowPageMode mode)
		{
			base.Show(mode);
			base.Wizard.Set_Header(JEK.ZZ(14435), null);
			base.Wizard[Com.ValmeRix.Timing.WPF.Wizard.WizardButtonID.Next] = WizardButtonState.Disabled;
			// Design is reached through Wizard2 and cast to ISingleDeviceDesign to read Part_Name.
			StringBuilder x = new StringBuilder(JEK.ZZ(14516) + ((ISingleDeviceDesign)base.Wizard2.Design).Part_Name + JEK.ZZ(14718));
			x.Append(JEK.ZZ(14914));
			x.Append(JEK.ZZ(15136));
			x.Append(JEK.ZZ(15282));
			this.flow_document.Mode = Com.ValmeRix.Timing.WPF.Controls.DynamicFlowDocument.ContentMode.Text;
			this.flow_document.Markup = x.ToString();
		}
	}
}
