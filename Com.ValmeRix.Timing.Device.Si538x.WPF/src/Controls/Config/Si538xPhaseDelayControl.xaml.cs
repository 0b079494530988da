/*
 * Fills a WPF user control from an Si538x design. Bind rebuilds one child divider control per
 * configured phase delay, then sets text fields from whether the design supports high-resolution
 * phase delay and from its part ID, and finally shows the part name and the divider and output
 * counts.
 */
using System;
using A;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
	/// <summary>
	/// Si538xPhaseDelayControl.xaml 的交互逻辑
	/// </summary>
	public partial class Si538xPhaseDelayControl : UserControl, ISi538xBindDesign, IBindable<Si538xDesign>
    {
		public Si538xPhaseDelayControl()
		{
			this.InitializeComponent();
            
        }

		public void Bind(Si538xDesign design)
		{
            UG.Show_Diagram(design);
			// Clearing first keeps repeated Bind calls from stacking duplicate divider controls.
			UIUtils.Clear_Children(HB);

            foreach (var pd in design.Config.Phase_Delay.Delays)
			{
				var up = new Si538xPhaseDelayDividerControl();
				// NaN width and height let WPF size the child to its content.
				up.Width = Double.NaN;
				up.Height = Double.NaN;
				// The flag passed is true only for the delay whose Index is 0.
				up.Bind(pd, pd.Index == 0);

				HB.Children.Add(up);
			}

            if (design.Meta.Supports_High_Resolution_Phase_Delay)
			{
				RY.Text = "精准相位延时分辨率：";
				SY.Text = "2.0 MHz";
			}
			else
			{
				RY.Text = "高精度相位延时分辨率：";

                // The plan-derived value is appended only when a plan exists without errors;
                // otherwise the label goes straight to "Hz".
                if (design.Plan != null)
                {
                    if (design.Plan.Has_Error == false)
                    {
                        RY.Text += Units.OA((double)RationalFraction.GA(RationalFraction.HZ(RationalFraction.OA(1), design.Plan.Fvco)), 0);
                    }
                }
                RY.Text += "Hz";
				SY.Text = "1.0 Mhz";
			}
           

            if (design.Part_ID == PartID.Si5380B
				|| design.Part_ID == PartID.Si5380C
				|| design.Part_ID == PartID.Si5380A
				|| design.Part_ID == PartID.Si5380D)
			{
				IY.Text="32757.75";
				TY.Text = "2^11-1";
			}
			else if (design.Part_ID == PartID.Si5381B || design.Part_ID == PartID.Si5381C)
			{
				IY.Text = "274877~940547";
				TY.Text = "2^15-1";
			}
			else
			{
				// The upper bound is one less than Max_Num_N_Dividers, so 5 dividers gives
				// "-32767~4".
				var v = design.Meta.Max_Num_N_Dividers - 1;
				IY.Text = "-32767~" + v;
				TY.Text = "2^14-1~" + v;
			}

			YY.Text = design.Part_Name_Ungraded;
			DY.Text = design.Meta.Num_Non_PLL_N_Dividers.ToString();
			QY.Text = design.Part.Num_Outputs.ToString();
		}
	}
}
