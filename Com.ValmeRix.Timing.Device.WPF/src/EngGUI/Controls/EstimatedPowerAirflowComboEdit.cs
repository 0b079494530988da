/*
 * Enum combo for estimated-power airflow: Bind adds each airflow the design's power helper reports
 * as supported, then binds the combo to the airflow key of the design's power-estimate
 * assumptions.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Controls;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	public class EstimatedPowerAirflowComboEdit : EnumComboEditControl<EstimatedPowerAirflow>
	{
		public EstimatedPowerAirflowComboEdit()
		{
		}

		public void	Bind( ISingleDeviceDesignWithPlan design )
		{
			foreach ( var airflow in design.Power_Helper.Supported_JEDEC_Airflows() )
			{
				Add( airflow, EstimatedPower.Airflow_To_String( airflow ) );
			}

			Bind( design.Power_Est_Assumptions, EstimatedPowerPrefs.Airflow_Key );
		}
	}
}
