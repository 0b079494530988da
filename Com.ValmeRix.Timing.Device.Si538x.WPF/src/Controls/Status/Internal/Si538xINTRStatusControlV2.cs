/*
 * Status panel that ties each indicator check box to a device status bit through the base class's
 * Bind_* helpers, after base.Bind(design) has run. The LOS, OOF, LOL, HOFR and CAL boxes use fixed
 * input or PLL indexes, and the two LOS_CMOS boxes also receive input configs 3 and 4. The extra
 * trailing argument is passed only for input 3 and PLL 3.
 */
using System.CodeDom.Compiler;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;

using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Status.Internal
{
	[DesignTimeVisible(false)]
	partial class Si538xINTRStatusControlV2 : Controls.Internal.Si538xINTRUserControl
	{
		public Si538xINTRStatusControlV2()
		{
			InitializeComponent();
		}

		public override void Bind(Si538xDesign design)
		{
			base.Bind(design);

			this.Bind_LOS(this.CheckEdit_LOS_0, 0);
			this.Bind_LOS(this.CheckEdit_LOS_1, 1);
			this.Bind_LOS(this.CheckEdit_LOS_2, 2);
			this.Bind_LOS(this.CheckEdit_LOS_3, 3, true);

			this.Bind_LOS_CMOS(this.CheckEdit_LOS_CMOS_0, 0, design.Config.Inputs[3]);
			this.Bind_LOS_CMOS(this.CheckEdit_LOS_CMOS_1, 1, design.Config.Inputs[4]);

			this.Bind_OOF(this.CheckEdit_OOF_0, 0);
			this.Bind_OOF(this.CheckEdit_OOF_1, 1);
			this.Bind_OOF(this.CheckEdit_OOF_2, 2);


			// #####################################
			// LOL
			var has1Hz = design.Config.PLLs[3].Is_Used && !design.Config.PLLs[3].Has_1Hz_Input;
			// has1Hz is true only when PLL 3 is used and its Has_1Hz_Input is false; it goes to
			// every PLL 3 binding below.
			this.Bind_LOL(this.CheckEdit_LOL_1, 1, 1);
			this.Bind_LOL(this.CheckEdit_LOL_3, 3, 3, has1Hz);


			// #####################################
			// HOFR
			this.Bind_HOFR(this.CheckEdit_HOFR_3, 3, 3, has1Hz);


			// #####################################
			// CAL
			this.Bind_CAL(this.CheckEdit_CAL_1, 1, 1);
			this.Bind_CAL(this.CheckEdit_CAL_3, 3, 3, has1Hz);
		}
	}
}
