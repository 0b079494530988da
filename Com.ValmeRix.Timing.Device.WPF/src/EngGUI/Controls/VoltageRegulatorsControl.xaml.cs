/*
 * Wraps VoltageRegulatorsBasicControl with buttons that read the total power, switch every
 * regulator on or off, and write power-on defaults. A VoltageRegulatorsControlHelper passed to
 * Bind supplies the regulators, the footnote and whether the defaults button appears. Subclasses
 * of the helper choose the on and off orders and implement Set_Power_On_Defaults. Bind must run
 * before any button is used, because the handlers read _helper.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.WPF.EngGUI.Controls
{
	/// <summary>
	/// Interaction logic for VoltageRegulatorsControl
	/// Display a list of DVRegulatorControls
	/// </summary>
	public partial class VoltageRegulatorsControl : EVBUserControl, IRegulatorsControl
	{
		private VoltageRegulatorsControlHelper _helper;
		/// <summary>
		/// Set only inside Set_All and cleared in its finally block, so a failed sequence still
		/// allows the next click.
		/// </summary>
		private bool _set_all_running = false;

		public VoltageRegulatorsControl ()
		{
			InitializeComponent ();
		}
		public VoltageRegulatorsControl (VoltageRegulatorsControlHelper helper) :this()
		{
			Bind (helper);
		} 
		public void Bind (VoltageRegulatorsControlHelper helper)
		{
			_helper = helper;
			Regulators_Basic.Bind (helper.Regulators);
			Footnote_TextBlock.Text = helper.Footnote_Text;
			Button_Set_Digipot_NVM.SetVisible (helper.Supports_Set_Power_On_Defaults);
		}

		private async void Button_Read_All_Click (object sender, RoutedEventArgs e)
		{
			// Keeps a second read from starting while this one is awaited.
			Button_Read_All.IsEnabled = false;
			UIUtils.Cursor_Busy ();
			NumericWithUnitsLabel ctl = Total_Power_Label;
			double v = await Regulators_Basic.Read_All ();
			ctl.Value_Double = v;
			Button_Read_All.IsEnabled = true;
			UIUtils.Cursor_Normal ();
		}
		/// <summary>
		/// The async void Set_All returns at its first await; clicks made before the running
		/// sequence ends are ignored.
		/// </summary>
		private void Button_All_On_Click (object sender, RoutedEventArgs e) { Set_All (true); }
		private void Button_All_Off_Click (object sender, RoutedEventArgs e) { Set_All (false); }

		/// <summary>
		/// Both click handlers leave refresh_readings false, so they show no overlay and take no
		/// readings afterwards.
		/// </summary>
		private async void Set_All (bool on_or_off,bool refresh_readings=false)
		{
			// A request that arrives while a sequence is running is dropped, not queued.
			if (_set_all_running)
				return;
			_set_all_running = true;
			try
			{
			if (on_or_off)
			{ // turn on in reverse order so sequencing is correct
				// The base helper returns Regulators unchanged, so any reordering comes from a
				// subclass override.
				IEnumerable <IVoltageRegulator> order = _helper.Regulators_On_Order ();
				await Regulators_Basic.Set_Enable_All (order, on_or_off, refresh_readings);
			}
			else
			{
				IEnumerable<IVoltageRegulator> order = _helper.Regulators_Off_Order ();
				await Regulators_Basic.Set_Enable_All (order, on_or_off, refresh_readings);
			}
			}
			finally
			{
				_set_all_running = false;
			}
		}
		private async void Button_Set_Digipot_NVM_Click (object sender, RoutedEventArgs e)
		{
			using (IndeterminateProgressOverlay win = Create_Progress ())
			{
				win.Message1 = "Setting Regulator MAX5498 Digipots to default value (512).\nExpect a sharp current spike.";
				win.Show_Message2 = false;
				win.Show ();
				// Run_With_Catch captures any failure, including the NotSupportedException thrown
				// by the base helper, so the handler does not throw.
				Exception ex = await WindowAsyncUtils.Run_With_Catch ("EV: Set Digipot Default", "Setting", () => _helper.Set_Power_On_Defaults ());
			}
		}
		public override IndeterminateProgressOverlay Create_Progress ()
		{
			IndeterminateProgressOverlay win = base.Create_Progress ();
			// Applies only to overlays made through this control, such as the digipot one;
			// Regulators_Basic creates its own through its own Create_Progress.
			win.Overlay_Options = OverlayAdorner.Option.Standard;
			return win;
		}
	}

	/// <summary>
	/// Helper class for bind. This helps the calling application determine what is displayed by the control.
	/// </summary>
	public class VoltageRegulatorsControlHelper
	{
		private IEnumerable<IVoltageRegulator> _regulators;
		/// <summary>
		/// Public fields the caller sets before Bind; Bind reads them only once.
		/// </summary>
		public bool Supports_Set_Power_On_Defaults = false;
		public string Footnote_Text = "";
		public VoltageRegulatorsControlHelper ()	{	}
		public IEnumerable<IVoltageRegulator> Regulators
		{
			get { return _regulators; }
			// Only subclasses can assign this, so a plain helper keeps it null, and passing null
			// to Regulators_Basic.Bind fails when its foreach runs.
			protected set { _regulators = value; }
		}
		/// <summary>
		/// By default, on and off use the same sequence.
		/// </summary>
		public virtual IEnumerable<IVoltageRegulator> Regulators_On_Order ()
		{
			return Regulators;
		}
		public virtual IEnumerable<IVoltageRegulator> Regulators_Off_Order ()
		{
			return Regulators;
		}
		public virtual void Set_Power_On_Defaults ()
		{
			// Subclasses that support defaults override this and set
			// Supports_Set_Power_On_Defaults so that the button is shown.
			throw new NotSupportedException ();
		}
	}
}
