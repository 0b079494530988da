/*
 * Interrupt-enable panel with two rows, R2 and R3, that runs the base Bind first. It then binds
 * LOS and OOF for inputs 0 to 3, and LOL, HOFR and CAL for each row, and finally the SMBus
 * timeout.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xINTR_CKM.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    internal partial class Si538xINTR_CKM : Si538xINTRUserControl
    {
        public Si538xINTR_CKM() : base()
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

            // Each row passes its own index twice, (0,0) for R2 and (1,1) for R3. The single-row
            // CK panel instead passes (0,1) for its R1 indicators.
            Bind_LOL(LOL_R2, 0, 0, null);
            Bind_LOL(LOL_R3, 1, 1, null);

            Bind_HOFR(HOFR_R2, 0, 0, null);
            Bind_HOFR(HOFR_R3, 1, 1, null);

            Bind_CAL(CAL_R2, 0, 0, null);
            Bind_CAL(CAL_R3, 1, 1, null);

            Bind_SMBUS_TIMEOUT(SMBUS_TIMEOUT);
        }
    }
}
