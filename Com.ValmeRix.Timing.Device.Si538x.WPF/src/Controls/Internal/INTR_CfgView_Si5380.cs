/*
 * Binds the same LOS, CMOS, OOF, LOL, HOFR and CAL controls as INTR_CfgView, through the Bind_
 * helpers of Si538xINTRUserControl. It passes no PLL 3 condition and adds an SMBUS timeout control
 * at the end.
 */
using System.ComponentModel;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

// ReSharper disable once CheckNamespace
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)]
    internal partial class INTR_CfgView_Si5380 : Si538xINTRUserControl
    {
        public INTR_CfgView_Si5380()
        {
            InitializeComponent();
        }

        public override void Bind(Si538xDesign design)
        {
            base.Bind(design);

            Bind_LOS(Edit_LOS0, 0);
            Bind_LOS(Edit_LOS1, 1);
            Bind_LOS(Edit_LOS2, 2);
            // Of the four LOS controls, only index 3 passes true as the extra argument.
            Bind_LOS(Edit_LOS3, 3, true);
            Bind_LOS_CMOS(Edit_CMOS0, 0, design.Config.Inputs[3]);
            Bind_LOS_CMOS(Edit_CMOS1, 1, design.Config.Inputs[4]);
            Bind_OOF(Edit_OOF0, 0);
            Bind_OOF(Edit_OOF1, 1);
            Bind_OOF(Edit_OOF2, 2);

            Bind_LOL(Edit_LOL0, 0, 0);
            Bind_LOL(Edit_LOL1, 1, 1);
            Bind_LOL(Edit_LOL2, 2, 2);
            // The index-3 controls here use the helpers' plain form with no flag, whatever PLL 3's
            // state.
            Bind_LOL(Edit_LOL3, 3, 3);
            Bind_HOFR(Edit_HOFR0, 0, 0);
            Bind_HOFR(Edit_HOFR2, 2, 2);
            Bind_HOFR(Edit_HOFR3, 3, 3);
            Bind_CAL(Edit_CAL0, 0, 0);
            Bind_CAL(Edit_CAL1, 1, 1);
            Bind_CAL(Edit_CAL2, 2, 2);
            Bind_CAL(Edit_CAL3, 3, 3);
            // Edit_SMBTIMEOUT is bound last; it needs no index.
            Bind_SMBUS_TIMEOUT(Edit_SMBTIMEOUT);
        }
    }
}
