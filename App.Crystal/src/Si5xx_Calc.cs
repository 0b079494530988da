/*
 * Turns three plain data holders into multi-line text reports. TuningRecord renders its fields in
 * two layouts: BuildLongReport and ToString. FrequencyResult builds a numbered list of steps, and
 * the numbering shifts when VCXO values are in use. FrequencySolution builds a summary with a
 * fixed layout. Almost all literal text, number formats and separators come from
 * ResourceStrings.GetString by numeric id, so the methods only choose the order, the scaling and
 * which fields appear. No method changes state, so callers fill in the fields first and may call
 * the builders any number of times.
 */
using System;
using System.Text;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Windows.Forms;

using Com.ValmeRix.Timing.ProgOsc;

namespace App.Crystal
{
	public partial class TuningRecord
	{
		/// <summary>
		/// Only ever shown after division by 1,000,000, so 2,500,000 becomes 2.5 before resource
		/// format 15159 is applied. It appears in the first section and the first formula of both
		/// TuningRecord reports.
		/// </summary>
		public long DelayMs;
		
		/// <summary>
		/// Printed with two different formats: 21963 beside the serial and 15159 inside the first
		/// formula.
		/// </summary>
		public decimal Voltage;
		
		public int Errors;
		
		public int Warnings;
		
		public ulong Serial;
		
		public byte Mode;
		
		public byte State;
		
		/// <summary>
		/// Both report methods read indexes 0 to 5. A replacement array needs at least six
		/// elements, or building either report throws IndexOutOfRangeException.
		/// </summary>
		public byte[] ActiveBytes = new byte[6];
		
		public int Retries;
		
		public ulong Checksum;
		
		public int Attempts;
		
		public byte Level;
		
		public int Channel;
		
		public byte Tier;
		
		public long TimeoutMs;

		public byte Flags;
		
		public decimal Peak;
		
		public ulong Extent;
		
		public decimal Headroom;
		
		public ulong Accumulator;
		
		/// <summary>
		/// Scaled by 1,000,000 like DelayMs, but it feeds the second section instead of the first.
		/// </summary>
		public long JitterMs;
		
		public decimal Ratio;
		
		public int Rejects;
		
		public int Unlocks;
		
		public ulong Lifetime;
		
		public byte Index;
		
		public byte Code;

		/// <summary>
		/// Same six-element rule as ActiveBytes. It is listed under the same register numbers, so
		/// the two lists line up entry for entry.
		/// </summary>
		public byte[] StoredBytes = new byte[6];
		
		public int Ordinal;

		public byte Variant;

		public int Batch;
		
		public byte Grade;
		
		public int Zone;
		
		public byte Rank;
		
		public decimal Drift;
		
		public ulong Identity;
		
		public long Period;
		
		public byte Width;
		
		public decimal Rate;
		
		public ulong SampleCount;
		
		/// <summary>
		/// Scaled by 1,000,000 like DelayMs. It is used in the first formula and again in the ratio
		/// lines.
		/// </summary>
		public long SkewMs;
		
		/// <summary>
		/// Unlike the other long values, this is divided by 1,000,000,000 and suffixed with
		/// resource 21080 rather than 1769.
		/// </summary>
		public long IntervalSec;

		public long PhaseNs;
		
		public long WindowNs;
		
		/// <summary>
		/// Chooses the first register number printed beside each byte list: 13 when true and 7 when
		/// false. Only BuildLongReport adds an extra note for the true case.
		/// </summary>
		public bool HighMode = false;

