/*
 * A modal dialog edits a clone of a design's frequency-planner config. The clone is copied back
 * into the design only when the user confirms and the config has changed.
 */
using System.Drawing;
using System.Windows;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.WPF.Misc;
using static Com.ValmeRix.Timing.WPF.Misc.SiApp;
using Com.ValmeRix.WinForms;


namespace Com.ValmeRix.Timing.Device.WPF.Windows
{
	public partial class FreqPlannerConfigWindow : Window
	{
		/// <summary>
		/// Private, so instances are created only through Show_Dialog.
		/// </summary>
		private FreqPlannerConfigWindow(IFreqPlannerConfig config_to_set)
		{
			this.InitializeComponent();

			Icon = Engine.Icon;
			Title = "Frequency Planner";

			// Need to get a frequency plan going
			Config_Control.Bind(config_to_set);
			// Exactly one of the two panels is visible, depending on the edition.
			Lab_Edition_Text.SetVisible(SiAppEngine.Instance.Is_Lab_Edition);
			Standard_Edition_Panel.SetVisible(!SiAppEngine.Instance.Is_Lab_Edition);
		}

		public static void Show_Dialog(Window owner, ISingleDeviceDesignWithPlan design)
		{
			if (design != null)
			{
				// Because the dialog edits a clone, Cancel discards every change without any undo
				// step.
				var clone = design.Planner_Config.Clone();
				var win = new FreqPlannerConfigWindow(clone)
				{
					Owner = owner
				};
				var r = ScreenUtils.Screen_Rect_From_Mode(ScreenUtils.ScreenMode.Automatic, win);
				// Keeps the dialog 40 units shorter than the screen chosen automatically for it.
				win.MaxHeight = r.Height - 40;
				var res = win.ShowDialog();
				// ShowDialog returns bool?, so both null and false skip the import; the Equals
				// check skips it when nothing changed.
				if (res == true && !design.Planner_Config.Equals(clone))
				{
					design.Planner_Config.Import(clone);
				}
			}
		}

		#region UI events - private


		private void Button_Close_Click(object sender, RoutedEventArgs e)
		{
			// Setting true is what makes Show_Dialog import the edited clone.
			DialogResult = true;
			Close();
		}

		private void Button_Cancel_Click(object sender, RoutedEventArgs e)
		{
			DialogResult = false;
			Close();
		}
		#endregion

	}
}
