/*
 * Holds the two frequency-select plans FS0 and FS1 of a Si512x frequency plan and writes them to a
 * device through Si512xEasyDUT. Write sets the PFD bandwidth, VCO and output dividers from FS0,
 * then the PLL settings for FS0 and, except on the Si5338, for FS1. WritePllSettings decides per
 * selector whether plain M and N dividers or a spread-spectrum loop is written.
 * WriteSpreadSpectrumLoop derives the loop current, the capacitor and an offset N from SS_Table.
 * Freq_Plan is not serialized, so after an XML load Post_Deserialize must run before Write, which
 * dereferences it.
 */
using System.Xml.Serialization;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using Com.ValmeRix.Timing.Device.Si512x.Misc;
using Com.ValmeRix.Timing.Device.Si514;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Collections.Generic;
namespace Com.ValmeRix.Timing.Device.Si512x.FrequencyPlan
{
    [Serializable]
    public class Si512xMiniFreqPlan
    {
        /// <summary>
        /// Constant loop parameters per spread-spectrum modulation type. All three rows share the
        /// 27 MHz input, M_Div 9, C2_1 and Icp1, and differ only in N_Div and N_Offset (97/3, 94/6,
        /// 88/12), each pair summing to 100. A modulation type missing here makes the lookup in
        /// WriteSpreadSpectrumLoop throw KeyNotFoundException.
        /// </summary>
        private Dictionary<Si512xSpreadSpectrumModulationType, PllLoopParams> SS_Table = new Dictionary<Si512xSpreadSpectrumModulationType, PllLoopParams>()
        {
            {
                Si512xSpreadSpectrumModulationType.Center_Spread_Low,
                new PllLoopParams()
                {
                    Input_Freq = RationalFraction.OA(27000000.0), 
                    M_Div = RationalFraction.OA(9), 
                    N_Div = RationalFraction.OA(97), 
                    C2_1 = RationalFraction.OA(0.000000000029), 
                    N_Offset = RationalFraction.OA(3), 
                    Icp1 = RationalFraction.OA(0.0000005)
                }
            }, 
            {
                Si512xSpreadSpectrumModulationType.Center_Spread_Mid,
                new PllLoopParams()
                {
                    Input_Freq = RationalFraction.OA(27000000.0), 
                    M_Div = RationalFraction.OA(9), 
                    N_Div = RationalFraction.OA(94), 
                    C2_1 = RationalFraction.OA(0.000000000029), 
                    N_Offset = RationalFraction.OA(6), 
                    Icp1 = RationalFraction.OA(0.0000005)
                }
            }, 
            {
                Si512xSpreadSpectrumModulationType.Center_Spread_High,
                new PllLoopParams()
                {
                    Input_Freq = RationalFraction.OA(27000000.0), 
                    M_Div = RationalFraction.OA(9), 
                    N_Div = RationalFraction.OA(88), 
                    C2_1 = RationalFraction.OA(0.000000000029), 
                    N_Offset = RationalFraction.OA(12), 
                    Icp1 = RationalFraction.OA(0.0000005)
                }
            }
        };
        /// <summary>
        /// Leaves Freq_Plan null; Post_Deserialize supplies the plan afterwards.
        /// </summary>
        public Si512xMiniFreqPlan()
        {
        }
        public Si512xMiniFreqPlan(Si512xFreqPlan freq_plan)
        {
            Freq_Plan = freq_plan;
        }
        public Si512xFreqSelectPlan FS0
        {
            get;
            set;
        }
        public Si512xFreqSelectPlan FS1
        {
            get;
            set;
        }
        public bool FS1_SSON
        {
            get;
            set;
        }
        [XmlIgnore]
        public Si512xFreqPlan Freq_Plan
        {
            get;
            private set;
        }
        /// <summary>
        /// Does nothing when FS0 is absent or Freq_Plan.Contains_Outputs_From_PLL is false, so FS1
        /// is never written without FS0.
        /// </summary>
        public void Write(Si512xEasyDUT edut)
        {
            if (FS0 == null || !Freq_Plan.Contains_Outputs_From_PLL)
            {
                return;
            }
            // PFD values other than Low, Mid and High leave the device bandwidth unchanged.
            switch (FS0.Pfd_Operational_Bandwidth)
            {
                case Si512xFreqPlan.OperationalPfd.Low:
                    edut.Set_Pfd_Bandwidth(Si512xEasyDUT.PfdBandwidth.Low);
                    break;
                case Si512xFreqPlan.OperationalPfd.Mid:
                    edut.Set_Pfd_Bandwidth(Si512xEasyDUT.PfdBandwidth.Mid);
                    break;
                case Si512xFreqPlan.OperationalPfd.High:
                    edut.Set_Pfd_Bandwidth(Si512xEasyDUT.PfdBandwidth.High);
                    break;
            }
            // True when either spread-spectrum mode is enabled in the design; it is passed to both
            // selectors, which use it to pick their write path in WritePllSettings.
            bool flag = Freq_Plan.Design.Meta.Is_SS_Enabled() || Freq_Plan.Design.Meta.Is_SSON_Enabled();
            if (FS0 != null)
            {
                edut.Set_Vco(FS0.Fvco);
                // Si5332 and Si5337 parts receive no IO divider.
                if (Freq_Plan.Design.Part_ID != PartID.Si5332_E && Freq_Plan.Design.Part_ID != PartID.Si5337_E)
                {
                    edut.Set_IO_Divider(RationalFraction.GA(FS0.IO_Divider));
                }
                // The Si5338 takes three long reference-out dividers, written only when all three
                // LA checks against zero pass, and never the single Ref_Out_Divider used by other
                // parts.
                if (Freq_Plan.Design.Part_ID == PartID.Si5338_E)
                {
                    if (RationalFraction.LA(FS0.Ref_Out_Long_Divider_1, RationalFraction.OA(0)))
                    {
                        if (RationalFraction.LA(FS0.Ref_Out_Long_Divider_2, RationalFraction.OA(0)))
                        {
                            if (RationalFraction.LA(FS0.Ref_Out_Long_Divider_3, RationalFraction.OA(0)))
                            {
                                edut.Set_Ref_Out_Long_Divider(RationalFraction.GA(FS0.Ref_Out_Long_Divider_1), RationalFraction.GA(FS0.Ref_Out_Long_Divider_2), RationalFraction.GA(FS0.Ref_Out_Long_Divider_3));
                            }
                        }
                    }
                }
                else
                {
                    edut.Set_Ref_Out_Divider(RationalFraction.GA(FS0.Ref_Out_Divider));
                }
                edut.Set_Sel_Out_Divider(RationalFraction.GA(FS0.Sel_Out_Divider));
                WritePllSettings(edut, FS0, false, flag);
            }
            // FS1 is written only when present, and never for the Si5338.
            if (FS1 == null || Freq_Plan.Design.Part_ID == PartID.Si5338_E)
            {
                return;
            }
            WritePllSettings(edut, FS1, true, flag);
        }
        /// <summary>
        /// Restores the non-serialized Freq_Plan here and hands it to each selector plan that is
        /// present; a null FS0 or FS1 is skipped.
        /// </summary>
        public void Post_Deserialize(Si512xFreqPlan freq_plan)
        {
            Freq_Plan = freq_plan;
            if (FS0 != null)
            {
                FS0.Post_Deserialize(freq_plan);
            }
            if (FS1 != null)
            {
                FS1.Post_Deserialize(freq_plan);
            }
        }
        /// <summary>
        /// Without spread spectrum, the selector gets its own M and N. With it, a design with SS
        /// enabled sends both selectors through WriteSpreadSpectrumLoop. Otherwise FS0 gets plain M
        /// and N and only FS1 gets the spread loop, via the default isFs1 of true, which matches
        /// because that branch is reached only when isFs1 is true.
        /// </summary>
        private void WritePllSettings(Si512xEasyDUT edut, Si512xFreqSelectPlan plan, bool isFs1, bool spreadSpectrum = false)
        {
            if (!spreadSpectrum)
            {
                edut.Set_Pll_Dividers(RationalFraction.GA(plan.M), RationalFraction.GA(plan.N), isFs1);
            }
            if (spreadSpectrum)
            {
                if (Freq_Plan.Design.Meta.Is_SS_Enabled())
                {
                    WriteSpreadSpectrumLoop(edut, plan, isFs1);
                    return;
                }
                if (!isFs1)
                {
                    edut.Set_Pll_Dividers(RationalFraction.GA(plan.M), RationalFraction.GA(plan.N), false);
                    return;
                }
                WriteSpreadSpectrumLoop(edut, plan);
                return;
            }
            edut.Set_Pll_Dividers(RationalFraction.GA(plan.M), RationalFraction.GA(plan.N), isFs1);
        }
        private void WriteSpreadSpectrumLoop(Si512xEasyDUT edut, Si512xFreqSelectPlan plan, bool isFs1 = true)
        {
            // The design's modulation type picks the table row. The row's Input_Freq and M_Div
            // yield rationalFraction3, and plan.N with the row's N_Offset yields the offset
            // divider rationalFraction2.
            PllLoopParams loopParams = SS_Table[Freq_Plan.Design.Config.Misc.Spread_Spectrum_Modulation_Type];
            RationalFraction rationalFraction = null;
            RationalFraction rationalFraction2 = RationalFraction.PZ(plan.N, loopParams.N_Offset);
            RationalFraction rationalFraction3 = RationalFraction.HZ(loopParams.Input_Freq, loopParams.M_Div);
            // rationalFraction4 relates plan.Fpfd with the offset divider to rationalFraction3
            // with N_Div; it scales both the charge-pump current and the loop capacitor below.
            RationalFraction rationalFraction4 = RationalFraction.HZ(RationalFraction.MZ(plan.Fpfd, rationalFraction2), RationalFraction.MZ(rationalFraction3, loopParams.N_Div));
            // When the ZA check of Fpfd with the offset divider against 3 MHz with N_Div holds,
            // the table's Icp1 is used unchanged; otherwise Icp1 is combined with
            // rationalFraction4.
            if (RationalFraction.ZA(RationalFraction.MZ(plan.Fpfd, rationalFraction2), RationalFraction.MZ(RationalFraction.OA(3000000.0), loopParams.N_Div)))
            {
                rationalFraction = loopParams.Icp1;
            }
            else
            {
                rationalFraction = RationalFraction.MZ(rationalFraction4, loopParams.Icp1);
            }
            // The capacitor value combines the VCO gain at plan.Fvco with the gain at 300 MHz,
            // C2_1 and rationalFraction4.
            RationalFraction rationalFraction5 = RationalFraction.HZ(edut.Get_Kvco_Value(plan.Fvco), RationalFraction.MZ(rationalFraction4, RationalFraction.HZ(edut.Get_Kvco_Value(RationalFraction.OA(300000000.0)), loopParams.C2_1)));
            // The device receives the offset N in rationalFraction2, not plan.N, alongside plan.M.
            edut.Set_Pll_Dividers(RationalFraction.GA(plan.M), RationalFraction.GA(rationalFraction2), isFs1);
            edut.Set_CP_CUR(rationalFraction, isFs1);
            edut.Set_PLL_Cap(rationalFraction5, isFs1);
            // Each selector has its own loop filter resistor field, and both are set to the same
            // code 2.
            if (isFs1)
            {
                edut.Set(Si512xField.LPF_RES_SEL_2, 2uL);
            }
            else
            {
                edut.Set(Si512xField.LPF_RES_SEL_1, 2uL);
            }
        }
        /// <summary>
        /// Plain holder for one row of SS_Table; each property only stores and returns its backing
        /// field.
        /// </summary>
        private class PllLoopParams
        {
            private RationalFraction inputFreq;
            private RationalFraction mDiv;
            private RationalFraction nDiv;
            private RationalFraction icp1;
            private RationalFraction c2_1;
            private RationalFraction nOffset;
            public RationalFraction Input_Freq
            {
                get
                {
                    return inputFreq;
                }
                set
                {
                    inputFreq = value;
                }
            }
            public RationalFraction M_Div
            {
                get
                {
                    return mDiv;
                }
                set
                {
                    mDiv = value;
                }
            }
            public RationalFraction N_Div
            {
                get
                {
                    return nDiv;
                }
                set
                {
                    nDiv = value;
                }
            }
            public RationalFraction Icp1
            {
                get
                {
                    return icp1;
                }
                set
                {
                    icp1 = value;
                }
            }
            public RationalFraction C2_1
            {
                get
                {
                    return c2_1;
                }
                set
                {
                    c2_1 = value;
                }
            }
            public RationalFraction N_Offset
            {
                get
                {
                    return nOffset;
                }
                set
                {
                    nOffset = value;
                }
            }
        }
    }
}
