using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	/// <summary>
	/// The Bind that the OOF monitor page calls: binds the reference and each
	/// monitorable input's precision and fast OOF editors to the design, and follows the inputs'
	/// changes with the control's own handlers.
	/// </summary>
	public partial class Si538xOOFConfigControl
	{
		public void Bind(Si538xDesign design)
		{
			// A page binds on every visit: the previous design's inputs are released first.
			if (this.design != null)
			{
				for (int ix = 0; ix < this.design.Meta.Num_Inputs_OOF_Monitorable; ix++)
				{
					OOF_Config.Inputs[ix].PropertyChanged -= this.Input_PropertyChanged;
					OOF_Config.Inputs[ix].PropertyChanged -= this.OOF_Inputs_PropertyChanged;
				}
			}

			this.design = design;

			Precision_OOF_Reference_SpinEdit.Bind(design, OOF_Config, nameof(Si538xOOFConfig.Reference_Clock));

			Update_Precision_OOF_Trigger_Threshold_UI();
			Update_Precision_OOF_Clear_Threshold_UI();
			Update_Precision_OOF_Enable_UI(Input_0_Enable_SiCheckEdit, Input_1_Enable_SiCheckEdit, Input_2_Enable_SiCheckEdit, Input_3_Enable_SiCheckEdit);
			Update_Fast_OOF_Trigger_Threshold_UI();
			Update_Fast_OOF_Clear_Threshold_UI();
			Update_Fast_OOF_Enable_UI(Input_0_Fast_SiCheckEdit, Input_1_Fast_SiCheckEdit, Input_2_Fast_SiCheckEdit, Input_3_Fast_SiCheckEdit);

			for (int ix = 0; ix < design.Meta.Num_Inputs_OOF_Monitorable; ix++)
			{
				Input_RegisterPropertyChanged(OOF_Config.Inputs[ix]);
				OOF_Config.Inputs[ix].PropertyChanged += this.OOF_Inputs_PropertyChanged;
			}

			Update_Enabled_States();
		}
	}
}