		/// <summary>
		/// Builds the longer report as nine consecutive sections. It uses the same scaled values as
		/// ToString but different resource texts, and it renders the register lists with loops.
		/// </summary>
		public string BuildLongReport()
		{
            string delayText;
            string jitterText;
            string skewText;
            string intervalText;
            byte firstRegister;
            string modeNote;
            string firstSection;
            string activeRegisters;
            string firstFormula;
            string secondIntro;
            string secondSection;
            string ratioSection;
            string divider;
            string storedSection;
            string footer;
            
            // The cast to double comes before the division, so the fraction survives. Integer
            // division would print 2,500,000 as 2 instead of 2.5.
            delayText = ((double)this.DelayMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
            jitterText = ((double)this.JitterMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
            skewText = ((double)this.SkewMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
            // This value gets a divisor one thousand times larger than the three lines above it.
            // Its suffix also differs, so the two scalings must not be swapped.
            intervalText = ((double)this.IntervalSec / 1000000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(21080);
            // Starts empty so that, when HighMode is false, the final concatenation adds nothing
            // for the note.
            modeNote = "";
            if (this.HighMode)
            {
                // With 13, the loops below label the six bytes as registers 13 to 18. The else
                // branch gives 7 to 12.
                firstRegister = 13;
                modeNote = ResourceStrings.GetString(21089);
            }
            else
            {
                firstRegister = 7;
            }

            // The active list starts with its own heading text, then gets one entry per byte.
            activeRegisters = ResourceStrings.GetString(21673);
            for (int i = 0; i < 6; i++)
            {
                // Each entry pairs the register number, formatted through resource 21834, with the
                // byte. PadLeft adds a leading '0' only when the formatted byte is shorter than
                // two characters, so a single-digit result prints as two digits.
                activeRegisters += ResourceStrings.GetString(21815) + string.Format(ResourceStrings.GetString(21834), firstRegister + i) + ResourceStrings.GetString(21845) + this.ActiveBytes[i].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
            }
            // The active list needs this closing separator after the loop. The stored list instead
            // closes inside its own loop.
            activeRegisters += ResourceStrings.GetString(14694);

            // Joins the active register list with the serial, voltage, Mode/Errors and
            // State/Warnings pairs. Integer counts use the default ToString, while bytes and the
            // serial go through format 9446.
            firstSection = ResourceStrings.GetString(21437) + activeRegisters
                + ResourceStrings.GetString(21864) + this.Serial.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(21899) + this.Serial.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(21938) + this.Voltage.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(21968) + this.Mode.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Errors.ToString() + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(22010) + this.State.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Warnings.ToString() + ResourceStrings.GetString(14553);
            // Rebuilds the first formula from the same scaled delay and skew texts computed above,
            // so any change to the scaling changes both the section and the formula.
            firstFormula = ResourceStrings.GetString(22045) + ResourceStrings.GetString(22237) + delayText + ResourceStrings.GetString(22358) + this.Errors.ToString() + ResourceStrings.GetString(22358) + this.Warnings.ToString() + ResourceStrings.GetString(22365) + this.Voltage.ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(22374) + skewText + ResourceStrings.GetString(14553);
            secondIntro = ResourceStrings.GetString(22407) + ResourceStrings.GetString(22492) + jitterText + ResourceStrings.GetString(14553);
            // Mirrors the first section for the second set of values: Index and Code take the
            // places of Mode and State, and Rejects and Unlocks take the places of Errors and
            // Warnings.
            secondSection = ResourceStrings.GetString(22553)
                + ResourceStrings.GetString(21968) + this.Index.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Rejects.ToString() + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(22010) + this.Code.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Unlocks.ToString() + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(23053) + jitterText + ResourceStrings.GetString(22358) + this.Rejects.ToString() + ResourceStrings.GetString(22358) + this.Unlocks.ToString() + ResourceStrings.GetString(23144) + intervalText + ResourceStrings.GetString(14553);
            // Combines the interval and skew texts with Ratio and Lifetime. Lifetime is printed
            // through the byte format id 9446.
            ratioSection = ResourceStrings.GetString(23175) + ResourceStrings.GetString(23367) + intervalText + ResourceStrings.GetString(14682) + skewText + ResourceStrings.GetString(22374) + this.Ratio.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(22374) + this.Ratio.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(23454) + this.Lifetime.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(14553);
            divider = ResourceStrings.GetString(23483) + ResourceStrings.GetString(14553);

            // The stored list gets its own heading plus a shared sub-heading, 23759, which
            // FrequencyResult and FrequencySolution also use before their byte lists.
            storedSection = ResourceStrings.GetString(23621) + ResourceStrings.GetString(23759);
            for (int i = 0; i < 6; i++)
            {
                // For i equal to 5, the separator switches from 14694 to 14553. The last stored
                // byte therefore ends the list, and no separator is appended after the loop.
                storedSection += ResourceStrings.GetString(21815) + string.Format(ResourceStrings.GetString(21834), firstRegister + i) + ResourceStrings.GetString(21845) + this.StoredBytes[i].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(i == 5 ? 14553 : 14694);
            }

            footer = ResourceStrings.GetString(23893);
            // An empty modeNote makes the HighMode-false report start directly with the first
            // section.
            return modeNote + firstSection + firstFormula + secondIntro + secondSection + ratioSection + divider + storedSection + footer;
		}
		
		/// <summary>
		/// Gives the same data as BuildLongReport in a shorter layout. It has no HighMode note,
		/// each section uses its own header ids, and the twelve register rows are written out one
		/// by one instead of looped.
		/// </summary>
		public override string ToString()
		{
		    byte firstRegister;
		    string delayText;
		    string jitterText;
		    string skewText;
		    string intervalText;
		    string header;
		    string firstFrequency;
		    string firstSerial;
		    string firstMode;
		    string firstState;
		    string firstFormula;
		    string secondHeader;
		    string secondFrequency;
		    string secondMode;
		    string secondState;
		    string secondFormula;
		    string ratioLine;
		    string registerHeader;
		    string active0;
		    string active1;
		    string active2;
		    string active3;
		    string active4;
		    string active5;
		    string storedHeader;
		    string stored0;
		    string stored1;
		    string stored2;
		    string stored3;
		    string stored4;
		    string stored5;
		    
			{
				// Applies the same 13-or-7 choice as BuildLongReport, so both reports label
				// identical register numbers. Adding an offset such as firstRegister + 1 produces
				// an int, which string.Format accepts the same way.
				firstRegister = (byte)(this.HighMode ? 13 : 7);
				// These four texts are computed exactly as in BuildLongReport, so a scaling change
				// must be made in both methods to keep the reports consistent.
				delayText = ((double)this.DelayMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
				jitterText = ((double)this.JitterMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
				skewText = ((double)this.SkewMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
				intervalText = ((double)this.IntervalSec / 1000000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(21080);
				header = ResourceStrings.GetString(24119);
				firstFrequency = ResourceStrings.GetString(24265) + delayText + ResourceStrings.GetString(14553);
				firstSerial = ResourceStrings.GetString(24306) + this.Serial.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Voltage.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(14694);
				firstMode = ResourceStrings.GetString(24331) + this.Mode.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Errors.ToString() + ResourceStrings.GetString(14694);
				firstState = ResourceStrings.GetString(24356) + this.State.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Warnings.ToString() + ResourceStrings.GetString(14553);
				// Resource 24505 closes the formula here, whereas BuildLongReport uses 14553 at
				// the same point.
				firstFormula = ResourceStrings.GetString(24381) + delayText + ResourceStrings.GetString(22358) + this.Errors.ToString() + ResourceStrings.GetString(22358) + this.Warnings.ToString() + ResourceStrings.GetString(22365) + this.Voltage.ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(24482) + skewText + ResourceStrings.GetString(24505);
				secondHeader = ResourceStrings.GetString(24518);
				secondFrequency = ResourceStrings.GetString(24265) + jitterText + ResourceStrings.GetString(14553);
				secondMode = ResourceStrings.GetString(24331) + this.Index.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Rejects.ToString() + ResourceStrings.GetString(14694);
				secondState = ResourceStrings.GetString(24356) + this.Code.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Unlocks.ToString() + ResourceStrings.GetString(14553);
				secondFormula = ResourceStrings.GetString(24557) + jitterText + ResourceStrings.GetString(22358) + this.Rejects.ToString() + ResourceStrings.GetString(22358) + this.Unlocks.ToString() + ResourceStrings.GetString(24628) + intervalText + ResourceStrings.GetString(14553);
				// Unlike BuildLongReport, Ratio is printed only once here, followed by Lifetime.
				ratioLine = ResourceStrings.GetString(24649) + intervalText + ResourceStrings.GetString(14682) + skewText + ResourceStrings.GetString(24482) + this.Ratio.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(24716) + this.Lifetime.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(24505);
				registerHeader = ResourceStrings.GetString(24727);
				// Row prefix 24794 and separator 24716 differ from the loop version's 21815 and
				// 21845. Only the register-number format, 21834, is shared.
				active0 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister) + ResourceStrings.GetString(24716) + this.ActiveBytes[0].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				active1 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 1) + ResourceStrings.GetString(24716) + this.ActiveBytes[1].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				active2 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 2) + ResourceStrings.GetString(24716) + this.ActiveBytes[2].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				active3 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 3) + ResourceStrings.GetString(24716) + this.ActiveBytes[3].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				active4 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 4) + ResourceStrings.GetString(24716) + this.ActiveBytes[4].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				// The sixth active row closes with 14553 rather than 14694, which ends the active
				// block before storedHeader.
				active5 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 5) + ResourceStrings.GetString(24716) + this.ActiveBytes[5].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14553);
				storedHeader = ResourceStrings.GetString(24819);
				stored0 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister) + ResourceStrings.GetString(24716) + this.StoredBytes[0].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				stored1 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 1) + ResourceStrings.GetString(24716) + this.StoredBytes[1].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				stored2 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 2) + ResourceStrings.GetString(24716) + this.StoredBytes[2].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				stored3 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 3) + ResourceStrings.GetString(24716) + this.StoredBytes[3].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				stored4 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 4) + ResourceStrings.GetString(24716) + this.StoredBytes[4].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
				// The sixth stored row uses the same closing separator, so the report ends without
				// a trailing 14694.
				stored5 = ResourceStrings.GetString(24794) + string.Format(ResourceStrings.GetString(21834), firstRegister + 5) + ResourceStrings.GetString(24716) + this.StoredBytes[5].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14553);
				// Order matters: header, the first set of values, the second set, the ratio, then
				// the active rows and the stored rows.
				return header + firstFrequency + firstSerial + firstMode + firstState + firstFormula + secondHeader + secondFrequency + secondMode + secondState + secondFormula + ratioLine + registerHeader + active0 + active1 + active2 + active3 + active4 + active5 + storedHeader + stored0 + stored1 + stored2 + stored3 + stored4 + stored5;
			}
		}
	}
	

	
	/// <summary>
	/// Holds the inputs for a numbered programming report. BuildReport only reads these fields.
	/// </summary>
	public class FrequencyResult
	{
		/// <summary>
		/// Indexes 0 to 7 are always printed. Indexes 8 and 9 are printed only when
		/// VcxoValues.useVCXO is set, so the array must keep all ten slots.
		/// </summary>
		public byte[] ProgramBytes = new byte[10];
		
		public long BaseTimeMs;
		
		public long ScanIntervalSec;
		
		public long ScanTimeMs;
		
		public long DeltaSec;
		
		public long ElapsedSec;
		
		public int FieldCount;
		
		public int RowCode;
		
		public int RowTotal;
		
		public byte LeadCode;
		
		public decimal Factor;
		
		public long Threshold;
		
		/// <summary>
		/// BuildReport reads useVCXO twice and, when it is set, also reads nfxdiv, cadc_fsgain,
		/// kvReal and kvBits.
		/// </summary>
		public Si569VCXOValues VcxoValues;

		public bool ShowHeader;
		
		/// <summary>
		/// Inserted as is between two resource texts. In C#, concatenating a null string adds
		/// nothing, so a missing label leaves a gap rather than throwing.
		/// </summary>
		public string Label;

		/// <summary>
		/// Builds the report as an optional header, title, divider block, ratio block, then
		/// numbered steps. The step numbers depend on whether VCXO values are used.
		/// </summary>
		public string BuildReport()
		{
			string baseText = ((double)this.BaseTimeMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
			string scanText = ((double)this.ScanTimeMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769);
			string intervalText = ((double)this.ScanIntervalSec / 1000000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(21080);
			string label = this.Label;
			string headerNote = string.Empty;
			if (this.ShowHeader)
			{
				// Environment.NewLine follows the header note, so it always sits on its own line
				// above the title.
				headerNote = ResourceStrings.GetString(24876) + Environment.NewLine;
			}
			string title = ResourceStrings.GetString(25096)
				+ ResourceStrings.GetString(25189) + baseText + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(25254) + label + ResourceStrings.GetString(25319);
			// DeltaSec and ElapsedSec are divided by 1,000,000,000 and use format 10531, unlike
			// the 15159 used for the other scaled values.
			string dividers = ResourceStrings.GetString(25424) + ((double)this.DeltaSec / 1000000000).ToString(ResourceStrings.GetString(10531)) + ResourceStrings.GetString(25696) + ((double)this.ElapsedSec / 1000000000).ToString(ResourceStrings.GetString(10531)) + ResourceStrings.GetString(25715)
				+ ResourceStrings.GetString(25806) + this.RowCode.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.FieldCount.ToString() + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(25839) + this.LeadCode.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.RowTotal.ToString() + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(25872) + baseText + ResourceStrings.GetString(22358) + this.FieldCount.ToString() + ResourceStrings.GetString(22358) + this.RowTotal.ToString() + ResourceStrings.GetString(23144) + intervalText + ResourceStrings.GetString(14553);
			string ratio = ResourceStrings.GetString(25971)
				+ ResourceStrings.GetString(26058) + intervalText + ResourceStrings.GetString(14682) + scanText + ResourceStrings.GetString(22374) + this.Factor.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(22374) + this.Factor.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(26141) + this.Threshold.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(14553);

			// Numbering starts at 4. With VCXO, the steps run gain 4, kv 5, write 6, registers 7,
			// final 8. Without VCXO, they run write 4, registers 5, final 6.
			int step = 4;
			string vcxoSteps = string.Empty;
			if (this.VcxoValues.useVCXO)
			{
				// nfxdiv appears twice, once in the step text and once next to cadc_fsgain.
				string gainStep = Conversions.ToString(step) + ResourceStrings.GetString(26170) + this.VcxoValues.nfxdiv.ToString() + ResourceStrings.GetString(26464) + intervalText + ResourceStrings.GetString(14682) + this.VcxoValues.nfxdiv.ToString() + ResourceStrings.GetString(26678) + this.VcxoValues.cadc_fsgain.ToString() + ResourceStrings.GetString(14553);
				step++;
				// kvReal and kvBits go through Conversions.ToString from the Visual Basic runtime
				// rather than through a resource format.
				string kvStep = Conversions.ToString(step) + ResourceStrings.GetString(26735) + Conversions.ToString(this.VcxoValues.kvReal) + ResourceStrings.GetString(26887) + Conversions.ToString(this.VcxoValues.kvBits) + ResourceStrings.GetString(14553);
				vcxoSteps = gainStep + kvStep;
				step++;
			}
			// This step takes whichever number the VCXO branch left behind, so removing either
			// step++ above would duplicate a step number.
			string writeStep = Conversions.ToString(step) + ResourceStrings.GetString(26936);
			step++;
			string registerStep = Conversions.ToString(step) + ResourceStrings.GetString(27246)
				+ ResourceStrings.GetString(23759)
				+ ResourceStrings.GetString(27386) + this.ProgramBytes[0].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27427) + this.ProgramBytes[1].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27468) + this.ProgramBytes[2].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27509) + this.ProgramBytes[3].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27550) + this.ProgramBytes[4].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27591) + this.ProgramBytes[5].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27632) + this.ProgramBytes[6].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
				+ ResourceStrings.GetString(27673) + this.ProgramBytes[7].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
			// Adds rows for bytes 8 and 9 only in VCXO mode. This keeps the register list in step
			// with the two extra VCXO steps above.
			if (this.VcxoValues.useVCXO)
			{
				registerStep += ResourceStrings.GetString(27714) + this.ProgramBytes[8].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
					+ ResourceStrings.GetString(27755) + this.ProgramBytes[9].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694);
			}
			// This closing separator is appended in both modes, after the last byte row that was
			// actually printed.
			registerStep += ResourceStrings.GetString(14694);
			step++;
			// The two increments after the write step make this number two higher than the write
			// step's number in either mode.
			string finalStep = Conversions.ToString(step) + ResourceStrings.GetString(27796);
			return headerNote + title + dividers + ratio + vcxoSteps + writeStep + registerStep + finalStep;
		}
	}

	
	public partial class FrequencySolution
	{
		/// <summary>
		/// Exactly eight bytes are read, at indexes 0 to 7, so the array needs at least that many
		/// elements.
		/// </summary>
		public byte[] DataBytes = new byte[8];
		
		public long TimeMs;
		
		public long IntervalSec;
		
		public long OffsetMs;
		
		public int Count;
		
		public int Bank;
		
		public int Page;
		
		public byte Code;
		
		public int Depth;
		
		public int Limit;
		
		public decimal Scale;
		
		public long Window;

		/// <summary>
		/// Builds a fixed-layout summary: title, divider block, ratio, limits, notes, registers and
		/// a two-part closing. Unlike FrequencyResult, it has no optional parts.
		/// </summary>
		public string BuildSummary()
		{
            string timeText, offsetText, intervalText, title, dividers, ratio, limits, notes, registers, closing;
            string ans;
            
            // Uses the same scaling as the other reports: TimeMs and OffsetMs are divided by
            // 1,000,000, and IntervalSec by 1,000,000,000.
            timeText = (((double)this.TimeMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769));
            offsetText = (((double)this.OffsetMs / 1000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(1769));
            intervalText = (((double)this.IntervalSec / 1000000000).ToString(ResourceStrings.GetString(15159)) + ResourceStrings.GetString(21080));
            title = ResourceStrings.GetString(25096) + ResourceStrings.GetString(25189) + timeText + ResourceStrings.GetString(14553);
            // Bank and Code go through format 9446, while Count and Page use default formatting.
            // Count and Page then reappear in the formula line beside the time and interval texts.
            dividers = ResourceStrings.GetString(27980)
                + ResourceStrings.GetString(21968) + this.Bank.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Count.ToString() + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(28480) + this.Code.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(22003) + this.Page.ToString() + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(28515) + timeText + ResourceStrings.GetString(22358) + this.Count.ToString() + ResourceStrings.GetString(22358) + this.Page.ToString() + ResourceStrings.GetString(23144) + intervalText + ResourceStrings.GetString(14553);
            // Scale is printed twice between 28853 separators, and Window follows through format
            // 9446.
            ratio = ResourceStrings.GetString(28614)
                + ResourceStrings.GetString(28786) + intervalText + ResourceStrings.GetString(14682) + offsetText + ResourceStrings.GetString(28853) + this.Scale.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(28853) + this.Scale.ToString(ResourceStrings.GetString(21963)) + ResourceStrings.GetString(28878) + this.Window.ToString(ResourceStrings.GetString(9446)) + ResourceStrings.GetString(14553);
            // Depth and Limit are plain int values printed with default ToString, with no resource
            // format.
            limits = ResourceStrings.GetString(28907)
                + ResourceStrings.GetString(28984) + this.Depth.ToString() + ResourceStrings.GetString(29009) + this.Limit.ToString() + ResourceStrings.GetString(14553);
            notes = ResourceStrings.GetString(29026) + ResourceStrings.GetString(14553);
            // The last byte row ends with 14553 instead of 14694, so the register block closes
            // itself before the closing text.
            registers = ResourceStrings.GetString(29065) + ResourceStrings.GetString(23759)
                + ResourceStrings.GetString(29223) + this.DataBytes[0].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29262) + this.DataBytes[1].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29301) + this.DataBytes[2].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29340) + this.DataBytes[3].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29379) + this.DataBytes[4].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29418) + this.DataBytes[5].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29457) + this.DataBytes[6].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14694)
                + ResourceStrings.GetString(29496) + this.DataBytes[7].ToString(ResourceStrings.GetString(9446)).PadLeft(2, '0') + ResourceStrings.GetString(14553);
            // The closing joins two resource texts, each followed by the same 14553 separator.
            closing = ResourceStrings.GetString(29535) + ResourceStrings.GetString(14553) + ResourceStrings.GetString(29646) + ResourceStrings.GetString(14553);
            ans = title + dividers + ratio + limits + notes + registers + closing;
            return ans;
		}
	}

}
