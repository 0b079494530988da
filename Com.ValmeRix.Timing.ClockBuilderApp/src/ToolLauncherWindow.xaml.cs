/*
 * Runs a launcher window whose buttons open internal tools: PTE NVM creation, the base part
 * creator, a project file viewer, Si538x DUT and NVM tools, part, die and PLL reports, a password
 * review and a flash utility. The constructor reuses the engine's icon, registers the window with
 * the engine and labels the family box from the Si538x service. Loaded closes the splash, and
 * Activated records this as the last active window. Several tools open modeless and owned by this
 * window, while the PTE NVM and base part windows block through ShowDialog.
 */
using System;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using System.IO;

using Microsoft.Win32;

using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.WPF;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Windows;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Windows;
using Com.ValmeRix.Timing.ClockBuilderApp.Common;

using Com.ValmeRix.Timing.Device.Si538x.WPF;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Windows;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.OPN;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.API;

namespace Com.ValmeRix.Timing.ClockBuilderApp
{
	/// <summary>
	/// Interaction logic for ToolLauncherWindow.xaml
	/// </summary>
	public partial class ToolLauncherWindow : Window
	{
		#region Initialization

		public ToolLauncherWindow()
		{
			InitializeComponent();

			// Use the same icon as Clock Builder
			this.Icon = MyApp.Engine.Icon;

			// IF the form loads, we've got a working environment.  Close splash
			Loaded += ToolLauncherWindow_Loaded;

			// When we are activated
			Activated += ToolLauncherWindow_Activated;

			// We pay attention to when we are active so that we can return there
			MyApp.Engine.Register_Window(this);


			// Set our part label
			Box_Family.Header = Si538xGlobals.Service.Label;

		}

		#endregion


		#region Control Events

		private void ToolLauncherWindow_Loaded(object sender, RoutedEventArgs e)
		{
			MyApp.Close_Splash();
		}

		private void ToolLauncherWindow_Activated(object sender, EventArgs e)
		{
			// This is overwritten on each activation, so it tracks the most recently activated
			// window, not the first one opened.
			MyApp.Last_Active_Window = this;
		}

		private void Button_Create_PTE_NVM_Click(object sender, RoutedEventArgs e)
		{

			// This window is modal and has no Owner, so the launcher is blocked until the PTE NVM
			// window closes.
			CreatePTENVMWindow win = new CreatePTENVMWindow();
			win.ShowDialog();
		}

		private void Button_OPN_Helper_Click(object sender, RoutedEventArgs e)
		{
			throw new Exception("OPN Helper window is a work in progress and is disabled until we have time to finish it up.");
		}

		private void Button_Base_Part_Creator_Click(object sender, RoutedEventArgs e)
		{
			// The window gets the Base_Part_Creator section of the app preferences, and ShowDialog
			// blocks the launcher until the window closes.
			BasePartCreatorWindow win = new BasePartCreatorWindow(MyApp.Prefs.Base_Part_Creator);
			win.Owner = this;
			win.ShowDialog();
		}

		/// <summary>
		/// Choose a project file and show its decrypted contents
		/// </summary>
		private async void Button_Decrypt_Project_File_Click(object sender, RoutedEventArgs e)
		{
			// Get some files
			string[] files = TimingUIUtils.Select_Projects(false);
			// An empty array means nothing was chosen; the selector is called with false, and only
			// the first entry is used below.
			if (files.Length == 0)
			{
				return;
			}

			// Get the file
			string file_name = files[0];

			// Try to deserialize (which will decrypt)			
			string encrypted_xml;
			// Any exception from loading is shown in a dialog titled Decryption Error, and the
			// handler returns without opening a viewer.
			try
			{
				encrypted_xml = XmlSerializableClass<Device.Data.TimingProject>.Load_Source(file_name);
			}
			catch (Exception ex)
			{
				MessageWindow.Do_Show_Ex_Messages_Dialog(ex, "Decryption Error", "");
				return;
			}

			string just_file_name = System.IO.Path.GetFileNameWithoutExtension(file_name);
			// This keeps the folder and base name but uses an .xml extension; for example,
			// D:\work\clock.proj gives D:\work\clock.xml.
			string windowTitle = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(file_name), just_file_name + ".xml");

