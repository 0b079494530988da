/*
 * Shows an output's user name in a label, bound either directly or by looking up a clock name in a
 * design. The name is copied once at bind time and no change handler is attached. An unknown clock
 * name leaves the label untouched.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Data;
    using Com.ValmeRix.Timing.Device.WPF.Misc;

    /// <summary>
    /// Interaction logic for DesignStVCOControl.xaml
    /// </summary>
    internal partial class DesignStVCOControl : IBindOutputClock, IBindClock<Si533xDesign>
    {
        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignStVCOControl()
        {
            InitializeComponent();
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(Si533xDesign design, string clock_name)
        {
            // The lookup is by clock name among the design's outputs.
            var output = design.Config.Outputs[clock_name];
            if (output == null)
            {
                return;
            }

            this.Bind(output);
        }

        public void Bind(Si533xClockOutputConfig output)
        {
            this.NameLabel.Content = output.User_Name;
        }

        /* ================================
         * Aux
         * ================================
         */
        #region IBindClock<Si533xDesign>

        object IBindClock<Si533xDesign>.Tag
        {
            // The explicit interface Tag forwards to the control's own Tag.
            get => this.Tag;
            set => this.Tag = value;
        }

        #endregion
    }
}
