/*
 * Turns a requested output frequency into divider settings and loads them through the device
 * object PO. btnGo_Click validates the MHz value and asks freqPlan for every divider solution. It
 * writes the first solution, reads back the feedback word into freqTarget and m_ppm, and shows the
 * register dump. Add and Subtract then shift that baseline by an accumulated ppm through
 * CalculateSmallFrequencyChange, so Go must succeed first; they stay disabled until it does. When
 * several solutions exist they are listed, and Btn_ApplyCombination_Click parses the chosen line
 * to load that plan instead. Status text leaves through the StatusMessage event.
 */
using System;
using System.Collections;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using Com.ValmeRix.Timing.ProgOsc;
using Com.ValmeRix.Timing.ProgOsc.MCUInterface;
namespace App.Crystal
{
	public partial class FrequencyPlannerControl2 : System.Windows.Forms.UserControl
	{
		
		private static string iProjectName = "OSCDesigner";
		private static string iCompanyName = "Contoso";
		private static string iReleaseiateDate = "January 31, 2019";
		private static string iVersion = "6.2.0";
		private static string iReleaseiNotes = "PRODUCT_NOTES";
		private static string iTitle;
		private static string iPath = System.IO.Directory.GetCurrentDirectory();
		
		/// <summary>
		/// Every register read and write goes through this object; it is cast to DUTBase wherever
		/// Connected or raw register access is needed.
		/// </summary>
		private Com.ValmeRix.Timing.ProgOsc.Si514 PO;
		/// <summary>
		/// A single dialog instance kept for the control's lifetime, so its limits persist between
		/// edits and feed both freqPlan and nudppm.Maximum.
		/// </summary>
		private CrystalConfigDialog dlg;
		
		private string oldsafedir;
		/// <summary>
		/// Solver whose VCO range is set in the constructor and replaced, with the crystal
		/// frequency, only when EditFrequencyPlan's dialog returns OK.
		/// </summary>
		private Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlan freqPlan;
		/// <summary>
		/// Requested output frequency in Hz, stored only after validation in btnGo_Click;
		/// Btn_ApplyCombination_Click reuses it to rebuild the chosen plan.
		/// </summary>
		private double fout;
		/// <summary>
		/// Feedback-divider word read back from X32_40bits after a load; it is the baseline every
		/// small change is calculated from.
		/// </summary>
		private long freqTarget;
		/// <summary>
		/// Running ppm offset: Add adds nudppm, Subtract adds its negative, and both ResetDisplay
		/// and applying a combination set it back to 0.
		/// </summary>
		private double ppmTotal;
		private I2cAddressDialog.DeviceSeries deviceSeries;
		/// <summary>
		/// Cached result of the decimal calculation, reused when the newly computed word equals
		/// m_ppm.
		/// </summary>
		private double M_targetPrevious_Decimal;
		/// <summary>
		/// Holds a feedback-divider word as a decimal, set from freqTarget after a load and from
		/// each newly calculated word.
		/// </summary>
		private decimal m_ppm;
		public delegate void StatusMessageHandler(string message);
		
		/// <summary>
		/// Raised through RaiseStatus; messages wrapped in tildes or starting with "!" are passed
		/// through unchanged for the host to display.
		/// </summary>
		public event StatusMessageHandler StatusMessage;
		
