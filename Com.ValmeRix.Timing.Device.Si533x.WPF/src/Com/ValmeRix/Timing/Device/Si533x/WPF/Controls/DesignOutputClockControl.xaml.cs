/*
 * Displays an output's frequency as read-only text and keeps it current. Bind stores the output
 * and a flag, attaches a weak property-changed handler and draws once. The handler redraws only
 * for the mode, the frequency and three further property keys. When the flag is set, spread
 * spectrum is on with an Up direction and the source is not Clock, the spread frequency is shown
 * instead of the plain one.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using System.ComponentModel;

    /// <summary>
    /// Interaction logic for DesignOutputClockControl.xaml
    /// </summary>
    internal partial class DesignOutputClockControl
    {
        /* ================================
         * Variables
         * ================================
         */
        private Si533xClockOutputConfig output;

        /// <summary>
        /// When true, UpdateView may show SS_Frequency rather than Frequency; it is false unless
        /// Bind is given true.
        /// </summary>
        private bool useSpreadFrequency;

        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignOutputClockControl()
        {
            InitializeComponent();
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(Si533xClockOutputConfig output, bool useSpreadFrequency = false)
        {
            // Both fields must be set before UpdateView runs, since it reads them.
            this.useSpreadFrequency = useSpreadFrequency;
            this.output = output;

            // Escoltem les canvis del QVCO
            this.output.Add_PropertyChanged_Weak_Handler(this.Output_PropertyChanged);

            this.UpdateView();
        }

        /* ================================
         * Handlers
         * ================================
         */
        private void Output_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any other property change leaves the text as it is.
            if (e.PropertyName == ClockConfig.Mode_Key
                || e.PropertyName == ClockFrequency.Frequency_Key
                || e.PropertyName == EncryptedStrings.Get(5536)
                || e.PropertyName == EncryptedStrings.Get(5561)
                || e.PropertyName == EncryptedStrings.Get(5586))
            {
                this.UpdateView();
            }
        }

        /* ================================
         * View
         * ================================
         */
        private void UpdateView()
        {
            // Si no esta activat des del valor per defecte
            if (this.output.Mode == ClockConfigMode.Disabled)
            {
                // A disabled output shows a fixed caption and the whole control is disabled, so no
                // frequency is formatted.
                this.FrequencyText.Text = EncryptedStrings.Get(5627);
                this.IsEnabled = false;
                return;
            }

            // Enabled
            this.IsEnabled = true;

            // Actualitzem
            var freq = !this.useSpreadFrequency || this.output.SS_Enabled != true || this.output.SS_Direction != Si533xSpreadSpectrumDirection.Up || this.output.Source == Si533xClockOutputSource.Clock
                ? this.output.Frequency : this.output.SS_Frequency;
            // Example: with useSpreadFrequency true, SS_Enabled true, SS_Direction Up and Source
            // Crystal, SS_Frequency is shown; if any one of those differs, such as Source Clock,
            // Frequency is shown. The value is formatted in decimal with 4 as the last argument.
            this.FrequencyText.Text = freq.ToFreqString(Com.ValmeRix.Timing.Misc.RationalFraction.FormatMode.DecFrac, Com.ValmeRix.Timing.Misc.RationalFraction.HOL.NecessaryButMax, 4);
        }
    }
}
