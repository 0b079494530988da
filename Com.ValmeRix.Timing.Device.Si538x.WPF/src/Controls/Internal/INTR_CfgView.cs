/*
 * Binds each Edit_ control of this view to a design through the Bind_ helpers of
 * Si538xINTRUserControl. The helpers run after the base Bind, one call per control, each with its
 * index.
 */
using System.ComponentModel;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;

// ReSharper disable once CheckNamespace
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    [DesignTimeVisible(false)]
    internal partial class INTR_CfgView : Si538xINTRUserControl
    {
        public INTR_CfgView()
        {
            InitializeComponent();
        }

        public override void Bind(Si538xDesign design)
        {
            // The helper calls take no design argument, so the base Bind runs before them.
            base.Bind(design);

            Bind_LOS(Edit_LOS0, 0);
            Bind_LOS(Edit_LOS1, 1);
            Bind_LOS(Edit_LOS2, 2);
            Bind_LOS(Edit_LOS3, 3, true);
            // The two CMOS controls use entries 3 and 4 of design.Config.Inputs, so that list
            // needs at least five entries.
            Bind_LOS_CMOS(Edit_CMOS0, 0, design.Config.Inputs[3]);
            Bind_LOS_CMOS(Edit_CMOS1, 1, design.Config.Inputs[4]);
            Bind_OOF(Edit_OOF0, 0);
            Bind_OOF(Edit_OOF1, 1);
            Bind_OOF(Edit_OOF2, 2);

            // This is true only when PLL 3 is used and lacks a 1Hz input. Only the index-3 LOL,
            // HOFR and CAL controls receive it.
            var has_1hz = design.Config.PLLs[3].Is_Used && !design.Config.PLLs[3].Has_1Hz_Input;

            Bind_LOL(Edit_LOL0, 0, 0);
            Bind_LOL(Edit_LOL1, 1, 1);
            Bind_LOL(Edit_LOL2, 2, 2);
            Bind_LOL(Edit_LOL3, 3, 3, has_1hz);
            // There is no HOFR control for index 1; only indices 0, 2 and 3 are bound.
            Bind_HOFR(Edit_HOFR0, 0, 0);
            Bind_HOFR(Edit_HOFR2, 2, 2);
            Bind_HOFR(Edit_HOFR3, 3, 3, has_1hz);
            Bind_CAL(Edit_CAL0, 0, 0);
            Bind_CAL(Edit_CAL1, 1, 1);
            Bind_CAL(Edit_CAL2, 2, 2);
            Bind_CAL(Edit_CAL3, 3, 3, has_1hz);
        }
    }
}
