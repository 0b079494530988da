/*
 * Base for panels whose content follows the DUT identification state read from the helper. The
 * constructor and every Set_DUT_Identification_State call run Update_State, which swaps in either
 * the part control from the derived class or a text message. Refresh is passed on to the part
 * control when it supports refreshing.
 */
using System;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;

namespace Com.ValmeRix.Timing.Device.Common1.WPF.EngGUI.FieldProgrammer {
	public abstract class FieldProgrammerFamilyCustomControl : UserControl, IRefreshableEVBControl, ISetDUTIdentificationState {
		// Fields 

		protected readonly IDUTEVBDeviceAPI API;
		protected readonly FieldProgrammerEVBGUIHelper Helper;
		private Control part_control;

		// Constructors 

		protected FieldProgrammerFamilyCustomControl(FieldProgrammerEVBGUIHelper helper, IDUTEVBDeviceAPI api) {
			Helper = helper;
			this.API = api;
			// Helper must be set first, since Update_State reads it; the abstract overrides it
			// calls run before any derived constructor body.
			Update_State();
		}

		// Methods 

		public Task Refresh(EVBControlRefreshReason reason) => part_control is IRefreshableEVBControl c ? c.Refresh(reason) : null;

		protected abstract string Get_Control_Label();

		protected abstract Control Create_Part_Control();

		/// <summary>
		/// The state argument is not used; the helper's current state decides what is shown.
		/// </summary>
		public Task Set_DUT_Identification_State(DUTIdentificationState state) {
			Update_State();
			return Task.FromResult<object>(null);
		}

		private void Update_State() {
			switch (Helper.DUT_Identification_State) {
				case DUTIdentificationState.Known:
					Show_Part_Control();
					break;

				case DUTIdentificationState.Not_Identified:
					Show_Message(Get_Control_Label() + " is not available until DUT is identified");
					break;

				case DUTIdentificationState.Identifying:
					Show_Message("Identifying DUT");
					break;

				case DUTIdentificationState.Identified_Unsupported:
					// Keeps whatever content was shown before.
					break;

				default:
					throw new NotImplementedException();
			}

			// Disabled in every state except Known.
			IsEnabled = Helper.DUT_Identification_State == DUTIdentificationState.Known;
		}

		private void Show_Part_Control() {
			if ((part_control = Create_Part_Control()) == null) {
				Show_Message("This functionality is not yet implemented for part family " + Helper.API.FP_Prefs.Family.Label);
				return;
			}

			Content = part_control;
		}

		private void Show_Message(string s) {
			var tb = new TextBlock { Text = s, TextWrapping = TextWrapping.Wrap };
			Content = tb;
		}
	}
}
