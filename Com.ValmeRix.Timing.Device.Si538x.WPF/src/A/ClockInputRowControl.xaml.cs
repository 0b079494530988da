/*
 * Builds one row of the clock-input editor for a named input of a design. The constructor binds
 * the label, input and buffer-mode editors to the design by that name. A state tracker links the
 * input's config to the state and gapped-clock editors, and it runs only while the control is
 * loaded: it starts on Loaded and stops on Unloaded.
 */
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace A
{
	[DesignTimeVisible(false)]
	partial class ClockInputRowControl : UserControl
	{
		private Si538xDesign design;
		private string input_Name;
		private ClockInputRowStateTracker state_Tracker;

		public ClockInputRowControl(string name, Si538xDesign design)
		{
			InitializeComponent();
			this.design = design;
			this.input_Name = name;
			Input_Label.Content = name;
			this.Input_Control.Bind(design, name);
			Buffer_Mode_Edit.Bind(design, name);
			Gapped_Clock_Edit.Bind(Clock_Config);
			this.state_Tracker = new ClockInputRowStateTracker(Clock_Config, Config_State_Edit, Gapped_Clock_Edit);
			this.Loaded += Si538xClockInputRowControl_Loaded;
			this.Unloaded += Si538xClockInputRowControl_Unloaded;
			if (!design.Meta.Supports_Gapped_Clock)
				UIUtils.Set_Grid_Col_Width(Row_Grid, 3, "");
		}

		/// <summary>
		/// This constructor leaves design, name and tracker null and hooks no Loaded or Unloaded
		/// handlers, so Clock_Config must not be read on an instance made this way.
		/// </summary>
		public ClockInputRowControl()
		{
			InitializeComponent();
		}

		/// <summary>
		/// The entry is looked up by name on every read rather than stored, so it always matches
		/// whatever design.Config.Inputs holds at that moment.
		/// </summary>
		private Si538xClockInputConfig Clock_Config
		{
			get { return design.Config.Inputs[input_Name]; }
		}

		private void Si538xClockInputRowControl_Loaded(object sender, RoutedEventArgs e)
		{
			state_Tracker.Start();
		}

		private void Si538xClockInputRowControl_Unloaded(object sender, RoutedEventArgs e)
		{
			state_Tracker.Stop();
		}
	}
}
