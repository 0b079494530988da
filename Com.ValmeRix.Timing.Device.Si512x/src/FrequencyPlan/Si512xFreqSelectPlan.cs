/*
 * Holds one candidate Si512x frequency plan: the M and N ratios, the PFD, VCO and input
 * frequencies, the output dividers and the frequency stored for each of output pads 2, 3 and 9.
 * Each plan belongs to an owning Si512xFreqPlan, whose design supplies the pin configuration that
 * controls the text report. The owner is not serialized, so after Clone or deserialization
 * Post_Deserialize must set it before the plan is printed.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan
{
	[Serializable()]
	public class Si512xFreqSelectPlan
	{
		/// <summary>
		/// XmlSerializer needs a parameterless constructor; this one leaves every property null.
		/// </summary>
		public Si512xFreqSelectPlan() { }

		public Si512xFreqSelectPlan(Si512xFreqPlan freq_plan)
		{
			Plan = freq_plan;

			// Ratios and dividers start at zero, while Fpfd, Fvco, Target_Vco, Fin and the output
			// pads stay null until assigned.
			M = RationalFraction.OA(0);
			N = RationalFraction.OA(0);

			Ref_Out_Divider = RationalFraction.OA(0);
			Sel_Out_Divider = RationalFraction.OA(0);

			Ref_Out_Long_Divider_1 = RationalFraction.OA(0);
			Ref_Out_Long_Divider_2 = RationalFraction.OA(0);
			Ref_Out_Long_Divider_3 = RationalFraction.OA(0);

			IO_Divider = RationalFraction.OA(0);
		}

		public Si512xFreqPlan.OperationalPfd Pfd_Operational_Bandwidth { get; set; }

		public RationalFraction M { get; set; }
		public RationalFraction N { get; set; }
		public RationalFraction Fpfd { get; set; }
		public RationalFraction Fvco { get; set; }
		public RationalFraction Target_Vco { get; set; }
		public RationalFraction Fin { get; set; }

		public Si512xFreqPlanOutputFrequency Output_Pad_2 { get; set; }
		public Si512xFreqPlanOutputFrequency Output_Pad_3 { get; set; }
		public Si512xFreqPlanOutputFrequency Output_Pad_9 { get; set; }

		public RationalFraction Ref_Out_Divider { get; set; }
		public RationalFraction Sel_Out_Divider { get; set; }
		public RationalFraction IO_Divider { get; set; }

		public RationalFraction Ref_Out_Long_Divider_1 { get; set; }
		public RationalFraction Ref_Out_Long_Divider_2 { get; set; }
		public RationalFraction Ref_Out_Long_Divider_3 { get; set; }

		/// <summary>
		/// Not serialized, so a deserialized plan has no owner until Post_Deserialize sets it.
		/// </summary>
		[XmlIgnore()]
		public Si512xFreqPlan Plan { get; private set; }

		public Si512xFreqSelectPlan Clone()
		{
			// The serialization round trip copies the data properties but drops the owner, so the
			// same owning plan is reattached.
			Si512xFreqSelectPlan result = this.Clone_With_Serialization<Si512xFreqSelectPlan>();
			result.Post_Deserialize(Plan);
			return result;
		}

		public override string ToString()
		{
			return ToString_With_Line_Pading(0);
		}

		public void Post_Deserialize(Si512xFreqPlan freq_plan)
		{
			Plan = freq_plan;
		}

		/// <summary>
		/// Dereferences Plan, so it throws if no owner is set. Internal frequencies are listed only
		/// when some IO pin is in Out_Clk mode; outputs follow in pad order 9, 2, 3, each line
		/// prefixed by left_pad spaces.
		/// </summary>
		public string ToString_With_Line_Pading(int left_pad)
		{
			StringBuilder result = new StringBuilder();
			string spaces = string.Empty.PadLeft(left_pad, ' ');

			// various freq
			{
				if (Plan.Design.Config.IO_Pins.Any(x => x.Pin_Mode == Si512xIOPinMode.Out_Clk) == true)
				{
					result.AppendFormat("{0}Fpfd (internal)   {1}" + Environment.NewLine, spaces, Fpfd.ToFreqString());
					result.AppendFormat("{0}Fvco (internal)   {1}" + Environment.NewLine, spaces, Fvco.ToFreqString());
					result.AppendFormat("{0}Fin (internal)    {1}" + Environment.NewLine, spaces, Fin.ToFreqString());

					if (Plan.Design.Meta.Is_SSON_Enabled() == true || Plan.Design.Meta.Is_SS_Enabled() == true)
					{
						// Fpfd divided by 94, printed in Hz to three decimals with the unit text
						// removed; an Fpfd of 47 MHz gives 500000.
						result.AppendFormat("{0}Fmod           {1}" + Environment.NewLine, spaces, (Fpfd / 94).ToFreqString(unit: RationalFraction.UnitMode.Hz, precision: 3).Replace("Hz", ""));
					}
				}
			}

			// output
			result.AppendFormat("{0}Output Frequency" + Environment.NewLine, spaces);

			string out_9 = Make_Output_Freq_Text(spaces, 9);
			if (out_9 != string.Empty)
			{
				result.Append(out_9);
			}

			string out_2 = Make_Output_Freq_Text(spaces, 2);
			if (out_2 != string.Empty)
			{
				result.Append(out_2);
			}

			string out_3 = Make_Output_Freq_Text(spaces, 3);
			if (out_3 != null)
			{
				result.Append(out_3);
			}

			return result.ToString();
		}

		/// <summary>
		/// Empty when the pad has no IO pin, the pin is not an output, or no frequency is stored;
		/// Out_Clk pins are labelled Buffered and other outputs Divided.
		/// </summary>
		string Make_Output_Freq_Text(string spaces, int pad_number)
		{
			var io = Plan.Design.Meta.IO_Pin_By_Pad_Number(pad_number);
			if (io == null || io.Is_Output == false)
			{
				return string.Empty;
			}

			var Output_Freq = this.Find_Output_Frequency(pad_number);
			if (Output_Freq == null)
			{
				return string.Empty;
			}

			string name = spaces + "  OUT";

			if (io.Pin_Mode == Si512xIOPinMode.Out_Clk)
			{
				return string.Format("{0} {1} Buffered       {2}" + Environment.NewLine, name, io.Pin_Number, Output_Freq);
			}
			else
			{
				return string.Format("{0} {1} Divided        {2}" + Environment.NewLine, name, io.Pin_Number, Output_Freq.ToString(false));
			}
		}

		/// <summary>
		/// Pads 9, 3 and 2 map to their stored frequency; any other number gives null.
		/// </summary>
		Si512xFreqPlanOutputFrequency Find_Output_Frequency(int pad_number)
		{
			if (pad_number == 9)
			{
				return Output_Pad_9;
			}

			if (pad_number == 3)
			{
				return Output_Pad_3;
			}

			if (pad_number == 2)
			{
				return Output_Pad_2;
			}

			return null;
		}
	}
}
