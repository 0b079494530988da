/*
 * Radio-button popup editor for an output's divider choice. Bind fills the items from the design's
 * enabled output dividers, adds a dynamic option when the reference is a clock, binds the
 * selection to Divider_ID, and then follows the output's property changes. Each change
 * re-evaluates enablement and the caption, which reads N/A while no output is bound or the output
 * is disabled.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.WPF.Controls;
using System.ComponentModel;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si55xx.WPF.Controls.Config.Outputs
{
    public class Si55xxOutputDividerControl : EnumRadioPopupEditControl<Si55xxOutputDividerID?>
    {
        public Si55xxOutputDividerControl()
        {
            Popup_Width = 160;
        }
        Si55xxOutputConfig output = null;
        bool Is_Visible => output != null && output.Mode != ClockConfigMode.Disabled;
        public void Bind(Si55xxOutputConfig output)
        {
            // Detaching from the previous output keeps a rebind from leaving a handler that would
            // go on updating this control.
            if (this.output != null)
                this.output.PropertyChanged -= Output_PropertyChanged;

            this.output = output;

            Clear_Items();

            // Distinct keeps one item per divider ID when several enabled dividers share the same
            // ID.
            foreach (Si55xxOutputDividerID id in output.Design.Meta.Output_Dividers_Enabled().Select(co => co.Divider_ID).Distinct())
                Add(id, "", output.Design.Meta.Output_Divider_Combo_Label(id, output), "");

            Si55xxRefType? refType = output.Design.Config.Reference.Type;
            // The dynamic option reuses Q_Div as its value, so selecting it stores Q_Div in
            // Divider_ID.
            if (refType == Si55xxRefType.Clock) //Dynamic
                Add(Si55xxOutputDividerID.Q_Div, "", "Dynamic (± 0.1% Delta Frequency)", "");

            Bind(output, nameof(Si55xxOutputConfig.Divider_ID));
            output.PropertyChanged += Output_PropertyChanged;
            Update_States();
        }
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            Update_States();
            Refresh_Caption();
        }
        void Update_States()
        {
            IsEnabled = Is_Visible;
        }
        protected override string Caption_No_Selection(Si55xxOutputDividerID? value)
        {
            if (!Is_Visible)
                return "N/A";
            return base.Caption_No_Selection(value);
        }
        protected override string Caption_Selection(Si55xxOutputDividerID? value)
        {
            if (!Is_Visible)
                return "N/A";
            return output.Divider_Name_Short;
        }
    }
}
