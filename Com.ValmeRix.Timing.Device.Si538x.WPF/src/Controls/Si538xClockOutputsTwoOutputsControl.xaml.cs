/*
 * Code-behind for a two-output layout, hidden from the designer toolbox. Bind fills the output
 * controls in Outputs_Grid from the design, sets the notes text, and binds a format editor and a
 * PLL editor for each output with that output's pair of keys.
 */
using System;
using System.ComponentModel;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls {
	[DesignTimeVisible(false)]
	internal partial class Si538xClockOutputsTwoOutputsControl : ISi538xBindDesign, Device.WPF.Misc.IBindable<Si538xDesign> {
		const string Notes_Text = "NOTES_TEXT";
		const string ZDB_Notes_Separator = "ZDB_NOTES_SEPARATOR";
		const string ZDB_Notes_Text = "ZDB_NOTES_TEXT";

		const string Output_1_Key_A = "OUTPUT_1_KEY_A";
		const string Output_1_Key_B = "OUTPUT_1_KEY_B";
		const string Output_2_Key_A = "OUTPUT_2_KEY_A";
		const string Output_2_Key_B = "OUTPUT_2_KEY_B";

		public Si538xClockOutputsTwoOutputsControl() {
			InitializeComponent();
		}

		public void Bind(Si538xDesign design) {
			Si538xUIUtils.Bind_Output_Controls(design, Outputs_Grid);

			Notes_TextBlock.Text = Notes_Text;
			// The ZDB notes go after the separator and a newline only when the design supports
			// ZDB.
			if (design.Meta.Supports_ZDB)
				Notes_TextBlock.Text += ZDB_Notes_Separator + Environment.NewLine + ZDB_Notes_Text;

			// The format and PLL editors of one output get equal key pairs, each in its own new
			// array.
			Output_1_Format_PopupEdit.Bind(design, new string[] { Output_1_Key_A, Output_1_Key_B });
			Output_2_Format_PopupEdit.Bind(design, new string[] { Output_2_Key_A, Output_2_Key_B });
			Output_1_PLL_PopupEdit.Bind(design, new string[] { Output_1_Key_A, Output_1_Key_B });
			Output_2_PLL_PopupEdit.Bind(design, new string[] { Output_2_Key_A, Output_2_Key_B });
		}
	}
}