		public FrequencyPlannerControl2()
		{
			
			// Controls must exist before the lines below set SelectedIndex, menu checks and button
			// states.
			InitializeComponent();
			
			oldsafedir = System.IO.Directory.GetCurrentDirectory();
			
			dlg = new CrystalConfigDialog();
			PO = new Com.ValmeRix.Timing.ProgOsc.Si514();
			
			freqPlan = new Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlan();
			// Default VCO window of 2,080,000,000 to 2,500,000,000 Hz, used until the
			// configuration dialog supplies other limits.
			freqPlan.FvcoMinHz = 2080000000L;
			freqPlan.FvcoMaxHz = 2500000000L;
			
			// Index 0 is the first designer item, "Auto-Detect".
			cbxSpeedGrade.SelectedIndex = 0;
			
			// Starts offline, which also forces PO.Connected to false and relabels Go as "Load".
			SetConnectionState(false);
			btnAdd.Enabled = false;
			btnSubtract.Enabled = false;
		}
		
		
		/// <summary>
		/// Called at the start of every Go. It clears all outputs, zeroes the ppm total, hides the
		/// combination widgets and re-enables the small-change group; the combination widgets are
		/// shown again only if the new calculation finds options.
		/// </summary>
		public void ResetDisplay()
		{
			ppmTotal = 0;
			rtbPlan.Text = "";
			rtbProcedure.Text = "";
			// Setting Value raises ValueChanged, so the rounding handler runs here too.
			nudppm.Value = 0;
			rtbSmallFreqResults.Text = "";
			tbxTotalPPM.Text = "";
			
			lblCombo.Visible = false;
			Btn_ApplyCombination.Visible = false;
			LB_dividerCombinations.Visible = false;
			Lbl_DivCombosHeading.Visible = false;
			
			TabControl.SelectedTab = tpProcedure;
			
			SetSmallChangeEnabled(true);
		}
		
		private void SetSmallChangeEnabled(bool enabled)
		{
			gbxSmallChange.Enabled = enabled;
		}
		
		/// <summary>
		/// The parameter receives the accumulated ppm from Add or Subtract, not a frequency. The
		/// shared plan class turns the baseline word freqTarget and that offset into a new word. A
		/// new frequency is computed from fout only when the word differs from the last one stored
		/// in m_ppm, and the word is then written to the feedback divider. Any exception is shown
		/// in a dialog and nothing is reported.
		/// </summary>
		private void CalculateSmallFrequencyChange(double targetFrequencyHz, bool subtract)
		{
			try
			{
				double target = Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlan.CalculateSmallFrequencyChange(freqTarget, targetFrequencyHz);
				double freqTargetNew;
				
				if (target == System.Convert.ToDouble(m_ppm))
				{
					freqTargetNew = M_targetPrevious_Decimal;
				}
				else
				{
					freqTargetNew = System.Convert.ToDouble(Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlan.CalculateSmallFrequencyChangeDecimal(new decimal(fout), targetFrequencyHz));
					M_targetPrevious_Decimal = freqTargetNew;
					m_ppm = new decimal(target);
				}
				
				// Convert.ToUInt64 of a double rounds to the nearest integer and throws
				// OverflowException for a negative value, which lands in the catch below.
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X32_40bits, System.Convert.ToUInt64(target));
				
				// nudppm cannot go below its default minimum of 0, so the step is negated here for
				// display. For example, a step of 2.5 on Subtract is reported as -2.500000, while
				// ppmTotal has already dropped by 2.5.
				if (subtract)
				{
					// The checked cast throws if the rounded word does not fit in a long, again
					// ending in the catch.
					OnSmallFrequencyChange(checked((long)Math.Round(target)), freqTargetNew, System.Convert.ToDouble(decimal.Multiply(decimal.MinusOne, nudppm.Value)));
				}
				else
				{
					OnSmallFrequencyChange(checked((long)Math.Round(target)), freqTargetNew, System.Convert.ToDouble(nudppm.Value));
				}
				
				RaiseStatus("~Small Frequency Change Complete!~");
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception ex2 = ex;
				DisplayMessageCaption("Failed to calculate small frequency change!", ref ex2);
				
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
		}
		
		/// <summary>
		/// Appends one result block per change instead of replacing the text, so earlier steps
		/// remain visible.
		/// </summary>
		private void OnSmallFrequencyChange(long targetVcoHz, double targetFrequencyHz, double ppm)
		{
			// The warning appears only beyond ±1000 ppm: 1000 gives none, 1000.5 adds it before
			// the block.
			if (ppmTotal > 1000 | ppmTotal < -1000)
			{
				rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "!!Numerical errors may be present due to speed limit in firmware/hardware. Please use PC baseline test GUI tool (http://tools.example/NTools) to verify all values.!!\r\n\r\n";
			}
			rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "Targeted PPM:      " + ppm.ToString("0.000000") + "\r\n";
			rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "\r\n----------  OLD   VALUES -------------------------------------\r\n";
			rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "Freq  Target :     " + freqTarget.ToString("###,###,##0") + " Hz\r\nVCO   Target:     " + ppmTotal.ToString("0.000000") + " Hz\r\n\r\n";
			rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "Freq  Target :     " + targetVcoHz.ToString("###,###,##0") + "\r\n";
			// Converts Hz to MHz for display; 19,440,000 shows as 19.440000.
			rtbSmallFreqResults.Text = rtbSmallFreqResults.Text + "DBLE FREQ TARGET:     " + (targetFrequencyHz / 1000000).ToString("0.000000") + " MHz\r\n\r\n";
			
			// Moving the caret to the end and scrolling keeps the newest block in view; the return
			// value of Focus is not used.
			bool flag = rtbSmallFreqResults.Focus();
			rtbSmallFreqResults.SelectionStart = rtbSmallFreqResults.Text.Length;
			rtbSmallFreqResults.SelectionLength = 0;
			rtbSmallFreqResults.ScrollToCaret();
			
			// The read-only box always shows the running total rather than the last step.
			tbxTotalPPM.Text = ppmTotal.ToString("0.000000");
		}
		
