/*
 * Power-estimate settings panel whose Bind connects the airflow, ambient-temperature and VDD
 * editors to a design's estimate assumptions and then calls Refresh. Refresh chooses between an
 * editable VDD and a fixed "…V" label. Unlike EstimatedPowerSettingsControl, this panel leaves
 * airflow enabled whatever its configurability, and Close_Popups hides the airflow control's
 * popup.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
    public partial class EstimatedPowerSettingsControl2 : UserControl, IEstimatedPowerSettingsControl
    {
        public EstimatedPowerSettingsControl2()
        {
            InitializeComponent();
            // The VDD editor's visibility depends on the locked-production feature flag, so a
            // change of that flag reruns Refresh.
            UIUtils.Run_On_TimingAPI_LockedFeatureEnableChanged(this, (supported) => this.Refresh());
        }

        #region Bind
        ISingleDeviceDesignWithPlan design;
        public void Bind(ISingleDeviceDesignWithPlan design)
        {
            this.design = design;
            design.Power_Est_Assumptions.PropertyChanged += Power_Est_Assumptions_PropertyChanged;
            x_AirflowControl.Bind(design);
            // When ambient temperature is not configurable, the editor is never bound and its
            // whole container is collapsed.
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
            x_AirflowControl.Manager.Hide();
        }

        private void Refresh()
        {
            if (design.Power_Helper.Configurable_VDD != EstimatedPowerConfigurability.NOT_CONFIGURABLE)
            {
                x_VddFixedText.Text = design.Power_Est_Assumptions.VDD.ToString() + "V";
                // The editor shows when locked production is supported or VDD is fully
                // CONFIGURABLE. The label then takes the opposite state, read back from the
                // editor's Visibility.
                x_VddEditor.SetVisible(TimingAPI.Feature.LOCKED_PRODUCTION_SUPPORTED || design.Power_Helper.Configurable_VDD == EstimatedPowerConfigurability.CONFIGURABLE);
                x_VddFixedText.SetVisible(x_VddEditor.Visibility == Visibility.Collapsed);
            }
        }

        private void Power_Est_Assumptions_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            this.Refresh();
        }
    }
}
