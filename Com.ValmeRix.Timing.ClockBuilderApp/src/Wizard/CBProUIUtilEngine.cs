using Com.ValmeRix.Timing.Device.WPF.CBPro;
using System;
using System.Linq;
using System.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.ClockBuilderApp.Wizard
{
	/// <summary>
	/// The CBProUIUtils class has a number of statics for common and not common
	/// items that need to happen with respect to the UI within a CBPrO like
	/// wizard environment.  Moreover, sometimes those items need access to
	/// utilitites in places like the app.
	/// </summary>
	public class CBProUIUtilEngine : ICBProUIUtilEngine
	{
		#region Initialization Helpers

		protected CBProUIUtilEngine() { }

		static CBProUIUtilEngine instance = null;

		/// <summary>
		/// Bootstrap this library from the app by creating this singleton object
		/// then telling the wizard's CBProUIUtils class where to look for the
		/// engine (this object!).
		/// </summary>
		public static void Bootstrap()
		{
			// Creating the object only once keeps a single engine registered with CBProUIUtils.
			// Repeat calls do nothing.
			if (instance == null)
			{
				instance = new CBProUIUtilEngine();
				CBProUIUtils.Util_Engine = instance;
			}
		}

		#endregion
		#region ICBPrpoUIPref implementation.
		public ICBProPrefs Prefs
		{
			get { return MyApp.Prefs; }
		}
		#endregion

		#region ICBPrpoUItilEngine Implementations

		/// <summary>
		/// Runs a part wizard in an "embedded" fashion instead of simply
		/// running it in the Design Editor Tab's window, and user-experience rules
		/// radically change. 
		/// </summary>
		public CBProModalDesignEditorResult Show_Modal_Design_Editor
		(
			CBProModalDesignEditorOptions opts
		)
		{
			PartWizardEngineOptions engine_opts = new PartWizardEngineOptions()
			{
				Wizard_Design_Mode = string.IsNullOrEmpty(opts.Design.Wizard_Pages_Visited) ? WizardDesignMode.NewDesign : WizardDesignMode.EditExisting,
				Embedded = new CBProEmbeddedData() { Enabled = true, Opts = opts }
			};

			PartWizardWindow win = new PartWizardWindow(engine_opts);
			// Both engines must be created and revealed before ShowDialog, because ShowDialog
			// blocks until the wizard closes.
			new CBProWizardEngine(win, engine_opts).Reveal();
			PartFamilyUIServices.Create_Wizard(win, opts.Design, new AppPartWizardBridge(win), engine_opts, false).Reveal();

			win.Owner = opts.Owner;
			win.WindowStartupLocation = WindowStartupLocation.CenterOwner;

			// Keep the owner window under the wizard while it moves
			EventHandler follow_owner = (sender, e) =>
			{
				opts.Owner.Left = win.Left;
				opts.Owner.Top = win.Top;
			};

			if (opts.Mode == CBProModalDesignEditorMode.Overlay)
			{
				// In Overlay mode the owner's position follows the wizard's top-left corner, so
				// the two move together.
				win.LocationChanged += follow_owner;
			}

			win.ShowDialog();

			if (opts.Mode == CBProModalDesignEditorMode.Overlay)
			{
				// Detaching the handler after the dialog closes stops the closed wizard from
				// moving the owner.
				win.LocationChanged -= follow_owner;
			}

			// The embedded wizard writes its outcome into the shared options object while the
			// dialog runs.
			return engine_opts.Embedded.Result;
		}

		public void Show_Export_Window(ISingleDeviceDesignWithPlan design)
		{
			ExportWindowPrefs prefs = MyApp.Prefs.Export;
			UIUtils.Show_Dialog(new ExportWindow(design, prefs), WindowStartupLocation.CenterOwner, null);
			// Export preferences are edited in place by the dialog, so they are saved after it
			// closes whatever the outcome.
			MyApp.Engine.Save_Prefs();
		}

		#endregion
	}

}
