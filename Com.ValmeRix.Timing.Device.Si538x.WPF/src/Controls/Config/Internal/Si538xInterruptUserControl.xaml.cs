/*
 * Ties this control's interrupt mask elements to a design. Bind calls the base Bind first and then
 * hands each named mask element, with its index, to helpers inherited from Si538xINTRUserControl.
 * The masks are grouped as LOS, OOF, LOL, HOFR, CAL and one SMBus timeout mask.
 */
using System.ComponentModel;
using System.Windows;

using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
	[DesignTimeVisible(false)]
	internal partial class Si538xInterruptUserControl : Si538xINTRUserControl
	{
		public Si538xInterruptUserControl()
		{
			InitializeComponent();
		}

		//v-----------------------------------------------------------v//

		#region Public Methods

		public override void Bind(Si538xDesign design)
		{
			// The base binding runs before any of the per-mask helper calls.
			base.Bind(design);

			Bind_LOS(LOS_INTR_MSK_1, 0);
			Bind_LOS(LOS_INTR_MSK_2, 1);
			Bind_LOS(LOS_INTR_MSK_3, 2);
			// Only the fourth LOS mask passes the extra true argument.
			Bind_LOS(LOS_INTR_MSK_4, 3, true);

			Bind_OOF(OOF_INTR_MSK_1, 0);
			Bind_OOF(OOF_INTR_MSK_2, 1);
			Bind_OOF(OOF_INTR_MSK_3, 2);

			// The LOL, HOFR and CAL helpers take two indexes, and every call here passes the same
			// value for both.
			Bind_LOL(LOL_INTR_MSK_1, 0, 0);
			Bind_LOL(LOL_INTR_MSK_2, 1, 1);
			Bind_LOL(LOL_INTR_MSK_3, 2, 2);
			Bind_LOL(LOL_INTR_MSK_4, 3, 3);

			Bind_HOFR(HOLD_HOFR_INTR_MSK_1, 0, 0);
			Bind_HOFR(HOLD_HOFR_INTR_MSK_3, 2, 2);
			Bind_HOFR(HOLD_HOFR_INTR_MSK_4, 3, 3);

			Bind_CAL(CAL_INTR_MSK_1, 0, 0);
			Bind_CAL(CAL_INTR_MSK_2, 1, 1);
			Bind_CAL(CAL_INTR_MSK_3, 2, 2);
			Bind_CAL(CAL_INTR_MSK_4, 3, 3);

			Bind_SMBUS_TIMEOUT(INTR_CFG__SMB_TMOUT_INTR_MSK);
		}
		#endregion
	}
}
