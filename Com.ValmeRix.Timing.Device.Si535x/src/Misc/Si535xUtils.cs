/*
 * Static helpers for configuring the clock device: they test an output's feature flags, remap and
 * bound output indices by package type, derive divider and spread-spectrum register values, choose
 * an input clock and validate values into message lists. Every validator builds a local message
 * list, passes it to CollectMessages and compares the count it returns with zero. The divider
 * range check goes through TryComputeSpreadParams. Input matching goes from FindMatchingInputClock
 * through IsInputFrequencyMatch into ScaleByPowerOfTwo and GetShiftCount. The class holds no
 * mutable state, so its methods can be called in any order.
 */
namespace Com.ValmeRix.Timing.Device.Si535x.Misc
{
    #region Using Directives

    using Com.ValmeRix.Timing.Device;
    using Com.ValmeRix.Timing.Device.Misc;
    using Com.ValmeRix.Timing.Device.Si535x;
    using Com.ValmeRix.Timing.Device.Si535x.Data;
    using Com.ValmeRix.Timing.Misc;
    using Com.ValmeRix.Timing.USBXp;
    using NativeInterop;
    using EnumHelper = NativeInterop.EnumHelper;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Numerics;
    #endregion

    public static class Si535xUtils
    {
        #region Instance Methods

