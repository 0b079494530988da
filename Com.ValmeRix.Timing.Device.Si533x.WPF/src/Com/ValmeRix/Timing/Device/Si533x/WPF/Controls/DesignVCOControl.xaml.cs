/*
 * Binds an enable check box and an output combo to one profile of a design, then edits the
 * description text.
 */
namespace Com.ValmeRix.Timing.Device.Si533x.WPF.Controls
{
    using Com.ValmeRix.Timing.Device.Data;
    using Com.ValmeRix.Timing.Device.Si533x.Data;

    /// <summary>
    /// Interaction logic for DesignVCOControl.xaml
    /// </summary>
    internal partial class DesignVCOControl
    {
        /* ================================
         * Con(De)structors
         * ================================
         */
        public DesignVCOControl()
        {
            InitializeComponent();
        }

        /* ================================
         * Access
         * ================================
         */
        public void Bind(Si533xDesign design)
        {
            // Without an index, profile 0 is used.
            this.Bind(design, 0);
        }

        /// <summary>
        /// The check box is bound to the same property key that DesignLipsInputClockControl's
        /// profile handler reacts to, and the combo gets the same design and index.
        /// </summary>
        public void Bind(Si533xDesign design, int profileIndex)
        {
            // Enabled
            this.EnableCheck.Bind(design.Config.Misc.Profiles[profileIndex], EncryptedStrings.Get(5403));

            // Editor
            this.OutputCombo.Bind(design, profileIndex);

            // Replace en el text
            var text = this.DescriptionText.Text;
            // Each occurrence of one fixed string in the description is replaced with another, and
            // the result is written back.
            text = text.Replace(EncryptedStrings.Get(6216), EncryptedStrings.Get(6229));
            this.DescriptionText.Text = text;
        }
    }
}
