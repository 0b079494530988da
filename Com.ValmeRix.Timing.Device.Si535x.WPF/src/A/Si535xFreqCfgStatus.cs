using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si535x.Data;

namespace A
{
	/// <summary>
	/// The frequency configuration status of the part-number page (Si535xPartNumber): whether
	/// the design has a frequency plan and whether that plan has errors, kept current as the
	/// design changes.
	/// </summary>
	internal class Si535xFreqCfgStatus : UserControl
	{
		private readonly TextBlock Status_Text = new TextBlock { TextWrapping = TextWrapping.Wrap };
		private Si535xDesign Design;

		public Si535xFreqCfgStatus()
		{
			this.Content = this.Status_Text;
		}

		public void BindElements(Si535xDesign design)
		{
			this.Design = design;
			design.Add_PropertyChanged_Weak_Handler(this.Design_PropertyChanged);
			this.Update_Status();
		}

		private void Design_PropertyChanged(object sender, PropertyChangedEventArgs args)
		{
			this.Update_Status();
		}

		private void Update_Status()
		{
			if (this.Design.Plan == null)
				this.Status_Text.Text = "No frequency plan";
			else if (this.Design.Plan.Has_Error)
				this.Status_Text.Text = "The frequency plan has errors";
			else
				this.Status_Text.Text = "Frequency plan valid";
		}
	}
}