			SimpleTextWindow win = new SimpleTextWindow
				(
					just_file_name + " (encrypted)",
					encrypted_xml,
					windowTitle,
					"Save As...",
					"Close",
					Encoding.UTF8
				)
				{ Width = 600, Height = 800 };

			// The viewer is modeless and has no Owner, so the launcher stays usable and another
			// file can be opened while this one is shown.
			win.Show();
		}

		private void Button_Project_NVM_Mashup_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Cursor_Busy();

			// The mashup window works on the engine's shared NVM_Mashup object.
			Window win = new Si538xDesignToDUTMashupWindow(MyApp.Engine.NVM_Mashup);
			win.Owner = this;
			win.Show();

		}

		private void Button_Fix_PADPIO_PWR_SEL_Click(object sender, RoutedEventArgs e)
		{
			Window win = new Si538xFixPadPioPwrSelWindow();
			win.Owner = this;
			win.Show();
		}

		private void Button_DUT_Dump_Report_Click(object sender, RoutedEventArgs e)
		{
			Window win = new Si538xCreateDUTDumpReportWindow();
			win.Owner = this;
			win.Show();
		}

		private void Button_DUT_Analyzer_Click(object sender, RoutedEventArgs e)
		{
			// The DUT tester opens through its static helper, which is passed null and the FP
			// preferences.
			Si538xDUTTesterWindow.Show_Dialog(null, MyApp.Prefs.FP);
		}

		// DUT tool for Si5363 Protos
		private void Button_Si5363_Prototype_Click(object sender, RoutedEventArgs e)
		{
			Window win = new Si5363PrototypeCreatorWindow();
			win.Owner = this;
			win.Show();
		}

		private void Button_Sample_Project_Check_Click(object sender, RoutedEventArgs e)
		{
			Window win = new EmbeddedProjectReviewWindow(MyApp.Prefs.Embedded_Project_Review) { Owner = this };
			win.Show();
		}

		private void Button_Review_Passwords_Click(object sender, RoutedEventArgs e)
		{
			// The report comes back as HTML text and is rendered straight from that buffer.
			string passwords = EnvUtils.Get_DB_Report_Rendering_Passwords_HTML();
			SimpleHtmlWindow win = SimpleHtmlWindow.From_Buffer("Rendering passwords to validate", passwords, "");
			win.Width = 1024;
			win.Height = 440;
			win.Owner = this;
			win.Show();
		}

		private void Button_Si538x_Part_Report_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Cursor_Busy();
			// The part report is built on the UI thread before the window exists, so the busy
			// cursor covers both steps; Cursor_Normal runs once Show returns.
			Window win = new SimpleTableWindow(
				Si538xUtils.Create_Part_Report(),
				Si538xGlobals.Service.Label + " Part Report",
				""
				)
				{ Width = 1280, Height = 1024, Owner = this };
			win.Show();
			UIUtils.Cursor_Normal();
		}

		private void Button_Si538x_PTE_PLL_Report_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Cursor_Busy();
			// The PLL report is saved as text through a save dialog instead of being shown in a
			// window.
			UIUtils.Save_Txt_Via_Dialog(Si538xUtils.Create_PLL_Use_PTE_Report(), "Si538x PTE-based PLL Use Report");
			UIUtils.Cursor_Normal();
		}

		private void Button_Si538x_Die_Report_Click(object sender, RoutedEventArgs e)
		{
			UIUtils.Cursor_Busy();
			// This follows the part report's pattern, but the die table uses a smaller window of
			// 800 by 600.
			Window win = new SimpleTableWindow(
				Si538xUtils.Create_Die_Report(),
				Si538xGlobals.Service.Label + " Die Report",
				"")
				{ Width = 800, Height = 600, Owner = this };
			win.Show();
			UIUtils.Cursor_Normal();
		}

		#endregion

		private void Button_Flash_Util_Click(object sender, RoutedEventArgs e)
		{
			// The busy cursor covers only the launch call and is restored as soon as
			// Launch_Flash_Util returns.
			UIUtils.Cursor_Busy();
			MyApp.Launch_Flash_Util();
			UIUtils.Cursor_Normal();
		}

	}
}
