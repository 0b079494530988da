/*
 * WinForms tests that drive the register viewer's main form and its find-board dialog. One test
 * runs a real message loop, with a timer that fills in and closes the dialog and then reads the
 * window title. The others set private fields and call private handlers through reflection, then
 * check the register grid in decimal and hex, the text export, which control holds focus, and that
 * a firmware query fails with no board present. Tests in the same xUnit collection run one after
 * another, not in parallel.
 */
using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RegisterViewer;
using Xunit;

namespace Tests
{
	[Collection("WinForms")]
	public class RegisterViewerTests
	{
		/// <summary>
		/// GetField returns null for an unknown name, so a mistyped field name fails here with a
		/// NullReferenceException.
		/// </summary>
		static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
		}

		[Fact]
		public void B1_start_opens_the_find_board_dialog_and_takes_its_serial_and_address()
		{
			var form = new MainForm();
			bool listed = true;
			string title = null;
			int ticks = 0;
			// Application.Run blocks, so this timer does the work on the UI thread every 200 ms:
			// it finds the visible dialog, fills it in and closes it with OK.
			var driver = new Timer() { Interval = 200 };
			driver.Tick += (s, e) =>
			{
				ticks++;
				foreach (Form open in Application.OpenForms)
				{
					var find = open as frmOpenDevice;
					if (find != null && find.Visible)
					{
						// no board attached: nothing to list, the serial number is typed
						listed = AppCrystalTests.F<ComboBox>(find, "cmBx_SerialNum").Items.Count > 0;
						AppCrystalTests.F<ComboBox>(find, "cmBx_SerialNum").Text = "EC300-7";
						AppCrystalTests.F<NumericUpDown>(find, "nudI2CAddr").Value = 0x60;
						find.DialogResult = DialogResult.OK;
						return;
					}
				}
				// The title gains "Device:" once the dialog's values are taken. After 50 ticks,
				// about 10 seconds, the test gives up.
				if (form.Text.Contains("Device:") || ticks > 50)
				{
					title = form.Text;
					driver.Stop();
					// a dialog left open would hold the loop: the guard ends them all
					if (ticks > 50)
						Application.Exit();
					else
						form.Close();
				}
			};
			driver.Start();
			Application.Run(form);
			driver.Dispose();
			Assert.False(listed);
			// The address 0x60 appears in the title as the hex digits "60".
			Assert.Equal("RegisterViewer V2.0   Device: EC300-7   I2C Address (hex): 60", title);
		}

		[Fact]
		public void B2_to_B4_read_through_the_stand_in_then_view_and_save_registers()
		{
			using (var form = new MainForm())
			{
				AppCrystalTests.Click(form, "MainForm_Load");
				Set(form, "Serial", "EC300-7");
				Set(form, "I2CAddress", (byte)0x55);
				// no board answers: the read gives no registers
				Assert.Empty(form.ReadAllRegisters());

				var data = new byte[256];
				// Register i holds 255 - i, so register 0 holds 255 and register 170 holds 85,
				// which is 55h.
				for (int i = 0; i < 256; i++)
					data[i] = (byte)(255 - i);
				Set(form, "RegisterData", data);
				var table = (DataTable)form.GetType().GetField("RegMap", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(form);
				var rbDecimal = (RadioButton)AppCrystalTests.Get(form, "rbDecimal");
				rbDecimal.Checked = true;
				AppCrystalTests.Click(form, "rbDecimal_CheckedChanged");
				Assert.Equal(0, Convert.ToInt32(table.Rows[0][0]));
				Assert.Equal("255", table.Rows[0][1]);
				Assert.Equal(" 85", table.Rows[10][21]); // register 170
				((RadioButton)AppCrystalTests.Get(form, "rbHex")).Checked = true;
				AppCrystalTests.Click(form, "RadioButton2_CheckedChanged");
				Assert.Equal("FFh", table.Rows[0][1]);
				Assert.Equal("55h", table.Rows[10][21]);

				string file = Path.GetTempFileName();
				try
				{
					// The export writes one line per register, the address and then the value in
					// hex. Register 255 holds 0 and is written "0h".
					MainForm.ExportDataToTextFile(file, ref data, true);
					string[] lines = File.ReadAllLines(file);
					Assert.Equal(256, lines.Length);
					Assert.Equal("  0  FFh", lines[0]);
					Assert.Equal("255   0h", lines[255]);
				}
				finally
				{
					File.Delete(file);
				}
			}
		}

		// B2, B3: the grid holds the focus at start, unread; a click on Read or Decimal/Hex takes it away.
		[Fact]
		public void B2_B3_the_unread_grid_gives_up_the_focus()
		{
			using (var form = new MainForm())
			{
				// Show creates the window handles that Select and ActiveControl need.
				form.Show();
				((Control)AppCrystalTests.Get(form, "dgMap")).Select();
				((Control)AppCrystalTests.Get(form, "rbDecimal")).Select();
				Assert.Same(AppCrystalTests.Get(form, "rbDecimal"), form.ActiveControl);
			}
		}

		[Fact]
		public void B5_firmware_version_needs_a_board()
		{
			var control = new Com.ValmeRix.Timing.ProgOsc.LowLevelControl();
			// With no board connected, the firmware query throws CommunicationException.
			Assert.Throws<Com.ValmeRix.Timing.ProgOsc.MCUInterface.CommunicationException>(() => control.QueryFirmwareVersion());
		}
	}
}
