using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si533x.Legacy.FlexClockEVB
{
	/// <summary>
	/// Phase and frequency adjust settings; the text output depends only on isMSEnabled and
	/// isFreqAdjustOn.
	/// </summary>
	public class FreqPhaseAdjust
	{
		/// <summary>
		/// Specifies the initial phase offset from frequency regeneration to phase alignment. Value is in nanosecond.
		/// </summary>
		public double initialPhaseOffset_ns;
		/// <summary>
		/// Specifies the step size for phase adjust in nanosecond.
		/// </summary>
		public double phaseStepSize_ns;
		/// <summary>
		/// Specifies the step size for frequency adjust in hz.
		/// </summary>
		public double freqStepSize_Hz;
		public bool isMSEnabled;
		/// <summary>
		/// Specifies whether to Enable frequency adjust. 
		/// </summary>
		public bool isFreqAdjustOn;
		/// <summary>
		/// Specifies whether to enable Phase Pin Control.
		/// </summary>
		public bool usePhasePinCtrl;
		/// <summary>
		/// Specifies whether to enable Frequency Adjust Pin.
		/// </summary>
		public bool useFreqAdjustPin;
		public RationalFraction foutHz;
		public RationalFraction multsynth;
		public RationalFraction fvcoHz;

		public FreqPhaseAdjust()
		{
			this.isMSEnabled = false;
			this.isFreqAdjustOn = false;
			this.usePhasePinCtrl = false;
			this.useFreqAdjustPin = false;
		}

		public override string ToString()
		{
			// With isMSEnabled false, none of the offset or step values are shown.
			if (this.isMSEnabled == true)
			{
				string msString = "# Timing Initial Phase Offset " + this.initialPhaseOffset_ns.ToString("#.##") + " ns \r\n" +
					"# Timing Step Size " + this.phaseStepSize_ns.ToString("#.##") + "\r\n";
				if (isFreqAdjustOn == true)
				{
					msString += "# Timing Frequency Hitless Switching; enabled\r\n" +
					"# Timing Frequency Step Size " + (this.freqStepSize_Hz / 1000).ToString("#.##") + "\r\n";
				}
				else
				{
					// Keeps the line count alike whether or not frequency adjust is on.
					msString += "\r\n";
				}
				return msString;
			}
			return "NO Phase Path Control\r\n";
		}



		public string ToRegMapFileString(string commentFlag = "#")
		{
			if (this.isMSEnabled == true)
			{
				// Only the initial offset and the frequency step use invariant culture; the phase
				// step uses the current culture and may print a comma as the decimal mark.
				string msString = commentFlag + "# Timing Initial Phase Offset " + this.initialPhaseOffset_ns.ToString("#.##", System.Globalization.CultureInfo.InvariantCulture) + "\r\n" +
					commentFlag + "# Timing Step Size " + this.phaseStepSize_ns.ToString("#.##") + "\r\n";
				if (isFreqAdjustOn == true)
				{
					msString += commentFlag + "# Timing Frequency Hitless Switching; enabled\r\n" +
					"# Timing Frequency Step Size " + (this.freqStepSize_Hz / 1000).ToString("#.##", System.Globalization.CultureInfo.InvariantCulture) + "\r\n";
				}
				else
				{
					msString = msString + commentFlag + "\r\n";
				}
				return msString;
			}

			return commentFlag + "NO Phase Path Control\r\n";
		}
	}
}
