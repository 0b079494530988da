/*
 * Holds one clock output's settings and renders them as text through OutputDriver. The settings
 * are power and enable flags, an OutputType, and state, inversion and slew codes. The register-map
 * forms recover the supply voltage by encoding drvConfig with OutputDriver.GetDriverValues and
 * mapping its vddo code through VddoToVoltage, so they can throw whatever that method throws.
 */
using System.Globalization;
namespace Com.ValmeRix.Timing.Device.Si533x.FrequencyPlan.Legacy.FlexClockEVB
{
	public class OutputDriverComponents
	{
		public bool isPowered;

		public bool isEnabled;

		public OutputDriver.OutputType drvConfig;

		public byte drvStateCode;

		public byte drvInversionCode;

		public byte drvSlewCode;

		/// <summary>
		/// The defaults describe an unset output: state code 1 prints as Mode StopLow, and
		/// INVALID_OPTION prints as an empty type label with VDD 3.30.
		/// </summary>
		public OutputDriverComponents()
		{
			this.isEnabled = false;
			this.isPowered = false;
			this.drvStateCode = 1;
			this.drvInversionCode = 0;
			this.drvSlewCode = 0;
			this.drvConfig = OutputDriver.OutputType.INVALID_OPTION;
		}

		/// <summary>
		/// Follows the OutputDriver P3V3 to P1V5 codes 0 to 3; any other code gives 0.0.
		/// </summary>
		private double VddoToVoltage(byte vddo)
		{
			double result = 0.0;
			switch (vddo)
			{
			case 0:
				result = 3.3;
				break;
			case 1:
				result = 2.5;
				break;
			case 2:
				result = 1.8;
				break;
			case 3:
				result = 1.5;
				break;
			}
			return result;
		}

		public override string ToString()
		{
			string text = "";
			if (this.isPowered)
			{
				text += "PWR: on";
			}
			else
			{
				text += "PWR: off";
			}
			return text + ", " + OutputDriver.GetFormatVoltageString(this.drvConfig) + ". ";
		}

		public string ToStringSi5356(byte channelNumber)
		{
			string text = "";
			if (this.isPowered)
			{
				text += "PWR: on";
			}
			else
			{
				text += "PWR: off";
			}
			return text + ", " + OutputDriver.GetFormatVoltageStringSi5356(this.drvConfig, channelNumber) + ". ";
		}

		/// <summary>
		/// With the defaults this yields "#EN: off#PWR: off#VDD: 3.30. #, . #Mode: StopLow. ". The
		/// invariant culture keeps the decimal point a period under any locale.
		/// </summary>
		public string ToRegMapFileString(string commentFlag = "#")
		{
			string text = "";
			if (this.isEnabled)
			{
				text = text + commentFlag + "EN: on";
			}
			else
			{
				text = text + commentFlag + "EN: off";
			}
			if (this.isPowered)
			{
				text = text + commentFlag + "PWR: on";
			}
			else
			{
				text = text + commentFlag + "PWR: off";
			}
			double num = this.VddoToVoltage(OutputDriver.GetDriverValues(this.drvConfig).vddo);
			text = text + commentFlag + "VDD: " + num.ToString("0.00", CultureInfo.InvariantCulture) + ". ";
			text = text + commentFlag + ", " + OutputDriver.GetFormatVoltageString(this.drvConfig) + ". ";
			return text + commentFlag + "Mode: " + ((OutputDriver.OutputDisableStateOption)this.drvStateCode).ToString() + ". ";
		}

		/// <summary>
		/// Like ToRegMapFileString but without the Mode part, and its label comes from the Si5356
		/// formatter, which throws for a non-CMOS drvConfig.
		/// </summary>
		public string ToRegMapFileStringSi5356(byte channelNumber, string commentFlag = "#")
		{
			string text = "";
			if (this.isEnabled)
			{
				text = text + commentFlag + "EN: on";
			}
			else
			{
				text = text + commentFlag + "EN: off";
			}
			if (this.isPowered)
			{
				text = text + commentFlag + "PWR: on";
			}
			else
			{
				text = text + commentFlag + "PWR: off";
			}
			double num = this.VddoToVoltage(OutputDriver.GetDriverValues(this.drvConfig).vddo);
			text = text + commentFlag + "VDD: " + num.ToString("0.00", CultureInfo.InvariantCulture) + ". ";
			return text + commentFlag + ", " + OutputDriver.GetFormatVoltageStringSi5356(this.drvConfig, channelNumber) + ". ";
		}
	}
}
