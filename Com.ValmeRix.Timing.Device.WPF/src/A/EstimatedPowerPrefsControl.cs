/*
 * Edits a design's estimated-power ThetaJA assumptions in one panel. Bind takes the design's
 * Power_Est_Assumptions object and ties three radio buttons to its ThetaJA mode, the spin editor
 * to its custom value and the airflow combo to the design itself. Label text and option visibility
 * are set once per Bind. Every later property change on the prefs object re-runs
 * Update_Enabled_States, so only the editor for the selected mode is active.
 */
namespace A
{
    using System;
    using System.Linq;
    using System.Linq.Expressions;
    using System.Windows;
    using System.Windows.Controls;
    using System.ComponentModel;

    using Com.ValmeRix.Timing.WPF.Controls;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls;

    using Com.ValmeRix.Timing.WPF.Misc;
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Strings;
    using Com.ValmeRix.Timing.WPF;
    using Com.ValmeRix.Timing.WPF.Messages;

    /// <summary>
    /// Interaction logic for EstimatedPowerPrefsControl.xaml
    /// </summary>
    internal partial class EstimatedPowerPrefsControl : UserControl
    {
        private Com.ValmeRix.Timing.Device.Data.EstimatedPowerPrefs Prefs;

        public EstimatedPowerPrefsControl()
        {
            this.InitializeComponent();
        }
 
        public void Bind(Com.ValmeRix.Timing.Device.Data.ISingleDeviceDesignWithPlan design)
        {
            this.Prefs = design.Power_Est_Assumptions;
            // The handler keeps the enabled states in step with mode changes made through the
            // radios or elsewhere.
            this.Prefs.PropertyChanged += new PropertyChangedEventHandler(this.Prefs_PropertyChanged);

            // The three radios share one mode property, and each one stands for one ThetaJA_Mode
            // value: EVB, JEDEC or Custom.
            this.Radio_EVB_Values.Bind(this.Prefs, Strings.EstimatedPowerPrefs_ThetaJA_Mode, ThetaJAMode.EVB);
            this.Radio_JEDEC_Values.Bind(this.Prefs, Strings.EstimatedPowerPrefs_ThetaJA_Mode, ThetaJAMode.JEDEC);
            this.Radio_User_Value.Bind(this.Prefs, Strings.EstimatedPowerPrefs_ThetaJA_Mode, ThetaJAMode.Custom);
            this.Combo_Airflow.Bind(design);
            this.Spin_ThetaJA.Bind(this.Prefs, Strings.EstimatedPowerPrefs_ThetaJA_Value);

            // inject current device names into the labels
            String partAndRev = design.Part_Name + "." + design.Device_Revision_For_Write;
            this.Radio_EVB_Values.Text1 = this.Radio_EVB_Values.Text1.Replace(Strings.tokReplaceMe, partAndRev);
            this.Text_Prefs_Warning.Text = this.Text_Prefs_Warning.Text.Replace(Strings.tokReplaceMe, partAndRev);

            // Options that the device's power helper doesn't support are hidden, so the visible
            // set depends on the part.
            this.Panel_JEDEC.SetVisible(design.Power_Helper.Supports_ThetaJA_JEDEC);
            this.Radio_EVB_Values.SetVisible(design.Power_Helper.Supports_ThetaJA_EVB);

            // Removes the top margin of the first visible child so the list starts flush whichever
            // option above it was hidden; First() throws InvalidOperationException if no child is
            // visible.
            this.Panel_Values.Children.Cast<FrameworkElement>().Where(e => e.Visibility == Visibility.Visible).First().SetMarginTop(0);

            // Sets the initial states, because the PropertyChanged handler only reacts to later
            // changes.
            this.Update_Enabled_States();
        }

        private void Prefs_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            this.Update_Enabled_States();
        }

        /// <summary>
        /// In EVB mode both the airflow combo and the value spin are disabled; JEDEC enables only
        /// the airflow combo, and Custom enables only the spin.
        /// </summary>
        private void Update_Enabled_States()
        {
            this.Combo_Airflow.IsEnabled = this.Prefs.ThetaJA_Mode == ThetaJAMode.JEDEC;
            this.Spin_ThetaJA.IsEnabled = this.Prefs.ThetaJA_Mode == ThetaJAMode.Custom;
        }
    }
}
