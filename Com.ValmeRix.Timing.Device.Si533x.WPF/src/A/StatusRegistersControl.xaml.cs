/*
 * Shows a DUT's status register fields. When the part is known, the constructor makes one
 * StatusRegisterFieldControlHelper, binds eight field controls and the master control to it, and
 * Refresh later has that helper read the registers again. Status_Helper is the state both share,
 * and while it is null Refresh does nothing.
 */
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using System;
using System.Threading.Tasks;
using System.Windows.Controls;

namespace A {
	internal partial class StatusRegistersControl : UserControl, IRefreshableEVBControl {
		private IDUTEVBDeviceAPI Device_API;
		private IEVBGUIHelper GUI_Helper;

		public StatusRegistersControl() {
			InitializeComponent();
		}

		/// <summary>
		/// deviceApi must not be null, as its DUT is read at once. For an Unknown part nothing is
		/// bound and Refresh stays idle.
		/// </summary>
		public StatusRegistersControl(IDUTEVBDeviceAPI deviceApi, IEVBGUIHelper guiHelper) : this() {
			Device_API = deviceApi;
			GUI_Helper = guiHelper;
			if (Device_API.DUT.Part_ID != PartID.Unknown) {
				Bind_Status_Fields();
			}
		}

		public StatusRegisterFieldControlHelper Status_Helper { get; private set; }

		public async Task Refresh(EVBControlRefreshReason reason) {
			if (Device_API == null || Status_Helper == null) return;
			else if (reason == EVBControlRefreshReason.SERDES_APPLIED_CHANGED) { }
			else await Status_Helper.Read(false);
		}

		private void Bind_Status_Fields() {
			// Status_Helper is set before binding, so a failure partway leaves it set with only
			// some fields bound.
			try {
				Status_Helper = new StatusRegisterFieldControlHelper(Device_API.DUT, (StatusRegisterFieldControlHelperUserPrefs)null);
				Status_Helper.Single_Bind(Status_Field_1, QUA.ZZ(1460), false);
				Status_Helper.Single_Bind(Status_Field_2, QUA.ZZ(1479), false);
				Status_Helper.Single_Bind(Status_Field_4, QUA.ZZ(1496), false);
				Status_Helper.Single_Bind(Status_Field_3, QUA.ZZ(1511), false);
				Status_Helper.Single_Bind(Status_Field_5, QUA.ZZ(1526), true);
				Status_Helper.Single_Bind(Status_Field_6, QUA.ZZ(1551), true);
				Status_Helper.Single_Bind(Status_Field_8, QUA.ZZ(1576), true);
				Status_Helper.Single_Bind(Status_Field_7, QUA.ZZ(1601), true);
				Status_Master.Bind(GUI_Helper, Status_Helper);
			} catch (Exception exception) {
				EPK.IZ(QUA.ZZ(1626), new object[] { IBL.XZ(exception) });
			}
		}
	}
}
