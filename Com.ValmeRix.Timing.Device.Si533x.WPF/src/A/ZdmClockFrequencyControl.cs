/*
 * Provides a frequency control that is never editable and is visible only while the first profile
 * has Enable_ZDM set. Visibility is recomputed on binding and when the clock reports a
 * Synthesis_Mode change, but not when Enable_ZDM itself changes.
 */
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.WPF.Data;

namespace A
{
    internal class ZdmClockFrequencyControl : Si533xClockFrequencyControl
    {
        public ZdmClockFrequencyControl()
        {
            IsEnabled = false;
        }

        #region Device-specific convenience members

        /// <summary>
        /// The cast throws if the bound design is not an Si533xDesign.
        /// </summary>
        private Si533xDesign Si533x_Design => (Si533xDesign)Design;

        #endregion

        #region Si533xClockFrequencyControl implementation

        public override void Bind(ISingleDeviceDesign design, IClock clock)
        {
            base.Bind(design, clock);
            Update_Visibility();
        }

        protected override void Clock_Property_Changed(string property_name)
        {
            base.Clock_Property_Changed(property_name);
            if (property_name == "Synthesis_Mode")
                Update_Visibility();
        }

        #endregion

        private void Update_Visibility()
        {
            Visibility = Si533x_Design.Config.Misc.Profiles[0].Enable_ZDM ? Visibility.Visible : Visibility.Collapsed;
        }
    }
}
