/*
 * Interrupt editor that wires four each of the LOS, OOF, LOL, HOFR and CAL check boxes, using
 * indexes 0 to 3, plus one SMBus timeout check box. Bind runs the base binding first, then hands
 * each check box to an inherited Bind_ helper.
 */
using System.Windows.Controls;
using System.Windows;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Core.Frequencies;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;

namespace A
{
    [System.ComponentModel.DesignTimeVisible(false)]
    /// <summary>
    /// Interaction logic for Si538xINTRQuadUserControl.xaml
    /// </summary>
    internal partial class Si538xINTRQuadUserControl : Si538xINTRUserControl
    {

        public Si538xINTRQuadUserControl() : base()
        {
            InitializeComponent();
        }

        public override void Bind(Si538xDesign design)
        {

            // Base binding runs before the per-check-box helpers, which come from
            // Si538xINTRUserControl.
            base.Bind(design);

            Bind_LOS(Check_LOS_0, 0);
            Bind_LOS(Check_LOS_1, 1);
            Bind_LOS(Check_LOS_2, 2);
            Bind_LOS(Check_LOS_3, 3);

            Bind_OOF(Check_OOF_0, 0);
            Bind_OOF(Check_OOF_1, 1);
            Bind_OOF(Check_OOF_2, 2);
            Bind_OOF(Check_OOF_3, 3);

            // LOL, HOFR and CAL helpers take two indexes; here both are kept equal, so check box n
            // maps to n and n.
            Bind_LOL(Check_LOL_0, 0, 0);
            Bind_LOL(Check_LOL_1, 1, 1);
            Bind_LOL(Check_LOL_2, 2, 2);
            Bind_LOL(Check_LOL_3, 3, 3);

            Bind_HOFR(Check_HOFR_0, 0, 0);
            Bind_HOFR(Check_HOFR_1, 1, 1);
            Bind_HOFR(Check_HOFR_2, 2, 2);
            Bind_HOFR(Check_HOFR_3, 3, 3);

            Bind_CAL(Check_CAL_0, 0, 0);
            Bind_CAL(Check_CAL_1, 1, 1);
            Bind_CAL(Check_CAL_2, 2, 2);
            Bind_CAL(Check_CAL_3, 3, 3);

            // Only one SMBus timeout check box is bound, with no index.
            Bind_SMBUS_TIMEOUT(Check_SMBUS_TIMEOUT);
        }

    }
}