        /// <summary>
        /// Returns true when the output carries the SpreadSpectrum flag. Otherwise it returns true
        /// only when the output carries the PLLA flag and either the design's SS pin or its
        /// spread-spectrum feature is enabled. All other cases return false.
        /// </summary>
        public static Boolean Check_Output_For_Spread_Spectrum(Si535xClockOutputConfig output)
        {
            Si535xDesign design = output.Design;

            if (EnumHelper.HasFlag(output.Features, ClockOutputFeature.SpreadSpectrum))
            {
                return true;
            }
            else
            {
                if (EnumHelper.HasFlag(output.Features, ClockOutputFeature.PLLA))
                {
                    if (design.Meta.Is_SS_Pin_Enabled)
                    {
                        return true;
                    }
                    else
                    {
                        if (design.Config.Spread_Spectrum_Feature_Enabled)
                        {
                            return true;
                        }
                    }
                }
                return false;
            }
        }
        /// <summary>
        /// Returns true only when the design has the VCXO feature enabled and the output carries
        /// either the VCXO or the PLLB flag. With the feature disabled, the flags are never looked
        /// at.
        /// </summary>
        public static Boolean Check_Output_For_VCXO(Si535xClockOutputConfig output)
        {
            if (output.Design.Config.Vcxo_Feature_Enabled)
            {
                if (EnumHelper.HasFlag(output.Features, ClockOutputFeature.VCXO))
                {
                    return true;
                }
                else if (EnumHelper.HasFlag(output.Features, ClockOutputFeature.PLLB))
                {
                    return true;
                }
            }
            return false;
        }
        /// <summary>
        /// Only the QFN_16 package is remapped. A null design, a null Config or any other package
        /// returns the index unchanged. For QFN_16 the indices 0 to 7 are permuted: for example
        /// index 2 maps to 5 and index 4 maps to 0. Indices outside 0 to 7 pass through unchanged.
        /// </summary>
        internal static Int32 MapOutputIndex(Si535xClockOutputConfig output)
        {
            Si535xDesign design = output.Design;
            if (design == null || design.Config?.Package_Type != Si535xPackageType.QFN_16)
            {
                return output.Index;
            }
            else
            {
                switch (output.Index)
                {
                    case 0:
                        return 1;
                    case 1:
                        return 2;
                    case 2:
                        return 5;
                    case 3:
                        return 7;
                    case 4:
                        return 0;
                    case 5:
                        return 3;
                    case 6:
                        return 4;
                    case 7:
                        return 6;
                    default:
                        return output.Index;
                }
            }
        }
        /// <summary>
        /// LCU3 and LCU4 are always rejected. LCU1 and LCU2 are rejected unless verify_pin_count is
        /// true. Every other option, including null (the == comparisons are then false), is
        /// allowed.
        /// </summary>
        internal static Boolean IsSettingAllowed(Boolean verify_pin_count, string option)
        {
            if (!verify_pin_count)
            {
                if (option == @"LCU1" || option == @"LCU2")
                {
                    return false;
                }
            }
            if (option == @"LCU3" || option == @"LCU4")
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// The &amp;&amp; tests bind tighter than ||. MSOP_10 therefore allows indices 0 to 2,
        /// QFN_16 allows 0 to 3, and any other package allows every index.
        /// </summary>
        internal static Boolean IsOutputIndexAllowed(Si535xDesign design, Si535xClockOutputConfig output)
        {
            if (design.Config.Package_Type == Si535xPackageType.MSOP_10 && output.Index > 2 || design.Config.Package_Type == Si535xPackageType.QFN_16 && output.Index > 3)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Only the three listed PartID values are accepted; every other value returns false.
        /// </summary>
        internal static Boolean IsPartIdSupported(PartID partId)
        {
            if (partId != PartID.Si5356 && partId != PartID.Si5357 && partId != PartID.Si5358)
            {
                return false;
            }
            return true;
        }
        /// <summary>
        /// Subtracts the code of 'A' (65) from the upper-cased letter. For example 'c' becomes 'C'
        /// (67), and 67 - 65 gives 2. Non-letters are not rejected: '0' gives -17.
        /// </summary>
        internal static Int32 GetLetterIndex(char letter)
        {
            return Char.ToUpper(letter) - 65;
        }
        /// <summary>
        /// Returns null when the frequency fails the LA test against null. Otherwise it combines
        /// the frequency through HZ with the value 1 &lt;&lt; GetShiftCount. When no shift applies,
        /// that value is 1 &lt;&lt; 0 = 1.
        /// </summary>
        internal static RationalFraction ScaleByPowerOfTwo(RationalFraction frequency, Boolean allowScaling)
        {
            RationalFraction result = null;
            if (RationalFraction.LA(frequency, null))
            {
                result = RationalFraction.HZ(frequency, RationalFraction.OA(1 << GetShiftCount(frequency, allowScaling)));
            }
            return result;
        }
        /// <summary>
        /// The result is always between 0 and 3. It stays 0 when allowScaling is false or the
        /// frequency fails LA. The loop stops at 3, or at the first shift where FA of the HZ result
        /// against Frequency40MHz is false. ScaleByPowerOfTwo reuses this count, so both methods
        /// agree on the shift.
        /// </summary>
        internal static Byte GetShiftCount(RationalFraction frequency, Boolean allowScaling)
        {
            Byte result = 0;
            if (RationalFraction.LA(frequency, null) && allowScaling)
            {
                for (; result < 3 && RationalFraction.FA(RationalFraction.HZ(frequency, RationalFraction.OA(1 << result)), Si535xGlobals.Frequency40MHz); result++) ;
            }
            return result;
        }
        /// <summary>
        /// Keeps the same order as configs and enumerates configs once. The Invert flag is cleared
        /// from each copied value, so the returned features never include Invert. The configs
        /// themselves are not modified.
        /// </summary>
        internal static ClockOutputFeature[] SelectOutputFeatures(IEnumerable<Si535xClockOutputConfig> configs)
        {
            ClockOutputFeature[] result = configs.Select((config) => config.Features).ToArray();
            for (Int32 index = 0; index < result.Length; index++)
            {
                result[index] = EnumHelper.ClearFlag<ClockOutputFeature>(result[index], ClockOutputFeature.Invert);
            }
            return result;
        }
        /// <summary>
        /// Returns null for null or empty inputs. Otherwise the first input is the default. When
        /// frequencies is non-empty, the default is passed by ref to PickBest, scored by how many
        /// frequencies each input matches. inputs is enumerated more than once, and frequencies
        /// once per input.
        /// </summary>
        internal static Si535xClockInputConfig FindMatchingInputClock(IEnumerable<Si535xClockInputConfig> inputs, IEnumerable<RationalFraction> frequencies)
        {
            Si535xClockInputConfig result = null;
            if (!CollectionChecks.IsNullOrEmpty(inputs, true))
            {
                result = inputs.First();
                if (!CollectionChecks.IsNullOrEmpty(frequencies, true))
                {
                    CollectionChecks.PickBest<Si535xClockInputConfig, Int32>(inputs, config => frequencies.Count(frequency => IsInputFrequencyMatch(config, frequency)), ref result);
                }
            }
            return result;
        }
        /// <summary>
        /// Width in bits of the N and M dividers' fraction fields (P2 and P3, as IsFractionInRange checks).
        /// </summary>
        internal const int NM_BITS = 20;
        /// <summary>
        /// 0x3FFFF (262143) is the largest 18-bit value and limits p1. 0xFFFFF (1048575) is the
        /// largest 20-bit value, matching NM_BITS, and limits both p2 and p3.
        /// </summary>
        internal static Boolean IsFractionInRange(BigInteger numerator, BigInteger denominator)
        {
            BigInteger maxP1 = 0X3FFFF;
            BigInteger maxP2P3 = 0XFFFFF;
            // The Boolean result is ignored. If TryComputeSpreadParams declines, p1, p2 and p3
            // stay 0 and the check returns true.
            TryComputeSpreadParams(new RationalFraction(numerator, denominator), out UInt64 p1, out UInt64 p2, out UInt64 p3);
            if (p1 <= maxP1 && p2 <= maxP2P3)
            {
                return p3 <= maxP2P3;
            }
            return false;
        }
        /// <summary>
        /// All three outputs are zeroed first, so a false result always comes with p1 = p2 = p3 =
        /// 0. Work is done only when value passes LA against null and AA against
        /// DefaultIntegerDivider.
        /// </summary>
        internal static Boolean TryComputeSpreadParams(RationalFraction value, out UInt64 p1, out UInt64 p2, out UInt64 p3)
        {
            Boolean result = false;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            if (RationalFraction.LA(value, null) && RationalFraction.AA(value, Si535xGlobals.DefaultIntegerDivider))
            {
                // The value is split with RF and YF. N and D of the second part then feed the
                // numerator and denominator used below.
                RationalFraction integerPart = RationalFraction.OA(value.RF());
                RationalFraction fractionalPart = value.YF();
                RationalFraction numerator = RationalFraction.OA(fractionalPart.N);
                RationalFraction denominator = RationalFraction.OA(fractionalPart.D);
                // scaledFloor is shared by the p1 and p2 formulas. It is built from the constant
                // 128 and the fractional part, then passed through QZ.
                RationalFraction scaledFloor = RationalFraction.MZ(RationalFraction.OA(128), fractionalPart).QZ();
                // p1 is built from 128 and integerPart via MZ, combined with scaledFloor through
                // UZ and then with the constant 512 through PZ. GA then gives the UInt64 value.
                p1 = RationalFraction.GA(RationalFraction.PZ(RationalFraction.UZ(RationalFraction.MZ(RationalFraction.OA(128), integerPart), scaledFloor), RationalFraction.OA(512)));
                p2 = RationalFraction.GA(RationalFraction.PZ(RationalFraction.MZ(RationalFraction.OA(128), numerator), RationalFraction.MZ(denominator, scaledFloor)));
                // p3 is taken directly from the denominator through GA, so IsFractionInRange
                // bounds it with the same 20-bit limit as p2.
                p3 = RationalFraction.GA(denominator);
                result = true;
            }
            return result;
        }
        /// <summary>
        /// Uses the same p1, p2 and p3 formulas as TryComputeSpreadParams, but takes the integer
        /// part, numerator and denominator as separate arguments instead of splitting one value.
        /// Outputs are zeroed first, so a false result leaves all three at 0.
        /// </summary>
        internal static Boolean TryComputeDividerValues(RationalFraction integerPart, RationalFraction numerator, RationalFraction denominator, out UInt64 p1, out UInt64 p2, out UInt64 p3)
        {
            Boolean result = false;
            p1 = 0;
            p2 = 0;
            p3 = 0;
            // Proceeds when at least one of the three arguments gives false from KA against null.
            // It then also requires the recombined value to pass AA against DefaultIntegerDivider.
            if (!RationalFraction.KA(integerPart, null) || !RationalFraction.KA(numerator, null) || !RationalFraction.KA(denominator, null))
            {
                if (RationalFraction.AA(RationalFraction.UZ(integerPart, RationalFraction.HZ(numerator, denominator)), Si535xGlobals.DefaultIntegerDivider))
                {
                    RationalFraction scaledFloor = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.OA(128), numerator), denominator).QZ();
                    p1 = RationalFraction.GA(RationalFraction.PZ(RationalFraction.UZ(RationalFraction.MZ(RationalFraction.OA(128), integerPart), scaledFloor), RationalFraction.OA(512)));
                    p2 = RationalFraction.GA(RationalFraction.PZ(RationalFraction.MZ(RationalFraction.OA(128), numerator), RationalFraction.MZ(denominator, scaledFloor)));
                    p3 = RationalFraction.GA(denominator);
                    result = true;
                }
            }
            return result;
        }
        /// <summary>
        /// Lazy iterator: nothing is computed until enumeration starts, and each enumeration
        /// recomputes. It always yields the same nine field tuples in a fixed order. When the guard
        /// below fails, all numeric fields come out as GA of zero.
        /// </summary>
        internal static IEnumerable<Tuple<Si535xField, UInt64>> CreateSpreadSpectrumFields(SpreadSpectrumMode mode, RationalFraction frequency, RationalFraction reference, Double percent, Boolean disabled)
        {
            Int32 ssMode = 0;
            RationalFraction step = RationalFraction.OA(0);
            RationalFraction downP1 = RationalFraction.OA(0);
            RationalFraction downP2 = RationalFraction.OA(0);
            RationalFraction downP3 = RationalFraction.OA(0);
            RationalFraction upP1 = RationalFraction.OA(0);
            RationalFraction upP2 = RationalFraction.OA(0);
            RationalFraction upP3 = RationalFraction.OA(0);
            // Computation needs a mode other than None and a frequency and reference that pass LA
            // and FA against 0.0. It also needs a percent that is neither NaN nor at or below
            // zero.
            if (mode != SpreadSpectrumMode.None && RationalFraction.LA(frequency, null) && RationalFraction.LA(reference, null) && !Double.IsNaN(percent) && RationalFraction.FA(frequency, 0.0) && RationalFraction.FA(reference, 0.0) && percent > 0.0)
            {
                step = RationalFraction.HZ(frequency, RationalFraction.OA(126000)).QZ();
                // Center mode uses scale 128 and every other mode uses 64. The same scale enters
                // both the down ratio and, in Center mode, the up ratio.
                RationalFraction scale = RationalFraction.OA(mode == SpreadSpectrumMode.Center ? 128 : 64);
                // The down ratio puts (1 + percent) into its second MZ operand. The up ratio below
                // uses (1 - percent) in the same place.
                RationalFraction downRatio = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.MZ(scale, reference), RationalFraction.OA((Double)percent)), RationalFraction.MZ(RationalFraction.OA(1 + percent), step));
                downP1 = downRatio.QZ();
                // P1 takes the QZ of the ratio. P2 takes 32767 through MZ with the PZ of the ratio
                // and P1. P3 is fixed at 32767.
                downP2 = RationalFraction.MZ(RationalFraction.OA(32767), RationalFraction.PZ(downRatio, downP1));
                downP3 = RationalFraction.OA(32767);
                // Outside Center mode the up parameters stay at 0, 0 and 1, and SSC_MODE stays 0.
                upP1 = RationalFraction.OA(0);
                upP2 = RationalFraction.OA(0);
                upP3 = RationalFraction.OA(1);
                if (mode == SpreadSpectrumMode.Center)
                {
                    RationalFraction upRatio = RationalFraction.HZ(RationalFraction.MZ(RationalFraction.MZ(scale, reference), RationalFraction.OA((Double)percent)), RationalFraction.MZ(RationalFraction.OA(1 - percent), step));
                    upP1 = upRatio.QZ();
                    upP2 = RationalFraction.MZ(RationalFraction.OA(32767), RationalFraction.PZ(upRatio, upP1));
                    upP3 = RationalFraction.OA(32767);
                    ssMode = 1;
                }
            }
            // SSC_EN depends only on mode and disabled. It can be 1 even when the guard above
            // failed and all the parameters are zero.
            yield return new Tuple<Si535xField, UInt64>(Si535xField.SSC_EN, (UInt64)((mode != SpreadSpectrumMode.None && disabled == false) ? 1 : 0));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.SSC_MODE, (UInt64)ssMode);
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSCNSTEP, RationalFraction.GA(step));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSDN_P1, RationalFraction.GA(downP1));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSDN_P2, RationalFraction.GA(downP2));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSDN_P3, RationalFraction.GA(downP3));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSUP_P1, RationalFraction.GA(upP1));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSUP_P2, RationalFraction.GA(upP2));
            yield return new Tuple<Si535xField, UInt64>(Si535xField.FBA_SSUP_P3, RationalFraction.GA(upP3));
            yield break;
        }
        /// <summary>
        /// Wraps the single output as a sequence so that one output and many outputs pass through
        /// the same range check.
        /// </summary>
        internal static Boolean ValidateOutputConfig(Si535xClockOutputConfig output, ICollection<String> messages)
        {
            return ValidateOutputConfigs(CollectionChecks.AsSequence<Si535xClockOutputConfig>(output), messages);
        }
        /// <summary>
        /// Each output's Frequency is checked between LowFrequencyLimit and Frequency200MHz and
        /// reported under its Name. All outputs are checked, so one call can produce several
        /// messages.
        /// </summary>
        internal static Boolean ValidateOutputConfigs(IEnumerable<Si535xClockOutputConfig> outputs, ICollection<String> messages)
        {
            List<String> list = new List<String>();
            foreach (Si535xClockOutputConfig clockOutputConfig in outputs)
            {
                ValidateValueInRange<RationalFraction>(clockOutputConfig.Name, Si535xGlobals.LowFrequencyLimit, clockOutputConfig.Frequency, Si535xGlobals.Frequency200MHz, list);
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// Adds one message when index is above 3. Indices 0 to 3 pass.
        /// </summary>
        internal static Boolean ValidateOutputIndex(Byte index, ICollection<String> messages)
        {
            List<String> list = new List<String>();
            if (index > 3)
            {
                CollectionChecks.AddFormatted(list, @"The value exceeds the maximum value allowed of {0}.", new object[] { 8 });
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// A value that fails LA against null yields only the "not defined" message. Otherwise both
        /// the validity test and the range test run. They add separate messages, so a value can
        /// collect two.
        /// </summary>
        internal static Boolean ValidateSpreadFraction(RationalFraction value, Boolean integerMode, ICollection<String> messages)
        {
            List<String> list = new List<String>();
            if (RationalFraction.LA(value, null))
            {
                Boolean isValid = false;
                if (integerMode)
                {
                    // Integer mode requires YZ to hold and KA of CZ(value, 2) against zero to
                    // hold. The value must also satisfy ZA from Fraction6 up to it and from it up
                    // to Divider254.
                    isValid = (value.YZ() && RationalFraction.KA(RationalFraction.CZ(value, RationalFraction.OA(2)), RationalFraction.OA(0)) && RationalFraction.ZA(Si535xGlobals.Fraction6, value) && RationalFraction.ZA(value, Si535xGlobals.Divider254));
                }
                else
                {
                    try
                    {
                        IEnumerable<RationalFraction> values = Si535xGlobals.IntegerFractions;
                        // && binds before ||. The value passes when it lies between the last
                        // IntegerFractions entry and Divider2048 by ZA, or when it equals an entry
                        // in IntegerFractions.
                        isValid = (RationalFraction.ZA(values.Last(), value) && RationalFraction.ZA(value, Si535xGlobals.Divider2048) || values.Contains(value));
                        if (!IsFractionInRange(value.N, value.D))
                        {
                            CollectionChecks.AddFormatted(list, @"Unable to represent the value of {0}kHz as frequency synthesizer multiplier.", new object[] { value.LF() });
                        }
                    }
                    catch (Exception)
                    {
                        // Any exception in this block returns false at once. No message is added,
                        // and messages already in the local list are not passed on.
                        return false;
                    }
                }
                if (!isValid)
                {
                    if (integerMode)
                    {
                        CollectionChecks.AddFormatted(list, @"Value of {0}kHz is not integer divisible by {1}kHz and resulting value {2}MHz outside of recommended range.", new object[] { Si535xGlobals.Fraction6.LF(), Si535xGlobals.Divider254.GF(), value.GF() });
                    }
                    else
                    {
                        // Lists every allowed multiplier, each formatted with LF, so the message
                        // shows the full accepted set.
                        String allowed = String.Join(@", ", Si535xGlobals.IntegerFractions.Select((fraction) => fraction.LF()));
                        CollectionChecks.AddFormatted(list, @"Value {2}kHz not among allowed frequency multipliers [{0}] or not exact ratio between {1}kHz and {2}kHz.", new object[] { allowed, Si535xGlobals.Divider2048, value.LF() });
                    }
                }
            }
            else
            {
                list.Add(@"Frequency synthesizer multiplier is not defined.");
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// Runs the same integer and non-integer tests as ValidateSpreadFraction, but with no
        /// try/catch. An exception here reaches the caller, and the messages use their own wording.
        /// </summary>
        internal static Boolean ValidateFrequencyFraction(RationalFraction value, Boolean integerMode, ICollection<String> messages)
        {
            List<String> list = new List<String>();
            if (RationalFraction.LA(value, null))
            {
                Boolean isValid = false;
                if (integerMode)
                {
                    isValid = (value.YZ() && RationalFraction.KA(RationalFraction.CZ(value, RationalFraction.OA(2)), RationalFraction.OA(0)) && RationalFraction.ZA(Si535xGlobals.Fraction6, value) && RationalFraction.ZA(value, Si535xGlobals.Divider254));
                }
                else
                {
                    IEnumerable<RationalFraction> values = Si535xGlobals.IntegerFractions;
                    isValid = (RationalFraction.ZA(values.Last(), value) && RationalFraction.ZA(value, Si535xGlobals.Divider2048) || values.Contains(value));
                    // Runs even when isValid is already false, so this message and the one below
                    // can both be added.
                    if (!IsFractionInRange(value.N, value.D))
                    {
                        CollectionChecks.AddFormatted(list, @"MD1 Value of {0}kHz results in resulting VCO frequency incompatible with device.", new object[] { value.LF() });
                    }
                }
                if (!isValid)
                {
                    if (integerMode)
                    {
                        CollectionChecks.AddFormatted(list, @"Value of {0}kHz is not integer divisible by {1}kHz and resulting value {2}MHz outside of recommended range.", new object[] { Si535xGlobals.Fraction6.LF(), Si535xGlobals.Divider254.GF(), value.GF() });
                    }
                    else
                    {
                        String allowed = String.Join(@", ", Si535xGlobals.IntegerFractions.Select((fraction) => fraction.LF()));
                        CollectionChecks.AddFormatted(list, @"Value {2}kHz not among allowed frequency multipliers [{0}] or not exact ratio between {1}kHz and {2}kHz.", new object[] { allowed, Si535xGlobals.Divider2048, value.LF() });
                    }
                }
            }
            else
            {
                list.Add(@"MD1 Value is not defined.");
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// Adds one message when value is above 7. Values 0 to 7 pass.
        /// </summary>
        internal static Boolean ValidateDividerByte(Byte value, ICollection<String> messages)
        {
            List<String> list = new List<String>();
            if (value > 7)
            {
                CollectionChecks.AddFormatted(list, @"The value exceeds the maximum value allowed of {0}.", new object[] { 128 });
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// Checks value between VcoMinFrequency and VcoMaxFrequency, and reports failures under the
        /// name XALE.
        /// </summary>
        internal static Boolean ValidateFraction(RationalFraction value, ICollection<String> messages)
        {
            return ValidateValueInRange<RationalFraction>(@"XALE", Si535xGlobals.VcoMinFrequency, value, Si535xGlobals.VcoMaxFrequency, messages);
        }
        /// <summary>
        /// A value counts as out of range when it compares unequal to FractionHelper.Clamp(minimum,
        /// value, maximum). The cast to object lets the null test work for any T. A value type is
        /// boxed and so never reaches the "not specified" branch.
        /// </summary>
        internal static Boolean ValidateValueInRange<T>(String name, T minimum, T value, T maximum, ICollection<String> messages) where T : IComparable<T>
        {
            List<String> list = new List<String>();
            if ((object)value != null)
            {
                if (value.CompareTo(FractionHelper.Clamp<T>(minimum, value, maximum)) != 0)
                {
                    CollectionChecks.AddFormatted(list, @"{0} value {1} should be aligned with {2} and not overlap with {3}.", new object[] { name, minimum, maximum, value });
                }
            }
            else
            {
                CollectionChecks.AddFormatted(list, @"{0} value not specified.", new object[] { name });
            }
            return CollectMessages(list, messages, false) == 0;
        }
        /// <summary>
        /// With throwIfMissing false, as every caller here passes, a null target never throws. The
        /// source is then only counted, so callers' == 0 checks still report failures when messages
        /// is null. A null source returns 0. With a target, the return value is whatever AddAll
        /// reports.
        /// </summary>
        static Int32 CollectMessages<T>(IEnumerable<T> source, ICollection<T> target, Boolean throwIfMissing)
        {
            if (throwIfMissing && target == null)
            {
                throw new ArgumentNullException(MessageText.Format(@"buffer"), @"Switch.AC4");
            }
            Int32 result = 0;
            if (source != null)
            {
                if (target != null)
                {
                    result = CollectionChecks.AddAll<T>(source, target);
                }
                else
                {
                    result = source.Count();
                }
            }
            return result;
        }
        /// <summary>
        /// Returns false for a null input or when either frequency fails LA. Only CLKIN inputs are
        /// scaled by a power of two before the SF comparison. Other input types use a shift of 0,
        /// so the comparison is against the frequency combined with 1.
        /// </summary>
        private static Boolean IsInputFrequencyMatch(Si535xClockInputConfig input, RationalFraction frequency)
        {
            Boolean result = false;
            if (input != null && RationalFraction.LA(input.Frequency, null) && RationalFraction.LA(frequency, null))
            {
                Boolean isClockInput = input.Input_Clock_Type == InputClockType.CLKIN;
                result = RationalFraction.SF(ScaleByPowerOfTwo(input.Frequency, isClockInput), frequency);
            }
            return result;
        }
        public static Boolean Is_535x_EVB(USBXpressDevice usb_device)
        {
            // If the key is absent, TryGetValue leaves product_string null and the method returns
            // false.
            usb_device.USB_Strings.TryGetValue(USBXpressDevice.USBStringID.BusReportedDeviceDesc, out String product_string);
            // The check is a case-sensitive substring match against any of three markers in the
            // reported device description.
            if (product_string != null && (product_string.Contains(@"Si56xx") || product_string.Contains(@"Si5355") || product_string.Contains(@"535x")))
            {
                return true;
            }
            return false;
        }
        #endregion
    }
}
