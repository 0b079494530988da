/*
 * Interrupt-enable panel that, after the base Bind, connects its XAML indicators to the design:
 * LOS and OOF for inputs 0 to 3, a single LOL and HOFR pair, and the SMBus timeout. Bind relies on
 * the named elements that InitializeComponent creates, so it only works on a constructed instance.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xINTR_CK.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    internal partial class Si538xINTR_CK : Si538xINTRUserControl
    {
        public Si538xINTR_CK() : base()
        {
            InitializeComponent();
        }
        public override void Bind(Si538xDesign design)
        {
            base.Bind(design);

            Bind_LOS(LOS_0, 0, null);
            Bind_LOS(LOS_1, 1, null);
            Bind_LOS(LOS_2, 2, null);
            Bind_LOS(LOS_3, 3, null);

            Bind_OOF(OOF_0, 0);
            Bind_OOF(OOF_1, 1);
            Bind_OOF(OOF_2, 2);
            Bind_OOF(OOF_3, 3);

            Bind_LOL(LOL_R1, 0, 1, null);

            Bind_HOFR(HOFR_R1, 0, 1, null);

            Bind_SMBUS_TIMEOUT(SMBUS_TIMEOUT);
        }
    }
}
