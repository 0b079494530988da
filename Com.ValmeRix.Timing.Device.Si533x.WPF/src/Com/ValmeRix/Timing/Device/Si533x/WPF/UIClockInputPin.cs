/*
 * Presents a combo box for choosing which physical input pin a clock input uses, with the choices
 * narrowed by part and by the zero-delay-mode setting of the first profile. Binding stores the
 * clock and profile 0, attaches a weak handler to the profile, and then builds the pin list. Each
 * later change to Enable_ZDM rebuilds the list. If the clock's current pin is not in the new list,
 * it is reset to the first entry. Bind(clock) must run before any update, because the handler and
 * Get_Pins read the stored clock and profile.
 */
using System;
using System.Linq;

using Com.ValmeRix.Timing.Device.Si533x.Data;
using Com.ValmeRix.Timing.Device.Si533x.Misc;

using Com.ValmeRix.Timing.WPF;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;

namespace Com.ValmeRix.Timing.Device.Si533x.WPF {

	internal class UIClockInputPin
		: ComboEditControl<Si533xClockInputPin>, IBindClock<Si533xDesign> {

		private Si533xClockInputConfig			IClock;
		private Si533xProfile					IProfile;

		public UIClockInputPin () {
		}

		public void Bind (Si533xClockInputConfig clock) {
			IClock					= clock;

			// Only profile 0 is watched, so a ZDM change in any other profile leaves the pin list
			// as it is.
			IProfile				= IClock.Design.Config.Misc.Profiles[0];

			IProfile.Add_PropertyChanged_Weak_Handler(Profile_PropertyChanged);

			Update_Pin_Mode();

			return;
		}

		public void Bind (Si533xDesign design, string clock_name) {
			Si533xClockInputConfig	clock		= design.Config.Inputs[clock_name];

			// A null lookup returns early, so the control stays unbound and no handler is
			// attached.
			if (clock == null) {
				return;
			}

			Bind(clock);

			return;
		}

		#region New event handlers

		private void Profile_PropertyChanged (object sender, System.ComponentModel.PropertyChangedEventArgs e) {
			if (e.PropertyName == Si533xProfile.Enable_ZDM_Key) {
				Update_Pin_Mode();
			}

			return;
		}

		#endregion

		private void Update_Pin_Mode () {
			Si533xClockInputPin[]	pins			= Get_Pins();

			bool					contains_curr	= pins.Contains(IClock.Input_Pin);

			Bind(IClock, "Input_Pin", pins);

			// Example: a single-profile non-P5337 design on pin P2 that turns ZDM on gets the list
			// {P0, P1}, so its pin is moved to P0.
			if (pins.Length == 1 || !contains_curr) {
				IClock.Input_Pin	= pins[0];
			}

			return;
		}

		private Si533xClockInputPin[] Get_Pins () {
			// P5337 offers only P0 and P2, whatever ZDM is set to. Other parts drop P2 and P3 only
			// when the design has a single profile and ZDM is on.
			if (IClock.Design.Part_ID == PartID.P5337) {
				return new Si533xClockInputPin[] { Si533xClockInputPin.P0_P0B, Si533xClockInputPin.P2_P2B };
			}
			else {
				if (!IClock.Design.Meta.Is_Multiprofile && IProfile.Enable_ZDM) {
					return new Si533xClockInputPin[] { Si533xClockInputPin.P0_P0B, Si533xClockInputPin.P1_P1B };
				}
				else {
					return new Si533xClockInputPin[] { Si533xClockInputPin.P0_P0B, Si533xClockInputPin.P1_P1B, Si533xClockInputPin.P2_P2B, Si533xClockInputPin.P3_P3B };
				}
			}
		}

		protected override string Caption_Fixed (ComboEditCaptionMode mode, Si533xClockInputPin item) {
			// The caption passes the default PartID rather than the bound design's part.
			return Si533xUtils.Get_Pin_Name(item, default(PartID));
		}

		#region Explicit Interface

		object IBindClock<Si533xDesign>.Tag {
			get {
				return Tag;
			}
			set {
				Tag			= value;
			}
		}

		#endregion
	}

}
