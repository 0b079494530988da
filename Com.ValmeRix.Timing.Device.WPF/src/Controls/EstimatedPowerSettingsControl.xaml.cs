/*
 * Code-behind for a power-estimate settings panel. Bind wires the airflow, ambient-temperature and
 * VDD editors to a design's estimate assumptions, then calls Refresh. Refresh decides whether VDD
 * appears as an editor or as fixed text, and runs again whenever the assumptions raise
 * PropertyChanged or the locked-production feature flag changes.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class EstimatedPowerSettingsControl : UserControl, IEstimatedPowerSettingsControl
    {
        public EstimatedPowerSettingsControl()
        {
            InitializeComponent();
            // Refresh reads TimingAPI.Feature.LOCKED_PRODUCTION_SUPPORTED, so the VDD editor's
            // visibility is worked out again whenever that flag changes.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, (supported) => this.Refresh());
        }

        #region Bind
        ISingleDeviceDesignWithPlan design;
        public void Bind(ISingleDeviceDesignWithPlan design)
        {
            this.design = design;
            design.Power_Est_Assumptions.PropertyChanged += Power_Est_Assumptions_PropertyChanged;
            x_AirflowControl.Bind(design);
            // When the part's airflow is fixed, airflow stays visible but greyed out.
            x_AirflowControl.IsEnabled = design.Power_Helper.Configurable_Airflow;
            if (design.Power_Helper.Configurable_Ta)
                x_TaEditor.Bind(design.Power_Est_Assumptions, EstimatedPowerPrefs.Ta_Key);
            else
                x_TaEditor_Container.Visibility = Visibility.Collapsed;
            x_VddEditor.Bind(design.Power_Est_Assumptions, EstimatedPowerPrefs.VDD_Key, new double[] { 1.8, 2.5, 3.3 }, wrap_in_set: false);
            Refresh();
        }
        #endregion

        public void Close_Popups()
        {
        }

        private void Power_Est_Assumptions_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Refresh();
        }

        private void Refresh()
        {
            // At NOT_CONFIGURABLE nothing here runs, so both VDD elements keep the visibility set
            // in markup.
            if (design.Power_Helper.Configurable_VDD != EstimatedPowerConfigurability.NOT_CONFIGURABLE)
            {
                x_VddFixedText.Text = design.Power_Est_Assumptions.VDD.ToString() + "V";
                x_VddEditor.SetVisible(TimingAPI.Feature.LOCKED_PRODUCTION_SUPPORTED || design.Power_Helper.Configurable_VDD == EstimatedPowerConfigurability.CONFIGURABLE);
                // The fixed text shows exactly when the editor ended up collapsed. For example,
                // with VDD 2.5, the flag off and a configurability other than CONFIGURABLE, the
                // panel shows "2.5V".
                x_VddFixedText.SetVisible(x_VddEditor.Visibility == Visibility.Collapsed);
            }
        }
    }
}
