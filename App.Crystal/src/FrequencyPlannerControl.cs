/*
 * Turns a requested output frequency into divider settings and, through btnGo_Click, checks the
 * frequency, searches, programs and reports in that order. CheckFrequency tests the request
 * against foutMaxHz, which SetPartFamily sets, so the family should be chosen before Go. FindPlans
 * lists every HSDIV and LSDIV pair that puts the VCO in its window. LoadPlan writes the first pair
 * and builds a FrequencyResult from the register read-back. Status messages go out through
 * ResultReported, and refusals also appear in a message box.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;

namespace App.Crystal
{
	/// <summary>
	/// Frequency planning for the Si544/Si549/Si564/Si569: fout = fvco / (HSDIV * LSDIV) with the
	/// VCO in range and FBDIV = fvco / fxtal (11 integer and 32 fraction bits). Go finds every
	/// divider pair, loads the first (lowest VCO frequency) into the part, or into its register
	/// image when offline, and reports the plan; the other pairs are listed.
	/// </summary>
	public class FrequencyPlannerControl : UserControl
	{
		public delegate void ResultReportedHandler(string message);
		public event ResultReportedHandler ResultReported;

		/// <summary>
		/// Every FBDIV is derived from this fixed crystal. For example, 10,937,500,000 /
		/// 152,600,000 is about 71.674.
		/// </summary>
		private const long FxtalHz = 152600000L;
		/// <summary>
		/// A divider pair is kept only when fout × HSDIV × LSDIV lies between these two bounds,
		/// both included.
		/// </summary>
		private const long FvcoMinHz = 10800000000L;
		private const long FvcoMaxHz = 12511886114L;
		private const long FoutMinHz = 200000L;
		/// <summary>
		/// These are powers of two only, so the log2 in LoadPlan gives the codes 0 to 5.
		/// </summary>
		private static readonly int[] LsDividers = { 1, 2, 4, 8, 16, 32 };

		/// <summary>Register access to the part: the board while connected, a register image offline.</summary>
		private class Oscillator : DUTBase
		{
		}

		internal System.Windows.Forms.Label lblFout;
		internal System.Windows.Forms.NumericUpDown nudFout;
		internal System.Windows.Forms.Button btnGo;
		internal System.Windows.Forms.RichTextBox rtbPlan;
		internal System.Windows.Forms.Label lblCombo;
		internal System.Windows.Forms.ListBox LB_dividerCombinations;

		private Oscillator device = new Oscillator();
		private I2cAddressDialog.DeviceSeries partFamily;
		/// <summary>
		/// The limit stays at 1.5 GHz until SetPartFamily chooses a series.
		/// </summary>
		private long foutMaxHz = 1500000000L;

		public FrequencyPlannerControl()
		{
			lblFout = new System.Windows.Forms.Label();
			nudFout = new System.Windows.Forms.NumericUpDown();
			btnGo = new System.Windows.Forms.Button();
			rtbPlan = new System.Windows.Forms.RichTextBox();
			lblCombo = new System.Windows.Forms.Label();
			LB_dividerCombinations = new System.Windows.Forms.ListBox();
			SuspendLayout();
			lblFout.Text = "Output Frequency (MHz)";
			lblFout.SetBounds(8, 12, 170, 24);
			nudFout.DecimalPlaces = 6;
			nudFout.Minimum = 0m;
			nudFout.Maximum = 3000m;
			nudFout.Value = 156.25m;
			nudFout.SetBounds(180, 10, 140, 24);
			btnGo.Text = "Go!";
			btnGo.SetBounds(330, 8, 80, 28);
			btnGo.Click += new EventHandler(btnGo_Click);
			rtbPlan.ReadOnly = true;
			rtbPlan.SetBounds(8, 46, 560, 440);
			rtbPlan.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			lblCombo.SetBounds(580, 12, 380, 28);
			lblCombo.Anchor = AnchorStyles.Top | AnchorStyles.Right;
			LB_dividerCombinations.SetBounds(580, 46, 380, 440);
			LB_dividerCombinations.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			LB_dividerCombinations.Font = new System.Drawing.Font(System.Drawing.FontFamily.GenericMonospace, 8.25f);
			Controls.AddRange(new Control[] { lblFout, nudFout, btnGo, rtbPlan, lblCombo, LB_dividerCombinations });
			Size = new System.Drawing.Size(980, 500);
			ResumeLayout(false);
		}

		/// <summary>
		/// Any series not listed here keeps the 1.5 GHz limit. The series name also appears in
		/// refusal messages and in the report label.
		/// </summary>
		public void SetPartFamily(I2cAddressDialog.DeviceSeries series)
		{
			partFamily = series;
			switch (series)
			{
				case I2cAddressDialog.DeviceSeries.Si549: foutMaxHz = 800000000L; break;
				case I2cAddressDialog.DeviceSeries.Si564:
				case I2cAddressDialog.DeviceSeries.Si569: foutMaxHz = 3000000000L; break;
				default: foutMaxHz = 1500000000L; break;
			}
		}

		public void OpenDevice()
		{
			device.Open(false, FrequencyValidator.H, FrequencyValidator.E);
		}

		public bool Connected
		{
			get { return device.Connected; }
			set { device.Connected = value; }
		}

		public void SetConnectedState(bool connected)
		{
			// The button text only reflects the connection state. Go runs the same path in both
			// states.
			btnGo.Text = connected ? "Go!" : "Calculate";
			if (!connected)
				device.Connected = false;
		}

		public void ResetResults()
		{
			rtbPlan.Text = "";
			lblCombo.Text = "";
			LB_dividerCombinations.DataSource = null;
		}

		private void RaiseResult(string message)
		{
			if (ResultReported != null)
				ResultReported(message);
		}

		/// <summary>Refusal text for an output the part cannot make, empty when it can.</summary>
		public string CheckFrequency(long foutHz)
		{
			// Both ends are included: 200,000 Hz passes and 199,999 Hz is refused. Anything above
			// foutMaxHz for the chosen family is also refused.
			if (foutHz < FoutMinHz || foutHz > foutMaxHz)
				return "The " + partFamily.ToString() + " output frequency must be between " + (FoutMinHz / 1000000.0).ToString("0.000") + " MHz and " + (foutMaxHz / 1000000.0).ToString("0.000") + " MHz.";
			return "";
		}

		/// <summary>HSDIV runs 5 to 33, and only even values above that up to 2046.</summary>
		public static ArrayList FindPlans(long foutHz)
		{
			var plans = new ArrayList();
			foreach (int lsdiv in LsDividers)
			{
				// For 156.25 MHz, the product HSDIV × LSDIV must fall between about 69.12 and
				// 80.08. This yields pairs such as 70×1, 36×2, 18×4, 9×8 and 5×16.
				for (int hsdiv = 5; hsdiv <= 2046; hsdiv++)
				{
					if (hsdiv > 33 && hsdiv % 2 != 0)
						continue;
					// decimal keeps the product exact: 156,250,000 × 70 × 1 = 10,937,500,000.
					decimal fvco = (decimal)foutHz * hsdiv * lsdiv;
					if (fvco >= FvcoMinHz && fvco <= FvcoMaxHz)
						plans.Add(new long[] { (long)fvco, hsdiv, lsdiv });
				}
			}
			// Pairs with the same VCO frequency, such as 72×1, 36×2 and 18×4, compare as equal, so
			// their order among themselves is left to the sort.
			plans.Sort(new PlanComparer());
			return plans;
		}

		private class PlanComparer : IComparer
		{
			public int Compare(object x, object y)
			{
				return ((long[])x)[0].CompareTo(((long[])y)[0]);
			}
		}

		/// <summary>Loads the plan into the part (the datasheet order: output off, dividers, FBDIV, FCAL, output on) and reads the register values back.</summary>
		public FrequencyResult LoadPlan(long foutHz, long fvcoHz, int hsdiv, int lsdiv)
		{
			// The LSDIV code is log2 of the divider: 1 gives 0 and 32 gives 5. Math.Round absorbs
			// the floating-point error of Math.Log.
			int lsdivCode = (int)Math.Round(Math.Log(lsdiv, 2));
			decimal fbdiv = (decimal)fvcoHz / FxtalHz;
			// Scaling by 2^32 gives a fixed-point value with 32 fraction bits. An integer part
			// near 71 fits easily in 11 bits, whose maximum is 2047.
			long fbdivRaw = (long)Math.Round(fbdiv * 4294967296m);

			device.WriteRegister(255, 0);
			device.WriteRegister(69, 0);
			device.WriteRegister(17, 0);
			// The low byte of HSDIV goes here. HSDIV bits 8 to 10 go into the next register, below
			// the LSDIV code, which starts at bit 4. HSDIV 70 with LSDIV 4 writes 70 and then
			// 0x20.
			device.WriteRegister(23, (byte)(hsdiv & 0xFF));
			device.WriteRegister(24, (byte)((lsdivCode << 4) | ((hsdiv >> 8) & 0x07)));
			// Writes six bytes, least significant first, into registers 26 to 31.
			for (int i = 0; i < 6; i++)
				device.WriteRegister((byte)(26 + i), (byte)((fbdivRaw >> (8 * i)) & 0xFF));
			device.WriteRegister(7, 0x08);
			device.WriteRegister(17, 0x01);

			var result = new FrequencyResult();
			result.Label = partFamily.ToString();
			result.ShowHeader = !device.Connected;
			result.BaseTimeMs = foutHz;
			result.ScanIntervalSec = fvcoHz;
			result.ScanTimeMs = FxtalHz;
			result.DeltaSec = FvcoMinHz;
			result.ElapsedSec = FvcoMaxHz;
			result.RowCode = hsdiv;
			result.FieldCount = hsdiv;
			result.LeadCode = (byte)lsdivCode;
			result.RowTotal = lsdiv;
			result.Factor = Math.Round(fbdiv, 9);
			result.Threshold = fbdivRaw;
			// The bytes are read back, so the report shows what the registers actually hold.
			result.ProgramBytes[0] = device.ReadRegister(23);
			result.ProgramBytes[1] = device.ReadRegister(24);
			for (int i = 0; i < 6; i++)
				result.ProgramBytes[2 + i] = device.ReadRegister((byte)(26 + i));
			return result;
		}

		private void btnGo_Click(object sender, EventArgs e)
		{
			ResetResults();
			// 156.25 MHz becomes 156,250,000 Hz. Fractions of a hertz are rounded, with halves
			// going to even.
			long foutHz = Convert.ToInt64(decimal.Multiply(nudFout.Value, 1000000m));
			string refusal = CheckFrequency(foutHz);
			if (refusal.Length > 0)
			{
				RaiseResult("Calculation unsuccessful.");
				Interaction.MsgBox(refusal, MsgBoxStyle.Information, "Information");
				return;
			}
			ArrayList plans = FindPlans(foutHz);
			// This can happen even after CheckFrequency passes. For example, 3000 MHz on Si564
			// needs a product near 4, but the smallest possible product is 5.
			if (plans.Count == 0)
			{
				RaiseResult("Unable to find a valid divider combination for the requested frequency.");
				return;
			}
			try
			{
				// After sorting, the first plan has the lowest VCO frequency. For 156.25 MHz that
				// is 10.9375 GHz with HSDIV 70 and LSDIV 1.
				long[] plan = (long[])plans[0];
				rtbPlan.Text = LoadPlan(foutHz, plan[0], (int)plan[1], (int)plan[2]).BuildReport();
				var combinations = new ArrayList();
				foreach (long[] p in plans)
					combinations.Add((p[0] / 1000000000.0).ToString("0.000000").PadLeft(11) + p[1].ToString().PadLeft(8) + p[2].ToString().PadLeft(8));
				lblCombo.Text = "Fvco (GHz)   HSDIV   LSDIV";
				LB_dividerCombinations.DataSource = combinations;
				RaiseResult("Frequency plan loaded.");
			}
			catch (Exception ex)
			{
				// Records the exception in the Visual Basic error state while the message is
				// raised, then clears that state.
				ProjectData.SetProjectError(ex);
				RaiseResult("Loading the frequency plan failed: " + ex.Message);
				ProjectData.ClearProjectError();
			}
		}
	}
}
