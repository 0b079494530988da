using System;
using System.Data;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using RegisterViewer;
using Xunit;

namespace Tests
{
	public class RegisterViewerTests
	{
		static void Set(object o, string name, object value)
		{
			o.GetType().GetField(name, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(o, value);
		}

		[Fact]
		public void B1_find_board_dialog_offers_serial_and_address()
		{
			using (var dialog = new frmOpenDevice())
			{
				AppCrystalTests.Click(dialog, "frmOpenDevice_Load");
				Assert.Empty(AppCrystalTests.F<ComboBox>(dialog, "cmBx_SerialNum").Items);
				AppCrystalTests.F<ComboBox>(dialog, "cmBx_SerialNum").Text = "EC300-7";
				AppCrystalTests.F<NumericUpDown>(dialog, "nudI2CAddr").Value = 0x60;
				Assert.Equal("EC300-7", dialog.SerialNumber);
				Assert.Equal(0x60, dialog.I2CAddress);
			}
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

		[Fact]
		public void B5_firmware_version_needs_a_board()
		{
			var control = new Com.ValmeRix.Timing.ProgOsc.LowLevelControl();
			Assert.Throws<Com.ValmeRix.Timing.ProgOsc.MCUInterface.CommunicationException>(() => control.QueryFirmwareVersion());
		}
	}
}