		private void DisplayMessage(string text)
		{
			// Modal information box; the result is discarded because it offers only one button.
			Microsoft.VisualBasic.MsgBoxResult msgBoxResult = Microsoft.VisualBasic.Interaction.MsgBox(text, MsgBoxStyle.Information, "Information");
		}
		
		private void DisplayMessageCaption(string text, ref System.Exception e)
		{
			// The caption comes from this control's Text property, and the details pane joins the
			// exception message with its stack trace.
			new MessageDialog() { Title = Text, Message = text, DetailsVisible = true, Details = e.Message + e.StackTrace }.ShowDialog();
		}
		
		public void RaiseStatus(string message)
		{
			// Copying the delegate to a local first means a handler removed between the null check
			// and the call cannot cause a null invocation.
			StatusMessageHandler handler = StatusMessage;
			if (handler != null)
			{
				handler(message);
			}
		}
		
		/// <summary>
		/// true switches the UI to online mode with the speed grade locked and Apply enabled. false
		/// clears PO.Connected before updating the menus, relabels Go as "Load" and reports offline
		/// mode.
		/// </summary>
		public void SetConnectionState(bool subMode)
		{
			if (subMode)
			{
				mnuDisconnect.Checked = false;
				mnuConnect.Checked = true;
				btnGo.Text = "Go";
				cbxSpeedGrade.Enabled = false;
				lblSpeedGrade.Text = "Detected Si514 speed grade:";
				btnApply.Enabled = true;
			}
			else
			{
				((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected = false;
				mnuDisconnect.Checked = true;
				mnuConnect.Checked = false;
				btnGo.Text = "Load";
				cbxSpeedGrade.Enabled = true;
				btnApply.Enabled = false;
				lblSpeedGrade.Text = "Si514 speed grade:";
				RaiseStatus("~Si514 off line calc.~");
			}
			
		}
		
		
		private void OnPickDevice()
		{
			// Zeroing first means a smaller new maximum never clamps a leftover step value.
			nudppm.Value = 0;
			nudppm.Maximum = System.Convert.ToDecimal(dlg.PpmMax);
		}
		
		/// <summary>
		/// Only an OK result copies the VCO limits and crystal frequency into freqPlan; they affect
		/// the next Go, not the plan already loaded, and the ppm step is reset to 0 under the new
		/// maximum.
		/// </summary>
		public void EditFrequencyPlan()
		{
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				
				freqPlan.FvcoMinHz = dlg.MinFreqHz;
				freqPlan.FvcoMaxHz = dlg.MaxFreqHz;
				freqPlan.Fxo = dlg.CrystalHz;
				
				nudppm.Value = 0;
				nudppm.Maximum = System.Convert.ToDecimal(dlg.PpmMax);
				
				RaiseStatus("~Si514 REF Clk will be set!~");
			}
			else
			{
				RaiseStatus("~Unapplied changes to REF ClK~");
			}
		}
		
		public void SetDeviceInfo(I2cAddressDialog.DeviceSeries series)
		{
			// Passed on to the dialog as well, so its limits follow the selected series.
			deviceSeries = series;
			dlg.Device = series;
		}
		
		
		public void OpenDevice()
		{
			// Family and device number come from the shared FrequencyValidator values.
			PO.Open(false, FrequencyValidator.ProductFamily, FrequencyValidator.DeviceNum);
		}
		
		/// <summary>
		/// Wraps PO's Connected flag directly; setting it does not update the menus or buttons,
		/// which only SetConnectionState does.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				return ((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected;
			}
			set
			{
				((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected = value;
			}
		}
		
		//------------------------------------------EVENT HANDLERS
		
		private void btnGo_Click(object sender, EventArgs e)
		{
			int idx;
			int z;
			//Clear the output windows
			RaiseStatus("~Beginning loading process~");
			ResetDisplay();
			
			LB_dividerCombinations.DataSource = null;
			
			// MHz to Hz is done in decimal before converting to double; 19.44 becomes 19,440,000.
			double freqTargetHz = System.Convert.ToDouble(decimal.Multiply(nudFout1.Value, new decimal(1000000L)));
			
			var freqPlans = new Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlanList();
			
			var regs = new FrequencySolution();
			
			int i = 0;
			int naked = 0;
			
			var why = "";
			// An empty string means the frequency is acceptable; any other text is the reason
			// shown to the user, and Go stops with small changes disabled.
			why = FrequencyValidator.CalculateFVCO_Fo(freqTargetHz);
			if (why.Length > 0)
			{
				RaiseStatus("Please start Over.");
				DisplayMessage(why);
				SetSmallChangeEnabled(false);
				return;
			}
			
			// The anchor frequency and the cache are set only after validation passes, so a
			// rejected input leaves them unchanged.
			fout = freqTargetHz;
			M_targetPrevious_Decimal = fout;
			
			tbxAnchorFreq.Text = (fout / 1000000).ToString("0.000000") + " MHz";
			
			// Lets the anchor text and status repaint before the solver runs on the UI thread.
			Application.DoEvents();
			Thread.Sleep(2);
			
			//incase lower slot count register writes don't work we'll just itterate through all of the register indecies and check for FF
			try
			{
				// The first returned plan becomes the loaded one; the remaining plans are only
				// offered in the list further down.
				freqPlans = freqPlan.FindAllSolutions(freqTargetHz); // Run freq calc function
				
				if (freqPlans.Count == 0)
				{
					DisplayMessage("Unable to find a valid divider combination for the requested frequency.");
					RaiseStatus("Calculation unsuccessful.");
					SetSmallChangeEnabled(false);
					return;
				}
				
				
				Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlanValues TestFVCO_Plan = freqPlans.Item(0);
				
				// Copies the chosen plan into a FrequencySolution, whose CRLF output later fills
				// the Procedure tab.
				regs.FvcoHz = System.Convert.ToInt64(Math.Round(TestFVCO_Plan.fvco));
				regs.x_MHz = System.Convert.ToInt64(Math.Round(freqTargetHz));
				regs.HS_DIV = TestFVCO_Plan.hs_div;
				regs.LS_DIV = TestFVCO_Plan.ls_div;
				regs.M = System.Convert.ToDecimal(TestFVCO_Plan.Mreal);
				regs.R1 = TestFVCO_Plan.RL1;
				regs.R3 = TestFVCO_Plan.RL3;
				regs.Fxtal = TestFVCO_Plan.fxo;
				TestFVCO_Plan = null;
				
				byte orig;
				byte final;
				
				// Only when connected, the X57 bit is read, cleared and read again. Any result
				// other than 1 then 0 asks the user whether to continue, and answering No returns
				// before any divider is written.
				if (((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected)
				{
					orig = System.Convert.ToByte(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit));
					
					PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit, System.Convert.ToUInt64(0));
					
					final = System.Convert.ToByte(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit));
					
					if (!(orig == 1 & final == 0))
					{
						if (Interaction.MsgBox("Device was Out of Reset. " + "\r\n" + "Full configuration has not been applied." + "\r\n" + "Proceed with Synthesizer Load?" + "\r\n" + "Utility will restart after load. Use Transfer to Device Buttons to finish configuration", MsgBoxStyle.YesNo, "Warning") == MsgBoxResult.No)
						{
							RaiseStatus("Aborting to finish Si514 configuration!");
							return;
						}
					}
				}
				
				
				//--- Write the PLAN registers
				//--- Start with taking the Si514 out of reset
				
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit, System.Convert.ToUInt64(0));
				
				//--- Write the R1 and R3 divider settings
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.R1_18bits, new decimal(regs.R1));
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.R3_18bits, new decimal(regs.R3));
				
