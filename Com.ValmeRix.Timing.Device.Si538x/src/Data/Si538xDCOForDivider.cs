/*
 * Holds one DCO divider's settings for a design and works out the step values it uses. The user
 * sets Enable, Step_Pct_Goal and Range_Pct. Calculate then chooses a routine by Scheme (MOuter,
 * MInner, N or OnePPS). Each routine loads Divider from the frequency plan, derives Step_Exact,
 * turns it into Step_Word through Calc_Step_Word, and sets Step_Pct_Actual by running Calc_To_Step
 * for one step. Calc_Range uses the same per-scheme formulas to find how many steps reach
 * Range_Pct either side of an output's frequency. Design and Index are not serialized, so they
 * must be set before any derived property is read.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.Linq;
using System.Numerics;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
  [Serializable]
  public class Si538xDCOForDivider : NotifyPropertyChanged {
    #region Fields------------------------------------------------

    #region Public
    public static string Enable_Key;
    public static string Step_Pct_Actual_Key;
    public static string Range_Pct_Key;
    public static string Step_Word_Key;
    public static string Step_Exact_Key;
    #endregion
    #region Private
    /// <summary>
    /// Backing field for Divider, which XML serialization writes as the "Value" element.
    /// </summary>
    private SimpleDivider _Divider;
    #endregion
    #region Static
    /// <summary>
    /// Property-store key that both accessors of Step_Pct_Goal use.
    /// </summary>
    public static readonly string Step_Pct_Goal_Key = "Step_Pct_Goal";
    private static double RK;
    #endregion

    #endregion

    #region Constructors------------------------------------------

    #region Public
    /// <summary>
    /// Parameterless constructor for XML deserialization. Design stays null, so members that
    /// dereference Design throw until it is assigned.
    /// </summary>
    public Si538xDCOForDivider() {
    }
    /// <summary>
    /// Design must be set before Set_Defaults, because the defaults depend on Design.Si5388,
    /// Design.FW1pps and the architecture.
    /// </summary>
    public Si538xDCOForDivider(Si538xDesign design) {
      Design = design;
      Set_Defaults();
    }
    #endregion

    #endregion

    #region Properties--------------------------------------------

    #region Public

    #region Serialized

    [XmlIgnore]
    public Si538xDesign Design { get; internal set; }
    public Si538xDCOMode Mode => Design.Config.DCO.Mode;
    /// <summary>
    /// Divider 3 switches to OnePPS only when FW1pps exists and PPS_Mode is true. A null FW1pps
    /// gives null, which is not equal to true, so the design-wide scheme applies.
    /// </summary>
    public Si538xDCOScheme Scheme => Index == 3 && Design.FW1pps?.PPS_Mode == true ? Si538xDCOScheme.OnePPS : Design.Meta.DCO_Scheme;
    public bool Has_Plan => Design.Has_Plan;

    [XmlIgnore]
    public int Index { get; internal set; }
    /// <summary>
    /// Under the MInner scheme, divider 0 is configurable whatever Meta reports for it.
    /// </summary>
    public bool Is_Configurable => (Design.Meta.DCO_Scheme == Si538xDCOScheme.MInner && Index == 0) || Design.Meta.Is_DCO_Configurable(Index);

    public bool Enable {
      get => this.Property<bool>(NameOf(() => Enable));
      set {
        var changed = this.TSP(NameOf(() => Enable), value);
        // The comparison with false is also false when Design is null, so the cross-PLL changes
        // below run only on an enabling change in a live design.
        if (changed && Design?.Is_Constructing_Or_Deserializing == false && value) {
          if (Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled) {
            // Disables the DCO divider of every PLL except index 1 and puts each of those PLLs
            // that is used into free run, so that only PLL 1's divider stays enabled.
            foreach (var PLL in Design.Config.PLLs.Where(WZ => WZ.Index != 1)) {
              Design.Config.DCO.Dividers[PLL.Index].Enable = false;
              if (PLL.Is_Used)
                PLL.Free_Run_Enable = true;
            }

            Range_Pct = RationalFraction.OA(3e-5);// 30 ppm

            // Reassigns every out-of-plan input to PLL 1, which is the only PLL left with a DCO.
            foreach (var input in Design.Config.Inputs.Items.Where(WZ => WZ.Mode == ClockConfigMode.OutOfPlan))
              Design.Meta.Assign_Input_PLLs(input.Name, 1);
          }
        }
        // Any change, on or off, asks the design to recalculate its plan, even while it is
        // constructing.
        if (changed)
          Design?.OnFreqPlanNeedsCalc(nameof(Design.Plan));
      }
    }
    public bool Is_Used {
      get {
        if (!Enable)
          return false;
        // An MOuter divider counts as used only if its PLL is used by the design.
        if (Scheme == Si538xDCOScheme.MOuter && !Design.Meta.Is_PLL_Used(Index))
          return false;
        return true;
      }
    }

    public RationalFraction Step_Pct_Goal {
      get => this.Property<RationalFraction>(Step_Pct_Goal_Key);
      set {
        // Recalculates only on an actual change and only when attached to a design. This means the
        // assignments in Set_Defaults also run Calculate.
        if (this.TSP(Step_Pct_Goal_Key, value))
          if (Design != null)
            Calculate();
      }
    }
    public string Step_Pct_Goal_Formatted => Step_Pct_Goal.To(Units.Percent);
    public RationalFraction Step_Pct_Actual {
      get => this.Property<RationalFraction>(NameOf(() => Step_Pct_Actual));
      set { var result = this.TSP(NameOf(() => Step_Pct_Actual), value); }
    }
    public RationalFraction Range_Pct {
      // When Config.Si5383 is present, the getter always returns 1e-5 and ignores the stored
      // value.
      get => Design?.Config?.Si5383 != null ? RationalFraction.OA(1e-5) : this.Property<RationalFraction>(NameOf(() => Range_Pct));
      set {
        // Rejects values below that fixed floor for such parts. Values at or above it are stored
        // but still masked by the getter.
        if (Design?.Config?.Si5383 != null && value < RationalFraction.OA(1e-5))
          throw new Exception("Range % must not be smaller than {0:E2} for this part: {1}".Format(1e-5, Design.Part_Name));

        if (this.TSP(NameOf(() => Range_Pct), value))
          if (Design != null)
            Design.OnFreqPlanNeedsCalc(nameof(Design.Plan));
      }
    }
    public string Range_Pct_Formatted => Range_Pct.To(Units.Percent);

    public ulong Step_Word { get => this.Property<ulong>(NameOf(() => Step_Word)); set { var result = this.TSP(NameOf(() => Step_Word), value); } }
    public RationalFraction Step_Exact { get => this.Property<RationalFraction>(NameOf(() => Step_Exact)); set { var result = this.TSP(NameOf(() => Step_Exact), value); } }
    #endregion
    #region Derived
    public Si538xClockOutputConfig[] Outputs {
      get {
        switch (Scheme) {
          case Si538xDCOScheme.MOuter:
            // In DSPLLB DCO MB mode, an MOuter divider steps outputs of all PLLs, not only those
            // assigned to this Index.
            return Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled ? Design.Meta.Assigned_Outputs().ToArray() : Design.Meta.Assigned_Outputs(Index).ToArray();
          case Si538xDCOScheme.MInner:
            return Design.Meta.Assigned_Outputs().ToArray();
          case Si538xDCOScheme.N:
            // N-scheme outputs come from the plan, so there are none until a plan exists.
            return !Has_Plan ? new Si538xClockOutputConfig[] { } : Design.Plan.N[Index].Outputs.ToArray();
          case Si538xDCOScheme.OnePPS:
            return Design.Meta.Assigned_Outputs(3).ToArray();
        }
        // Reached only for a scheme value not listed above.
        return new Si538xClockOutputConfig[] { };
      }
    }
    public string User_Name {
      get {
        switch (Scheme) {
          case Si538xDCOScheme.MOuter:
          case Si538xDCOScheme.OnePPS:
            return Design.Meta.PLL_User_Name(Index);
          case Si538xDCOScheme.MInner:
            return "MInner";
          case Si538xDCOScheme.N:
            return "N" + Index;
          default:
            throw new Exception(LOC.SCH_NOT_IMPL);
        }
      }
    }
    #endregion

    #endregion
    #region Private

    #region Serialized
    [XmlElement("Value")]
    public SimpleDivider Divider {
      get => _Divider;
      set { _Divider = value; }
    }
    #endregion
    #region Derived--------------------------------------------
    public double Max_Range_Pct_Error {
      get {
        // Checks run in order and the first match wins. MB mode takes priority over OnePPS, which
        // takes priority over the architecture checks.
        if (Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled)
          return 50e-6; // 50 ppm
        if (Scheme == Si538xDCOScheme.OnePPS)
          return 10e-6;// 10 ppm
        if (Design.Arch_ID == Si538xArchID.Si5348)
          return 200e-6;
        if (Design.Arch_ID == Si538xArchID.Si5347)
          return 400e-6;
        if (Design.Meta.Is_H_Part)
          return 250e-6;

        return Math.Pow(2, 12);
      }
    }
    public double Max_Range_Pct_Warning => Design.Meta.Num_PLLs_Avail == 1 ? 35e-5 : 100;
    #endregion

    #endregion

    #endregion

    #region Functions---------------------------------------------

    #region Public
    public void Set_Defaults() {
      // Enable is cleared first, so a Calculate triggered by the assignments below finds the
      // divider disabled and clears its results.
      Enable = false;

      if (Design.Si5388 != null) {
        Step_Pct_Goal = RationalFraction.OA(1e-9);
        Range_Pct = RationalFraction.OA(0.0002);
        return;
      }
      else if (Design.FW1pps != null) {
        Step_Pct_Goal = RationalFraction.OA(1e-9);
        return;
      }
      else
        Step_Pct_Goal = Design.Arch_ID == Si538xArchID.Si5348 ? new RationalFraction(5e-9) : Design.Meta.Is_H_Part ? RationalFraction.OA(1e-9) : new RationalFraction(1e-6);

      Range_Pct = new RationalFraction(2e-4);
    }
    public void Calculate() {
      // A free-running PLL cannot use its MOuter DCO, so it is forced off. The setter also asks
      // for a plan recalculation.
      if (Scheme == Si538xDCOScheme.MOuter && Design.Meta.Is_Free_Run_PLL(Index))
        Enable = false;

      // Results are cleared when there is no plan, the plan has an error, there are no outputs to
      // step, or the divider is disabled. Outputs is evaluated before Enable is checked.
      if (Design.Plan == null || Design.Plan.Has_Error || Outputs.Count() == 0 || !Enable) {
        Step_Word = 0;
        Step_Exact = null;
        Step_Pct_Actual = null;
        return;
      }

      switch (Scheme) {
        case Si538xDCOScheme.MOuter:
          Calc_MOuter();
          break;
        case Si538xDCOScheme.MInner:
          Calc_MInner();
          break;
        case Si538xDCOScheme.N:
          Calc_N();
          break;
        case Si538xDCOScheme.OnePPS:
          Calc_OnePPS();
          break;
        default:
          throw new Exception(LOC.SCH_NOT_IMPL);
      }
    }
    /// <summary>
    /// Precondition: Calculate has already filled Divider, Step_Word and Step_Exact from a plan. A
    /// negative step_count moves the frequency the other way, as Calc_Range relies on.
    /// </summary>
    public Si538xDCOSteppedValue Calc_To_Step(Si538xClockOutputConfig output, BigInteger step_count, Si538xDCOStepMode step_mode = Si538xDCOStepMode.ByWord) {
      if (!Enable)
        throw new Exception(LOC.FUNC_DCO_DIS);
      var value = new Si538xDCOSteppedValue();
      value.Base_Frequency = output.Frequency;
      value.Step_Count = step_count;

      // ByWord multiplies the rounded Step_Word. The other mode scales the exact rational step and
      // then converts the product to BigInteger.
      var step_value = step_mode == Si538xDCOStepMode.ByWord ? Step_Word * step_count : (step_count * Step_Exact).To_BigInteger();

      var R = Design.Plan.Effective_R(output.Index);
      var Fvco = Design.Plan.Fvco;

      switch (Scheme) {
        case Si538xDCOScheme.MOuter: {
            var div = Divider;
            var Fpfd = Design.Plan.Fpfd[Index];

            // Under MOuter the numerator grows with the step, so output frequency is
            // Fpfd·num/(D·R). In MB mode it is also multiplied by 5 and divided by the output's
            // VCO ratio.
            value.New_Num = step_value + div.N;
            if (Design.Meta.Is_DSPLLB_DCO_MB_Mode_Enabled) {
              var f_VCO = Design.Plan.Find(output).Value;
              value.New_Frequency = Fpfd * RationalFraction.OA(value.New_Num) * RationalFraction.OA(5) / (RationalFraction.OA(div.D) * f_VCO * R);
            }
            else {
              value.New_Frequency = Fpfd * RationalFraction.OA(value.New_Num) / (RationalFraction.OA(div.D) * R);
            }
          }
          break;
        case Si538xDCOScheme.MInner: {
            var div = Divider;
            int Pxo = Design.Plan.Pxo;
            var freq_XOut = Design.Config.XA_XB.Frequency;
            var f_VCO = Design.Plan.Find(output).Value;

            value.New_Num = step_value + div.N;
            value.New_Frequency = freq_XOut / RationalFraction.OA(Pxo) * RationalFraction.OA(value.New_Num) * RationalFraction.OA(f_VCO.D) / (RationalFraction.OA(div.D * f_VCO.N) * R);
          }
          break;
        case Si538xDCOScheme.N: {
            var div = Divider;
            // Under N the divider sits between VCO and output, so steps lower the numerator and
            // raise the frequency. With Fvco 10, D 1, N 100 and R 1, one step of 1 gives 10/99
            // instead of 0.1.
            value.New_Num = div.N - step_value;

            value.New_Frequency = Fvco * RationalFraction.OA(div.D) / (R * RationalFraction.OA(value.New_Num));
          }
          break;
        case Si538xDCOScheme.OnePPS: {
            var div = Divider.To_Rational();
            var N3Scale = Design.FW1pps.DCO_Scale_N3;
            var step = step_mode == Si538xDCOStepMode.ByWord ? RationalFraction.OA(Step_Word) : Step_Exact;
            // Mirrors Calc_OnePPS: the step is scaled by 2^N3Scale·2^-7·2^-32 and subtracted from
            // the divider. New_Num is left unset here.
            value.New_Frequency = Fvco / (div - RationalFraction.OA(step_count) * step * Math.Pow(2, N3Scale) * Math.Pow(2, -7) * Math.Pow(2, -32)) / R;
          }
          break;
        default:
          throw new Exception(LOC.SCH_NOT_IMPL);
      }
      return value;
    }
    public Si538xDCOSteppedRange Calc_Range(Si538xClockOutputConfig output, Si538xDCOStepMode step_mode = Si538xDCOStepMode.ByWord) {
      if (!Enable)
        throw new Exception(LOC.FUNC_DCO_DIS);
      BigInteger count;
      RationalFraction cf;
      // Target frequency at the upper edge of the range. For example, 100 with Range_Pct 1e-2
      // gives 101.
      var freq_out = output.Frequency * (RationalFraction.OA(1) + Range_Pct);
      var R = Design.Plan.Effective_R(output.Index);
      var Fvco = Design.Plan.Fvco;
      var step = step_mode == Si538xDCOStepMode.ByWord ? RationalFraction.OA(Step_Word) : Step_Exact;

      switch (Scheme) {
        case Si538xDCOScheme.MOuter: {
            var div = Divider;
            var Fpfd = Design.Plan.Fpfd[Index];
            // The number of steps from the current numerator to the one that yields freq_out. With
            // D 1, N 100, Fpfd 1, R 1 and step 0.5, the target 101 gives cf = 2.
            cf = (RationalFraction.OA(div.D) * freq_out * R / Fpfd - RationalFraction.OA(div.N)) / step;
          }
          break;
        case Si538xDCOScheme.MInner: {
            var div = Divider;
            var f_VCO = Design.Plan.Find(output).Value;
            var freq_XOut = Design.Config.XA_XB.Frequency;
            int Pxo = Design.Plan.Pxo;
            // No division by step here, because Calc_MInner fixes both Step_Word and Step_Exact at
            // 1.
            cf = freq_out * RationalFraction.OA(div.D) * RationalFraction.OA(f_VCO.N) * R * RationalFraction.OA(Pxo) / (freq_XOut * RationalFraction.OA(f_VCO.D)) - RationalFraction.OA(div.N);
          }
          break;
        case Si538xDCOScheme.N: {
            var div = Divider;
            // Negated because N-scheme steps reduce the numerator. The sign is dropped afterwards
            // anyway.
            cf = -(RationalFraction.OA(div.D) * Fvco / (freq_out * R) - RationalFraction.OA(div.N)) / step;
          }
          break;
        case Si538xDCOScheme.OnePPS: {
            var div = Divider.To_Rational();
            var N3Scale = Design.FW1pps.DCO_Scale_N3;
            cf = (Fvco / freq_out / R - div) / (step * Math.Pow(2, N3Scale) * Math.Pow(2, -7) * Math.Pow(2, -32));
          }
          break;
        default:
          throw new Exception(LOC.SCH_NOT_IMPL);
      }

      cf = cf.Abs();
      // count is the N of cf.QZ(), taken after the absolute value, and is applied symmetrically
      // below.
      count = cf.QZ().N;

      return new Si538xDCOSteppedRange() {
        Min = Calc_To_Step(output, -count, step_mode),
        Max = Calc_To_Step(output, count, step_mode),
      };
    }
    #endregion
    #region Private
    private void Calc_MOuter() {
      // The divider is taken from the plan's MOuter value, left-shifted within the MOuter divider
      // limits.
      Divider = TimingUtils.Left_Shift_Divider(Design.Plan.M_Outer[Index], Si538xGlobals.Divider_Limits[Si538xDividerCategory.MOuter]);

      var d = Design.Plan.Fpfd[Index];
      var div = Divider;
      RationalFraction temp;
      // Uses the first output on this PLL. First throws if none of Outputs has a matching
      // PLL_Index.
      var output_0 = Outputs.First(IndexEquals);
      // For this PLL type the target numerator comes from the output frequency raised by the goal.
      // Otherwise it comes from Fvco raised by the goal and divided by 5, matching the factor of 5
      // in Calc_To_Step.
      if (Design.Meta.PLL_Type(Index) == Si538xPLLType.Si5347) {
        var freq = output_0.Frequency * (RationalFraction.OA(1) + Step_Pct_Goal);
        var R = Design.Plan.Effective_R(output_0.Index);
        temp = RationalFraction.OA(div.D) * freq * R / d;
      }
      else {
        var freq = Design.Plan.Fvco * (RationalFraction.OA(1) + Step_Pct_Goal);
        temp = RationalFraction.OA(div.D) * freq / d / RationalFraction.OA(5);
      }

      // Step_Exact is the numerator change that achieves the goal, and is then rounded into
      // Step_Word.
      Step_Exact = temp - RationalFraction.OA(div.N);

      Step_Word = Calc_Step_Word(Step_Exact);
      var stepval = Calc_To_Step(output_0, 1);
      Step_Pct_Actual = stepval.Step_Pct;
    }
    private void Calc_MInner() {
      // max_bits = ceil(log2(2·Range/Goal)). For Goal 1e-6 and Range 2e-4 this is ceil(log2 400) =
      // 9.
      ushort max_bits = (ushort)Math.Ceiling(Math.Log((double)(2 * Range_Pct / Step_Pct_Goal).To_ULong(), 2));
      // The numerator is 1/Goal with its low max_bits cleared. For example, 1,000,000 becomes
      // 1953·512 = 999,936.
      var M_Inner_as_num = (1 / Step_Pct_Goal).To_ULong() >> max_bits;
      M_Inner_as_num <<= max_bits;

      var M_Inner_as_den = (M_Inner_as_num * Design.Config.XA_XB.Frequency_Double / Design.Plan.Pxo / Design.Plan.Fvco).JZ().To_ULong();

      Divider = new SimpleDivider(M_Inner_as_num, M_Inner_as_den);
      // Writes the chosen ratio back into the plan, so this routine changes shared plan state.
      Design.Plan.M_Inner = new RationalFraction(M_Inner_as_num, M_Inner_as_den);
      Step_Word = 1;
      Step_Exact = new RationalFraction(1, 1);
      // Each step adds 1 to the numerator, so the actual step percentage is 1/numerator.
      Step_Pct_Actual = new RationalFraction(1, M_Inner_as_num);
    }
    private void Calc_N() {
      Divider = TimingUtils.Left_Shift_Divider(Design.Plan.N[Index].Value, Si538xGlobals.Divider_Limits[Si538xDividerCategory.N]);
      var output_0 = Outputs.First();
      var freq = output_0.Frequency * (RationalFraction.OA(1) + Step_Pct_Goal);
      var R = Design.Plan.Effective_R(output_0.Index);
      var temp = Design.Plan.Fvco * RationalFraction.OA(Divider.D) / (freq * R);
      // Positive because a higher frequency needs a smaller N. With Fvco 10, D 1, R 1, N 100, an
      // output of 0.1 and Goal 1e-2, temp ≈ 99.0099 and Step_Exact ≈ 0.990.
      Step_Exact = RationalFraction.OA(Divider.N) - temp;
      Step_Word = Calc_Step_Word(Step_Exact);
      var stepval = Calc_To_Step(output_0, 1);
      Step_Pct_Actual = stepval.Step_Pct;
    }
    private void Calc_OnePPS() {
      // Always reads plan entry N[3], whatever Index is.
      var N = Design.Plan.N[3].Value;
      var N3Scale = Design.FW1pps.DCO_Scale_N3;

      // Step_Word will be calculated from Step_Exact
      Divider = new SimpleDivider(N);
      // Inverse of the scaling in Calc_To_Step: Goal·N·2^39/2^N3Scale.
      Step_Exact = Step_Pct_Goal * N * Math.Pow(2, 32) * Math.Pow(2, 7) / Math.Pow(2, N3Scale);

      Step_Word = Calc_Step_Word(Step_Exact);
      var stepval = Calc_To_Step(Outputs.First(), 1);
      Step_Pct_Actual = stepval.Step_Pct;
    }
    /// <summary>
    /// Converts the exact step to the ulong stored in Step_Word. It returns 1 when the FA check on
    /// x and the KA check on xq both pass, and otherwise returns GA of xq.
    /// </summary>
    private ulong Calc_Step_Word(RationalFraction x) {
      var xq = x.JZ();

      if (RationalFraction.FA(x, 0) && RationalFraction.KA(xq, RationalFraction.OA(0)))
        return 1;
      return RationalFraction.GA(xq);
    }
    /// <summary>
    /// Predicate for outputs driven by this divider's PLL, used by Calc_MOuter.
    /// </summary>
    private bool IndexEquals(Si538xClockOutputConfig x) {
      return x.PLL_Index == Index;
    }
    #endregion

    #endregion
  }
}
