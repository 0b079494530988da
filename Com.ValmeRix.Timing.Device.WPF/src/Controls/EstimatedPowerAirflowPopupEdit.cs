using System;
using System.ComponentModel;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;
using Com.ValmeRix.Timing.WPF.Controls;


namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	/// <summary>
	/// Popup editor for the estimated-power airflow: its caption names the design's airflow, and
	/// the popup holds the airflow combo (the JEDEC airflows the part supports).
	/// </summary>
	public class EstimatedPowerAirflowPopupEdit: PopupEditControlWithManager<EstimatedPowerAirflowControl>
	{
		public EstimatedPowerAirflowPopupEdit()
		{
			Manager.CreatedControl += Manager_CreatedControl;
		}

		ISingleDeviceDesignWithPlan Design;

		public void Bind(ISingleDeviceDesignWithPlan design)
		{
			Design = design;
			design.Power_Est_Assumptions.PropertyChanged += Power_Est_Assumptions_PropertyChanged;
			Update_Caption();
		}

		private void Manager_CreatedControl(object sender, EventArgs e)
		{
			Manager.Control.Bind(Design);
		}

		private void Power_Est_Assumptions_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// A pick in the combo takes effect and closes the popup.
			if (e.PropertyName == EstimatedPowerPrefs.Airflow_Key)
			{
				Manager.Hide();
			}
			Update_Caption();
		}

		private void Update_Caption()
		{
			Caption = EstimatedPower.Airflow_To_String(Design.Power_Est_Assumptions.Airflow);
		}
	}

	/// <summary>
	/// The popup's content: the airflow combo (a Grid) in a control, as the popup manager holds controls.
	/// </summary>
	public class EstimatedPowerAirflowControl: UserControl
	{
		private readonly EstimatedPowerAirflowComboEdit Combo = new EstimatedPowerAirflowComboEdit();

		public EstimatedPowerAirflowControl()
		{
			Content = Combo;
		}

		public void Bind(ISingleDeviceDesignWithPlan design)
		{
			Combo.Bind(design);
		}
	}
}
