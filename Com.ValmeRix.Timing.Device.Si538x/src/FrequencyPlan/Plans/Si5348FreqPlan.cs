/*
 * Holds a frequency plan built on Si538xFreqPlan and turns it either into a text summary or into
 * settings on a Si538xEasyDUT. The constructor fixes the sizes of the Fdco and N lists. ToString
 * formats the plan's frequencies and dividers. Write pushes the same values into the device object
 * in a fixed order: misc, Pxo and P dividers, loop dividers, N dividers, R dividers, output
 * assignments, 1 Hz and phase readout settings, and finally PLL-related settings. A Si5388
 * configuration in GM mode changes how PLL index 1 and N dividers 1 and 4 are handled, BC mode
 * adds output-ratio notes in Do_Check, and Extra_Post_Deserialize rebuilds an empty N list after
 * loading.
 */
using System;
using System.Linq;
using System.Text;
using A;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Plans
{
[Serializable]
[A.VT]
public class Si5348FreqPlan : Si538xFreqPlan
{
  //********************************************************************/
  #region Initialization
  //********************************************************************/
  public Si5348FreqPlan()
  {
  }

  /// <summary>
  /// Fdco gets one entry per PLL, while the N list gets Num_PLLs entries for FOTF Franken designs
  /// and Meta.Max_Num_N_Dividers entries for all other designs.
  /// </summary>
  public Si5348FreqPlan(Si538xDesign design)
    : base(design)
  {
    this.Fdco = new RationalFractionList(this.Num_PLLs);
    this.N = new NDividerList(design, design.Is_FOTF_Franken_Design ? this.Num_PLLs : design.Meta.Max_Num_N_Dividers);  // Must be done in constructor, since the size of the list must be fixed when we deserialize
  }
  #endregion

  //********************************************************************/
  #region Si5348 property describing the Si5388 Free-Running mode
  public ushort Si5388_PPS_Step;

  public UInt32 Si5388_PPS_Step_Scaled;
  #endregion

  #region ToString()
  /// <summary>
  /// Fpfdi appears only when ProtectedContentHelper.Is_Included accepts include_protected;
  /// everything else is printed regardless of that flag.
  /// </summary>
  public override string ToString(ProtectedContent include_protected)
  {
    StringBuilder sb = new StringBuilder();

    if (ProtectedContentHelper.Is_Included(include_protected))
    {
      sb.AppendFormat(XDF.ZZ(203168), this.Fpfdi.ToFreqString(RationalFraction.FormatMode.Real, RationalFraction.HOL.Int, 16));
    }

    sb.AppendFormat(XDF.ZZ(203189), this.Fvco.ToFreqString(RationalFraction.FormatMode.Real, RationalFraction.HOL.Int, 16));

    if (this.Design.Config.Si5388 != null && this.Design.Config.Si5388.Mode == Si5388ModeID.GM)
    {
      // In GM mode only N dividers 1 and 4 are listed, and each one only when it is marked used.
      foreach (int idx in new int[] { 1, 4 })
      {
        NDivider div = this.N[idx];
        if (div.Is_Used)
          sb.AppendFormat(XDF.ZZ(107492), idx, div.Fid.ToFreqString(RationalFraction.FormatMode.Real, RationalFraction.HOL.Int, 16));
      }
    }

    sb.AppendLine();
    sb.AppendFormat(XDF.ZZ(203208), this.M_Inner.ToDividerString(RationalFraction.HOL.Int, 16));
    // Only the M outer divider at index 1 is printed here; the others appear through
    // Add_PLL_Plans.
    sb.AppendFormat(XDF.ZZ(205367), this.M_Outer[1].ToDividerString(RationalFraction.HOL.Int, 16));
    sb.AppendLine();

    this.Add_PLL_Plans(sb, this.Design.Config.PLLs);

    sb.AppendLine();
    sb.Append(XDF.ZZ(205386));

    // Inputs 0 to 2 are listed in a loop. Each shows its P divider only when the input is in the
    // plan and P is non-null with a nonzero numerator; otherwise one of two placeholder strings is
    // printed. P[3] is printed separately below, without those checks.
    for (int i = 0; i <= 2; i++)
    {
      RationalFraction ri = this.P[i];
      Si538xClockInputConfig inputi = this.Design.Config.Inputs[i];
      sb.AppendFormat(XDF.ZZ(205409), i, inputi.Include_In_Freq_Plan ? ( !(ri == null) && ri.N != 0 ? ri.ToDividerString(RationalFraction.HOL.Int, 16) : XDF.ZZ(204193)) : XDF.ZZ(144731));
    }
    // Pxo is printed only when XAXB is used; otherwise the same placeholder as an excluded input
    // is printed.
    sb.AppendFormat(XDF.ZZ(205438), this.Design.Meta.Is_XAXB_Used ? this.Pxo.ToString() : XDF.ZZ(144731));
    sb.AppendFormat(XDF.ZZ(205465), this.P[3].ToDividerString(RationalFraction.HOL.Int, 16));

    sb.AppendLine();

    Si5388MCUConfig si5388 = this.Design.Config.Si5388;
    if (si5388 != null && si5388.Mode == Si5388ModeID.GM)
    {
      this.Add_N_TOS(sb);
      sb.AppendLine();
    }

    // Show outputs
    sb.Append(XDF.ZZ(205492));
    foreach (Si538xClockOutputConfig outi in this.Design.Config.Outputs)
    {
      RationalFraction fi = this.R[outi.Index];
      sb.AppendFormat(XDF.ZZ(205515), outi.Suffix);

      // In OneHertzNoCascadeOut mode the 1 Hz fanout output always shows its R numerator, even
      // when it is not included in the plan.
      if (outi == this.Design.Meta.One_Hertz_Fanout_Output && this.One_Hertz_Output_Mode == LowFreqOutputMode.OneHertzNoCascadeOut)
      {
        sb.Append(fi.N.ToString());
      }
      else
      {
        sb.Append(outi.Include_In_Freq_Plan ? ( !(fi == null) && fi.N != 0 ? fi.N.ToString() : XDF.ZZ(204193)) : XDF.ZZ(144731));
      }
    }

    if (this.One_Hertz_Output_Mode != LowFreqOutputMode.Standard)
      sb.AppendFormat(XDF.ZZ(205534), this.Design.Meta.One_Hertz_Fanout_Output.Index);

    return sb.ToString();
  }

  /// <summary>
  /// Nothing is written when the plan has an error, because the exception is thrown before the
  /// first Write_ call.
  /// </summary>
  public override void Write(Si538xEasyDUT edut)
  {
    if (this.Has_Error)
    {
      throw new Exception(XDF.ZZ(203229));
    }

    this.Write_Misc(edut);
    this.Write_Pxo_Divider(edut);
    this.Write_P_Dividers(edut);

    edut.Debug(XDF.ZZ(203264));

    edut.Set_M_Inner_Loop_Divider(this.M_Inner, true);
    // Only PLLs that are used and not free running receive an M outer divider; the M inner divider
    // above is written once for all of them.
    foreach (Si538xPLLConfig plli in this.Design.Config.PLLs.Where(div => div.Is_Used && !div.Free_Run_Enable))
    {
      if (plli.Index == 1 && this.Design.Si5388 != null)
      {
        if (this.Design.Config.Si5388.Mode == Si5388ModeID.GM )
        {
          edut.Set_Divider(XDF.ZZ(205577), Si5388DesignHelper.Calc_One_PPS_MB(this) );  // Setup a internal 1PPS in this mode
          edut.Set(Si5380Field.FRACNB_EN, 1);
          edut.Set(Si5380Field.FRACNB_CLK_DIS, 0);
          continue;  // Do not set the M-outer when running in GM mode, will generate errors on readout
        }
      }

      // For all regular designs
      RationalFraction mOuterDivider = this.M_Outer[plli.Index];
      edut.Set_M_Outer_Loop_Divider(plli.Index, mOuterDivider, this.Design.Meta.Is_DCO_Enabled(plli.Index));
    }

    edut.Debug(XDF.ZZ(205582));

    // PLL B is handled first in each pass. Other PLLs get an N divider when used; an unused but
    // available PLL is only marked unused, and an unavailable PLL is left untouched.
    foreach (Si538xPLLConfig plli in this.Design.Config.PLLs)
    {
      if (plli.ID == Si538xPLLID.B)
      {
        if (this.Design.Config.Si5388 ?.Mode == Si5388ModeID.GM)
        {
          // Si5388 has PLL B with their own NDivider settings
          foreach (NDivider divider in this.N)
          {
            if (divider.Index == 1 || divider.Index == 4)
            {
              if (divider.Is_Used)
                edut.Set_N_Divider(divider.Index, divider.Value, /*do_write_now*/ false);

              edut.Set_N_Divider_Is_Used(divider.Index, divider.Is_Used);
              // The flag is true only for a used divider whose value is below 10; for example, 8.5
              // gives true and 12 gives false.
              edut.Set(XDF.ZZ(113977)+divider.Index.ToString()+XDF.ZZ(113984), divider.Is_Used && divider.Value < 10d );
            }
          }
          continue;
        }

        // Without GM mode, the N divider at PLL B's index is always marked unused.
        edut.Set_N_Divider_Is_Used(plli.Index, false);
      }
      else if (plli.Is_Used)
      {
        // The N divider is the ratio of the VCO frequency to this PLL's DCO frequency; for
        // example, Fvco 14000 and Fdco 700 give D = 20 before it is fitted to the N divider bit
        // limits.
        RationalFraction D = Fvco / this.Fdco[plli.Index];

        D = D.Fit_Bits_Unsigned(Si538xGlobals.Divider_Limits[Si538xDividerCategory.N]);

        edut.Set_N_Divider(plli.Index, D, /*do_write_now*/ false);
        edut.Set_N_Divider_Is_Used(plli.Index, true);
      }
      else if (plli.Is_Available)
        edut.Set_N_Divider_Is_Used(plli.Index, false);
    }

    edut.Debug(XDF.ZZ(203311));

    // Set all output dividers
    foreach (Si538xClockOutputConfig outi in this.Design.Config.Outputs)
    {
      // Because && binds tighter than ||, the 1 Hz fanout output gets an R divider in any
      // non-Standard mode even when it is outside the plan. Only the numerator of R is written,
      // cast to uint.
      if (outi.Include_In_Freq_Plan || outi == this.Design.Meta.One_Hertz_Fanout_Output && this.One_Hertz_Output_Mode != LowFreqOutputMode.Standard)
      {
        edut.Set_R_Divider(outi.Index, (uint)R[outi.Index].N);
      }
    }

    foreach (Si538xClockOutputConfig outi in this.Design.Config.Outputs)
    {
      if (outi.Include_In_Freq_Plan)
      {
        // When an output has no explicit N_Divider, it uses the N divider with the same index as
        // its PLL.
        int plli_idx = outi.N_Divider ?? outi.PLL_Index.Value;
        edut.Set_Output_PLL_And_N_Divider_Assignment(outi.Index, outi.PLL_Index.Value, plli_idx);
      }
      else if (outi == this.Design.Meta.One_Hertz_Fanout_Output && this.One_Hertz_Output_Mode == LowFreqOutputMode.OneHertzNoCascadeOut)
      {
        // A fanout output outside the plan borrows the PLL and N divider of the first 1 Hz enabled
        // output, so that list must not be empty here.
        Si538xClockOutputConfig firstBusOutput = this.Design.Meta.One_Hertz_Enabled_Outputs.First();
        int? plli_idx = firstBusOutput.N_Divider ?? firstBusOutput.PLL_Index;
        edut.Set_Output_PLL_And_N_Divider_Assignment(outi.Index, firstBusOutput.PLL_Index, plli_idx.Value);
      }
    }

    foreach (Si538xPLLConfig plli in this.Design.Config.PLLs)
    {
      if (plli.Is_Used)
      {
        if (plli.Has_1Hz_Input)
        {
          edut.Set_1Hz_Input_Related(plli.Index);
        }

        edut.Set_1Hz_Output_Related(plli.Index, plli.Has_1Hz_Output);

        // Phase readout settings are written only for device revision C or later and for PLLs that
        // are not free running. Both frequencies go through decimal before double.
        if (this.Design.Device_Revision_For_Write >= Si538xDeviceRevision.C && !plli.Free_Run_Enable)
        {
          edut.Phase_Readout_Related(plli.Index, (double)(decimal)this.Fvco, (double)(decimal)this.Fpfd[plli.Index]);
        }
      }
    }

    // Setup 1PPS output polarity
    if (this.One_Hertz_Output_Mode != LowFreqOutputMode.Standard)
    {
      // The polarity key is built from the fanout output's driver index, and only that output gets
      // the value 1.
      string key_clk_pol = XDF.ZZ(106631) + this.Design.Meta.One_Hertz_Fanout_Output.Driver_Index.ToString() + XDF.ZZ(205659);
      edut.Set(key_clk_pol, 1);

      // Setup fan-out dividers
      foreach (Si538xClockOutputConfig outi in this.Design.Meta.One_Hertz_Enabled_Outputs)
      {
        // Every 1 Hz enabled output gets the value 5 under a key built from its own driver index.
        string key_clk_divr = XDF.ZZ(106631) + outi.Driver_Index.ToString() + XDF.ZZ(188272);
        edut.Set(key_clk_divr, 5);
      }
    }

    this.Write_PLL_Related(edut);

    Si5388MCUConfig si5388 = this.Design.Config.Si5388;
    // MB_NUM and N3_NUM are copied into their FW88 init fields from whatever edut holds at this
    // point, and only when the setting exists. This block must therefore stay after all divider
    // writes.
    if (si5388 != null && si5388.Mode == Si5388ModeID.GM)
    {
      // Si5388 properties
      if (edut.Has_Setting(Si5380Field.MB_NUM))
        edut.Set(Si5380Field.FW88_MB_NUM_INIT, edut.Settings[Si5380Field.MB_NUM].Value);

      if (edut.Has_Setting(Si5380Field.N3_NUM))
        edut.Set(Si5380Field.FW88_N3_NUM_INIT, edut.Settings[Si5380Field.N3_NUM].Value);
    }
  }
  #endregion

  //********************************************************************/
  #region do_check()

  protected override void Do_Check(DesignCheckResult result, Si538xFreqPlanSolver solver, bool ignore_incomplete_data_entry)
  {
    // The base checks run first, and this override only adds notes to the same result, never
    // errors.
    base.Do_Check(result, solver, ignore_incomplete_data_entry);

    if (this.Design.Config.Si5388 != null && this.Design.Config.Si5388.Mode == Si5388ModeID.BC)
    {
      if (this.Design.Meta.Has_1Hz_Output)
      {
        Si538xClockOutputConfig feedbackOutput = this.Design.Meta.One_Hertz_Fanout_Output;

        // Every output on the PLL of the first 1 Hz enabled output is checked, except the fanout
        // output itself and outputs at exactly 1 Hz.
        foreach (Si538xClockOutputConfig onehz in this.Design.Meta.One_Hertz_Enabled_Outputs.First().PLL_Config.Assigned_Outputs)
        {
          if (onehz != this.Design.Meta.One_Hertz_Fanout_Output && !(onehz.Frequency == (RationalFraction)1))
          {
            RationalFraction mult = onehz.Frequency / feedbackOutput.Frequency;
            // The ratio to the fanout frequency must be an even value of at least 1. With a 1 Hz
            // fanout, 10 Hz gives 10, remainder 0, and no note; 5 Hz gives remainder 1 and a note;
            // a ratio of 2.5 leaves 0.5 and also gets a note.
            if ((mult % (RationalFraction)2) != (RationalFraction)0 || mult < 1d
              )
            {
              result.Add_Note(onehz.Name + XDF.ZZ(205680));
            }
          }
        }
      }
    }
  }
  #endregion

  //********************************************************************/
  #region De-serialization
  protected override void Extra_Post_Deserialize(Si538xDesign design)
  {
    // Fdco is post-deserialized before the N rebuild below, because that rebuild reads Fdco
    // entries.
    this.Fdco.Post_Deserialize();

    if (this.N.Count == 0)  // some design data files won't have this?
    {
      int Num_N = this.Design.Meta.Max_Num_N_Dividers;
      // A rebuilt list always uses Max_Num_N_Dividers, even for designs whose constructor sized N
      // by Num_PLLs.
      this.N = new NDividerList(this.Design, Num_N);

      for (int plli = 0; plli < Num_N; plli++)
      {
        // Index 1 is skipped, so that N divider keeps whatever NDividerList's constructor gave it.
        // The other entries are filled only when both Fvco and that PLL's Fdco are non-null.
        if (plli == 1) continue;

        if (this.Fvco != (RationalFraction)null && this.Fdco[plli] != (RationalFraction)null)
          this.N.Update(this.Design.Config.PLLs[plli], Fvco, this.Fdco[plli]);
      }
    }
  }
  #endregion
}
}
