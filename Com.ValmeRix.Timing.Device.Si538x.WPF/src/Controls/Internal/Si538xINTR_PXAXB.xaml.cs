/*
 * Interrupt-enable panel that, after the base Bind, ties LOSXO and LOLIL to their
 * Si538xINTREnables keys through the generic Bind_Any. It also binds LOS for inputs 0 to 3 and the
 * SMBus timeout. It has no OOF, LOL or HOFR indicators.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Interaction logic for Si538xINTR_PXAXB.xaml
    /// </summary>
    [System.ComponentModel.DesignTimeVisible(false)]
    internal partial class Si538xINTR_CK_XAXB : Si538xINTRUserControl
    {
        public Si538xINTR_CK_XAXB() : base()
        {
            InitializeComponent();
        }
        public override void Bind(Si538xDesign design)
        {
            base.Bind(design);

            Bind_Any(LOSXO, Si538xINTREnables.LOSXO_Key);

            Bind_LOS(LOS_0, 0, null);
            Bind_LOS(LOS_1, 1, null);
            Bind_LOS(LOS_2, 2, null);
            Bind_LOS(LOS_3, 3, null);

            Bind_Any(LOLIL, Si538xINTREnables.LOLIL_Key);

            Bind_SMBUS_TIMEOUT(SMBUS_TIMEOUT);
        }
    }
}