				//--- Write the post-dividers
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA21_3bits, new decimal(regs.HS_DIV));
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA24_5bits, new decimal(regs.LS_DIV));
				
				//--- Write the new PLL feedback divider
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X32_40bits, regs.M);
				
				//Apply R3 immediately
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X55_1bit, System.Convert.ToUInt64(1));
				//and assert FCAL
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit, System.Convert.ToUInt64(1));
				
				//Get the feedback divider as settled by the Si514 firmware
				regs.FMHZ = System.Convert.ToInt64(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X32_40bits));
				
				// The baseline comes from the word read back after the writes, not from the
				// computed Mreal, so later small changes start from what the device holds.
				freqTarget = regs.FMHZ;
				m_ppm = new decimal(freqTarget);
				
				// Reg[0] receives register 0 and Reg[1..7] receive registers 5 through 11; each
				// value of 255 is counted as a register that could not be read.
				i = 5;
				naked = 0;
				regs.Reg[0] = ((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).ReadRegister((byte)0);
				if (regs.Reg[0] == 255)
				{
					naked = naked + 1;
				}
				for (idx = 1; idx <= 7; idx++)
				{
					regs.Reg[idx] = ((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).ReadRegister(checked((byte)i));
					if (regs.Reg[idx] == 255)
					{
						naked = naked + 1;
					}
					i = i + 1;
				}
				
				rtbProcedure.Text = regs.CRLF();
				
				RaiseStatus("~Small Frequency Change Enabled~ALL USER SETTINGS DESCRIBED ON THE RESULTS PAGE");
				
				// Small changes are allowed only once a load has reached this point without an
				// exception.
				btnAdd.Enabled = true;
				btnSubtract.Enabled = true;
				
				//IF YOU COULD NOT UPDATE ANY REGISTERS
				//THEN THIS DEVICE IS NOT CONFIGURED
				//OR IS FROZEN
				
				if (((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected & naked == regs.Reg.Length)
				{
					// Shown when connected and every entry of Reg read back as 255.
					DisplayMessage("No Register could be modified!\r\nOUTPUTS OFF!\r\nInsure Calculator is OFF LINE!");
				}
				
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception ex2 = ex;
				DisplayMessageCaption("Exception occured placing frequency values in the evb registers!\r---!We cannot continue, but output can be user entered.", ref ex2);
				// The early return skips the combination list and keeps the small-change group
				// disabled.
				RaiseStatus("!Calculator Incomplete!  Please Start Over.");
				
				SetSmallChangeEnabled(false);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				return;
			}
			
			// The label is shown whether or not alternatives exist; its text is chosen below.
			lblCombo.Visible = true;
			
			//If target FVCO was not exact we must display all remaining FVCO combinations to help design to use remainder
			//----------Get any other FVCO combinations
			
			if (freqPlans.Count > 1)
			{
				var comboList = new ArrayList();
				
				string hder;
				// Column header built with PadLeft widths of 11, 8 and 8 to sit above the padded
				// list rows.
				hder = "x".PadLeft(11, ' ') + "-P".PadLeft(8, ' ') + "-P".PadLeft(8, ' ');
				Lbl_DivCombosHeading.Text = hder;
				Lbl_DivCombosHeading.Visible = true;
				
				//----Populate Listbox with FvcoPlans as Option items for user to  select
				for (z = 0; z <= freqPlans.Count - 1; z++)
				{
					// Each row shows the plan's fvco and its two divider values in the format that
					// Btn_ApplyCombination_Click parses back.
					var selectionFreq = ConvertToString(new decimal(freqPlans.Item(z).fvco), freqPlans.Item(z).hs_div, freqPlans.Item(z).ls_div);
					comboList.Add(selectionFreq);
				}
				
				// The source was set to null at the start of Go, so a list from an earlier run
				// never remains.
				LB_dividerCombinations.DataSource = comboList;
				lblCombo.Text = "This frequency plan selected on the Results tab has many possible divider combinat" + "ions. Alternative configurations result in different Si514 circuit current, per" + "iod jitter, and PVT stability.";
				Btn_ApplyCombination.Visible = true;
				LB_dividerCombinations.Visible = true;
				
			}
			else
			{
				lblCombo.Text = "There are no frequency plan options beyond what is being used for the current frequency plan.";
				LB_dividerCombinations.Visible = false;
				Btn_ApplyCombination.Visible = false;
				Lbl_DivCombosHeading.Visible = false;
			}
			
		}
		
		/// <summary>
		/// fvco in Hz is divided by 1e9 and printed with six decimals, followed by the two
		/// dividers, each left-padded to 8 characters. For example, 2,400,000,000, 4 and 1 give
		/// "2.400000       4       1". The parser splits on single spaces and skips empty tokens,
		/// so any change here must keep the fields separated by spaces.
		/// </summary>
		private string ConvertToString(decimal x, long y, long z)
		{
			double q;
			q = System.Convert.ToDouble(x) / 1000000000.0;
			return q.ToString("0.000000").PadLeft(8) + y.ToString().PadLeft(8) + z.ToString().PadLeft(8);
		}
		
		private void btnAdd_Click(object sender, System.EventArgs e)
		{
			// The total, not the step, is passed on; two presses of 1.5 send 1.5 and then 3.0.
			ppmTotal += System.Convert.ToDouble(nudppm.Value);
			
			CalculateSmallFrequencyChange(ppmTotal, false);
		}
		
		private void btnSubtract_Click(object sender, System.EventArgs e)
		{
			
			// Adds the negative of the step, so mixing Add and Subtract presses nets out in
			// ppmTotal.
			ppmTotal += System.Convert.ToDouble(decimal.Multiply(decimal.MinusOne, nudppm.Value));
			CalculateSmallFrequencyChange(ppmTotal, true);
		}
		
		private void Btn_ApplyCombination_Click(object sender, EventArgs e)
		{
			nudppm.Value = 0;
			rtbSmallFreqResults.Text = "";
			tbxTotalPPM.Text = "";
			TabControl.SelectedTab = tpProcedure;
			
			RaiseStatus("~Beginning loading process~");
			
			// Convert.ToString of a null selection returns an empty string, which leaves all three
			// parsed values at -1.
			string sel = Convert.ToString(LB_dividerCombinations.SelectedItem);
			
			string[] subs = sel.Split(' ');
			
			double FVCOFreq = -1d;
			int HS_DIV = -1;
			int LS_DIV = -1;
			
			// Non-empty tokens fill FVCOFreq, HS_DIV and LS_DIV in that order; any further tokens
			// are ignored.
			foreach(string value in subs)
			{
				if (value != "")
				{
					if (FVCOFreq == -1d)
					{
						FVCOFreq = Convert.ToDouble(value);
					}
					else if (HS_DIV == -1)
					{
						HS_DIV = Convert.ToInt32(value);
					}
					else if (LS_DIV == -1)
					{
						LS_DIV = Convert.ToInt32(value);
					}
				}
			}
			
			
			Application.DoEvents();
			Thread.Sleep(2);
			
			//set this plan as our new target
			var regs = new FrequencySolution();
			Com.ValmeRix.Timing.ProgOsc.Si514FrequencyPlanValues selectedPlan = null;
			
			
			try
			{
				
				// The plan is rebuilt from fout and the two parsed dividers rather than taken from
				// the list, and then written in the same reset, dividers, feedback word, apply
				// sequence that Go uses.
				selectedPlan = freqPlan.GetPlan(fout, HS_DIV, LS_DIV);
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit, System.Convert.ToUInt64(0));
				
				//--- Write the post-dividers
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA21_3bits, new decimal(selectedPlan.hs_div));
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA24_5bits, new decimal(selectedPlan.ls_div));
				
				//--- Write the R1 and R3 divider settings
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.R1_18bits, new decimal(selectedPlan.RL1));
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.R3_18bits, new decimal(selectedPlan.RL3));
				
				//--- Write the new PLL feedback divider
				PO.WriteSettingDecimalFormat(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X32_40bits, new decimal(selectedPlan.Mreal));
				
				//--- Write the PLAN registers last, and apply PLL reset
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X55_1bit, System.Convert.ToUInt64(1));
				PO.WriteSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X57_1bit, System.Convert.ToUInt64(1));
				
			}
			catch (Exception eSel)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(eSel);
				System.Exception exe = eSel;
				DisplayMessageCaption("Failed to parse Frequency Plan Combination selected!", ref exe);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
				// Returning here skips the read-back, so freqTarget and ppmTotal keep their values
				// from the previous plan.
				return;
			}
			
			try
			{
				
				regs.x_MHz = System.Convert.ToInt64(Math.Round(fout));
				regs.FvcoHz = System.Convert.ToInt64(Math.Round(selectedPlan.fvco));
				regs.Fxtal = selectedPlan.fxo;
				regs.HS_DIV = selectedPlan.hs_div;
				regs.LS_DIV = selectedPlan.ls_div;
				regs.M = System.Convert.ToDecimal(selectedPlan.Mreal);
				regs.R1 = selectedPlan.RL1;
				regs.R3 = selectedPlan.RL3;
				
				regs.FMHZ = System.Convert.ToInt64(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.X32_40bits));
				// The checked casts throw if a read-back value exceeds int or byte, which is
				// handled by the catch below.
				regs.HS_DIV_Read = checked((int)System.Convert.ToInt64(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA21_3bits)));
				regs.LS_DIV_Read = checked((byte)System.Convert.ToInt64(PO.ReadSetting(Com.ValmeRix.Timing.ProgOsc.Si514Settings.Si514SettingType.XA24_5bits)));
				freqTarget = regs.FMHZ;
				// The read-back word resets the small-change baseline to the new plan; ppmTotal is
				// reset as well, so the next change starts from the new plan.
				m_ppm = new decimal(freqTarget);
				ppmTotal = 0;
				
				//--- Read the first 8 Si514 registers
				var w = 5;
				// Same register dump as in Go: register 0, then registers 5 through 11, with 255
				// counted as unreadable.
				var naked = 0;
				
				regs.Reg[0] = ((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).ReadRegister((byte)0);
				if (regs.Reg[0] == 255)
				{
					naked = naked + 1;
				}
				for (int idx = 1; idx <= 7; idx++)
				{
					regs.Reg[idx] = ((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).ReadRegister(checked((byte)w));
					if (regs.Reg[idx] == 255)
					{
						naked = naked + 1;
					}
					w = w + 1;
				}
				
				rtbProcedure.Text = regs.CRLF();
				
				RaiseStatus("~Small Frequency Change Enabled (Divider Selection)~");
				
				if (((Com.ValmeRix.Timing.ProgOsc.MCUInterface.DUTBase)PO).Connected & naked == regs.Reg.Length)
				{
					DisplayMessage("No Register could be modified!\r\nOUTPUTS OFF!\r\nInsure Calculator is OFF LINE!");
				}
				
			}
			catch (System.Exception ex)
			{
				Microsoft.VisualBasic.CompilerServices.ProjectData.SetProjectError(ex);
				System.Exception ex2 = ex;
				DisplayMessageCaption("Exception occured placing frequency values in the evb registers!\r---!We cannot continue, but output can be user entered.", ref ex2);
				Microsoft.VisualBasic.CompilerServices.ProjectData.ClearProjectError();
			}
			
		}
		
		/// <summary>
		/// Designer wiring attaches this handler to both nudFout1 and nudppm. It rounds away from
		/// zero to the box's own decimal places, so with 5 places 1.234565 becomes 1.23457. The
		/// handler is detached while Value is set, because that assignment raises ValueChanged
		/// again and would otherwise call this handler recursively.
		/// </summary>
		private void nudFout1_ValueChanged(object sender, System.EventArgs e)
		{
			//Removes precise digits thrown after up/down arrow key presses
			System.Windows.Forms.NumericUpDown numeric = (System.Windows.Forms.NumericUpDown) sender;
			numeric.ValueChanged -= new System.EventHandler(nudFout1_ValueChanged);
			numeric.Value = Math.Round(numeric.Value, numeric.DecimalPlaces, MidpointRounding.AwayFromZero);
			numeric.ValueChanged += new System.EventHandler(nudFout1_ValueChanged);
		}
		
	}
	
}
