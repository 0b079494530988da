/*
 * Static numeric helpers: Euclidean GCD and LCM for integers and rationals, right folds of those
 * over lists, min/max/clamp, power-of-two and whole-number tests, decimal expansion with
 * repeating-period detection, and log-scale value series. The multiplier search runs from F
 * through V into GC.U or GC.L, walking candidate multipliers of one value between min and max and
 * collecting ZC records, and O keeps only the first record F finds. List GCDs fold from the right
 * through XX and MX, which pick the pairwise P overload by runtime type. The list LCM folds the
 * same way through two dynamic call sites, created on first use and cached in static fields. HX
 * fills an OC by long division, and OC then formats itself through T.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Free;
using Microsoft.CSharp.RuntimeBinder;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Numerics;
using System.Runtime.CompilerServices;

namespace A {
    public static class NumberHelpers {
        static NumberHelpers() {
        }
        public static bool E;
        public static readonly long H;
        /// <summary>
        /// Result of HX: E is the integral part, H the fractional digits, K the period length (0
        /// when none was found), Q how many digits precede the period, and U is set when the digits
        /// were cut at the limit.
        /// </summary>
        public class OC {
            public ulong E, K, Q;
            public bool U;
            public string H = "";
            public bool L => K != 0;
            public override string ToString() => T(false, LN.H(32568), LN.H(32568));
            /// <summary>
            /// Joins the integral part (formatted when useFormat is set), then the current
            /// culture's decimal separator and H if any digits exist, then the periodic suffix when
            /// a period was found and the truncated suffix when U is set; ToString passes the same
            /// suffix for both cases.
            /// </summary>
            public string T(bool useFormat, string periodicSuffix, string truncatedSuffix) {
                string text = useFormat ? this.E.ToString(LN.H(25367)) : this.E.ToString();
                if (this.H.Length > 0) text += CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator + this.H;
                if (L) text += periodicSuffix;
                if (U) text += truncatedSuffix;
                return text;
            }
        }
        public class GC:Range<BigInteger> {
            /// <summary>
            /// Steps are checked before the enumerable is built, so a zero or negative step throws
            /// at the call rather than during enumeration; the increment function goes to the
            /// inherited U overload.
            /// </summary>
            public IEnumerable<BigInteger> U(BigInteger step) {
                if (step <= 0) throw new ArgumentException(LN.H(32575));
                return U(value => value + step);
            }
            public IEnumerable<BigInteger> L(BigInteger step) {
                if (step <= 0) throw new ArgumentException(LN.H(32575));
                return L(value => value - step);
            }
        }
        /// <summary>
        /// One match from F: E is the multiplier applied to the first operand (after any swap), H
        /// is ratio.N for the second operand, and K is the shared product.
        /// </summary>
        public class ZC {
            public BigInteger E, H;
            public RationalFraction K;
        }
        /// <summary>
        /// F calls this twice per candidate, once with the first operand and its multiplier and
        /// once with the second operand and ratio.N; both calls must return true to keep the pair.
        /// </summary>
        public delegate bool NC(RationalFraction value, RationalFraction product, BigInteger multiplier);
        private static CallSite<Func<CallSite, Type, object, object, object>> listLcmSite, pairLcmSite;
        public static uint K(int first, int second, int modulus) => K(first, second, (uint)Math.Abs(modulus));
        /// <summary>
        /// Circular distance on a ring of size modulus; for 1 and 11 with modulus 12 the difference
        /// 10 stays 10 after the modulo, and Min(10, 12 - 10) gives 2. A modulus of 0 returns the
        /// plain absolute difference.
        /// </summary>
        public static uint K(int first, int second, uint modulus) {
            var distance = (uint)Math.Abs(second - first);
            if (modulus != 0) {
                distance %= modulus;
                distance = Math.Min(distance, modulus - distance);
            }
            return distance;
        }
        /// <summary>
        /// Product divided by the GCD from P; for 4 and 6 this is 24 / 2 = 12. When both inputs are
        /// zero, P returns 0 and the division throws DivideByZeroException.
        /// </summary>
        public static long LCM(long a, long b) => a * b / P(a, b);
        public static ulong LCM(ulong a, ulong b) => a * b / P(a, b);
        public static BigInteger LCM(BigInteger a, BigInteger b) => a * b / P(a, b);
        /// <summary>
        /// The cast to object selects the RationalFraction constructor overload that takes the
        /// BigRational result of the overload below.
        /// </summary>
        public static RationalFraction LCM(RationalFraction a, RationalFraction b) => new RationalFraction((object)LCM(a.Fraction, b.Fraction));
        /// <summary>
        /// LCM of numerators over GCD of denominators; for 1/2 and 1/3 that is 1 / 1 = 1, which is
        /// 2 × 1/2 and 3 × 1/3.
        /// </summary>
        public static BigRational LCM(BigRational a, BigRational b) {
            var numerator = LCM(a.Numerator, b.Numerator);
            var denominator = P(a.Denominator, b.Denominator);
            return new BigRational(BigInteger.Zero, numerator, denominator);
        }
        /// <summary>
        /// Nested search up to limit for each multiplier: the outer loop builds firstProduct from
        /// AX and GX, and the inner loop starts at a multiplier derived from EX(firstProduct,
        /// second). It returns secondProduct as soon as VX holds and leaves the inner loop once OX
        /// holds. Null means no match was found within limit.
        /// </summary>
        public static RationalFraction Q(RationalFraction first, RationalFraction second, ulong limit = ulong.MaxValue) {
            if (RationalFraction.VX(first, second)) return first;
            if (RationalFraction.TX(first, second)) {
                var swap = first;
                first = second;
                second = swap;
            }
            for (ulong firstMultiplier = 1; firstMultiplier <= limit; ++firstMultiplier) {
                var firstProduct = RationalFraction.AX(first, RationalFraction.GX(firstMultiplier));
                for (ulong secondMultiplier = RationalFraction.ZX(RationalFraction.EX(firstProduct, second).W()); secondMultiplier <= limit; ++secondMultiplier) {
                    var secondProduct = RationalFraction.AX(second, RationalFraction.GX(secondMultiplier));
                    if (RationalFraction.VX(firstProduct, secondProduct)) return secondProduct;
                    if (RationalFraction.OX(secondProduct, firstProduct)) break;
                }
            }
            return null;
        }
        public static int U(int first, int second) => Math.Min(first, second);
        public static int U(int first, int second, int third) => Math.Min(first, Math.Min(second, third));
        /// <summary>
        /// The params overloads use LINQ Min and Max, which throw InvalidOperationException on an
        /// empty array.
        /// </summary>
        public static int U(params int[] values) => values.Min();
        public static int L(int first, int second) => Math.Max(first, second);
        public static int L(int first, int second, int third) => Math.Max(first, Math.Max(second, third));
        public static int L(params int[] values) => values.Max();
        public static double U(double first, double second) => Math.Min(first, second);
        public static double U(double first, double second, double third) => Math.Min(first, Math.Min(second, third));
        public static double U(params double[] values) => values.Min();
        public static double L(double first, double second) => Math.Max(first, second);
        public static double L(double first, double second, double third) => Math.Max(first, Math.Max(second, third));
        public static double L(params double[] values) => values.Max();
        /// <summary>
        /// On equal values the first argument is returned; L below also returns the first on ties.
        /// </summary>
        public static TValue U<TValue>(TValue first, TValue second) where TValue : IComparable<TValue> {
            if (first == null || second == null) throw new ArgumentNullException();
            if (first.CompareTo(second) > 0) return second;
            return first;
        }
        public static TValue L<TValue>(TValue first, TValue second) where TValue : IComparable<TValue> {
            if (first == null || second == null) throw new ArgumentNullException();
            if (first.CompareTo(second) < 0) return second;
            return first;
        }
        /// <summary>
        /// Clamp; min 1, value 5, max 3 returns 3. A min above max throws before any comparison
        /// with value.
        /// </summary>
        public static TValue T<TValue>(TValue min, TValue value, TValue max) where TValue : IComparable<TValue> {
            if (min == null || value == null || max == null) throw new ArgumentNullException();
            if (min.CompareTo(max) > 0) throw new ArgumentException(LN.H(31769));
            if (min.CompareTo(value) > 0) return min;
            if (max.CompareTo(value) < 0) return max;
            return value;
        }
        /// <summary>
        /// F calls this once per candidate multiplier; its body does nothing.
        /// </summary>
        public static void J() {
        }
        /// <summary>
        /// Runs F with limit 1 in YT.H order, so the result is the first match in that order, or
        /// null when F finds none.
        /// </summary>
        public static ZC O(RationalFraction first, RationalFraction second, RationalFraction min, RationalFraction max, ulong step = 1) {
            var pairs = F(first, second, min, max, step, 1, YT.H, null);
            if (pairs.Count == 0) return null;
            return pairs[0];
        }
        /// <summary>
        /// Bounds come from SX on min/value and W on max/value. Min is then raised and Max lowered
        /// to multiples of step: with step 3 and bounds 4 and 10, Min moves 4→5→6 and Max 10→9. If
        /// they cross, Max is set to Min, so a range is always returned.
        /// </summary>
        public static GC V(RationalFraction value, RationalFraction min, RationalFraction max, ulong step = 1) {
            if (RationalFraction.TX(max, min)) throw new ArgumentOutOfRangeException(LN.H(31826));
            var lower = RationalFraction.EX(min, value).SX();
            var upper = RationalFraction.EX(max, value).W();
            var range = new GC();
            range.Min = lower.N;
            range.Max = upper.N;
            while (range.Min % step != 0) ++range.Min;
            while (range.Max % step != 0) --range.Max;
            if (range.Max < range.Min) range.Max = range.Min;
            return range;
        }
        /// <summary>
        /// first and second are swapped when TX(first, second) holds, so ZC.E may belong to the
        /// caller's second argument. A limit of zero or below, or int.MaxValue, means no limit.
        /// Multipliers are read ascending for YT.H and descending otherwise.
        /// </summary>
        public static List<ZC> F(RationalFraction first, RationalFraction second, RationalFraction min, RationalFraction max, ulong step = 1, int limit = -1, YT order = YT.H, NC filter = null) {
            var pairs = new List<ZC>();
            if (RationalFraction.TX(max, min)) throw new ArgumentOutOfRangeException(LN.H(31899));
            if (RationalFraction.TX(first, second)) {
                var swap = first;
                first = second;
                second = swap;
            }
            // V is called with step 1, so step filtering happens inside the loop, on the
            // multiplier here and on ratio.N below.
            var range = V(first, min, max, 1);
            var limited = limit > 0 && limit != int.MaxValue;
            foreach (var multiplier in order == YT.H ? range.U(1) : range.L(1)) {
                J();
                if (step != 1 && multiplier % step != 0) continue;
                var product = RationalFraction.AX(first, RationalFraction.GX(multiplier));
                // Products that fall outside the bounds according to TX and OX are skipped without
                // further checks.
                if (RationalFraction.TX(product, min) || RationalFraction.OX(product, max)) continue;
                var ratio = RationalFraction.EX(product, second);
                if (ratio.F()) {
                    if (step != 1 && ratio.N % step != 0) continue;
                    if (filter != null && (!filter(first, product, multiplier) || !filter(second, product, ratio.N))) continue;
                    pairs.Add(new ZC { E = multiplier, H = ratio.N, K = product });
                    if (limited && pairs.Count == limit) return pairs;
                }
            }
            return pairs;
        }
        /// <summary>
        /// Intersects the multiplier ranges of both values: Min is the larger of the two lower
        /// bounds and Max the smaller of the two upper bounds; null when they do not overlap.
        /// </summary>
        public static GC I(RationalFraction first, RationalFraction second, RationalFraction min, RationalFraction max) {
            if (RationalFraction.TX(max, min)) throw new ArgumentOutOfRangeException(LN.H(31998));
            var firstLower = RationalFraction.EX(first, max).SX();
            var firstUpper = RationalFraction.EX(first, min).W();
            var secondLower = RationalFraction.EX(second, max).SX();
            var secondUpper = RationalFraction.EX(second, min).W();
            var range = new GC();
            range.Min = BigInteger.Max(firstLower.N, secondLower.N);
            range.Max = BigInteger.Min(firstUpper.N, secondUpper.N);
            if (range.Min > range.Max) return null;
            return range;
        }
        /// <summary>
        /// Widens outward, unlike V: with step 4 and bounds 5 and 9, Min moves down to 4 and Max up
        /// to 12. Null is returned only if Min still exceeds Max.
        /// </summary>
        public static GC I(RationalFraction value, RationalFraction min, RationalFraction max, ulong step = 1) {
            if (RationalFraction.TX(max, min)) throw new ArgumentOutOfRangeException(LN.H(31998));
            var lower = RationalFraction.EX(value, max).SX();
            var upper = RationalFraction.EX(value, min).W();
            var range = new GC();
            range.Min = lower.N;
            range.Max = upper.N;
            while (range.Min % step != 0) --range.Min;
            while (range.Max % step != 0) ++range.Max;
            if (range.Min > range.Max) return null;
            return range;
        }
        public static object LCM(IList numbers) {
            // Check for specified invariants
            if (numbers.Count < 2) throw new ArgumentException(LN.H(32065));
            // Folds from the right: for [a, b, c] the result is LCM(a, LCM(b, c)).
            return LCM(numbers, 0);
        }
        private static object LCM(IList numbers, int i) {
            // Check for end of list
            if (i + 2 == numbers.Count) return __LCM(numbers[i], numbers[i + 1]);
            // Recursive call for next argument
            if (listLcmSite == null) listLcmSite = CreateSite(LN.H(32132), CSharpArgumentInfoFlags.UseCompileTimeType);
            // The site binds a static NumberHelpers member named by LN.H; its first argument binds
            // by its static type object, and the recursive result binds by its runtime type.
            return listLcmSite.Target(listLcmSite, typeof(NumberHelpers), numbers[i], LCM(numbers, i + 1));
        }
        private static object __LCM(object a, object b) {
            if (pairLcmSite == null) pairLcmSite = CreateSite(LN.H(32143), CSharpArgumentInfoFlags.None);
            // Both arguments bind by runtime type, so the pairwise overload is chosen from the
            // actual values.
            return pairLcmSite.Target(pairLcmSite, typeof(NumberHelpers), a, b);
        }
        /// <summary>
        /// The three argument infos are, in order, the static type NumberHelpers as call target,
        /// then the two operands.
        /// </summary>
        private static CallSite<Func<CallSite, Type, object, object, object>> CreateSite(string name, CSharpArgumentInfoFlags firstArgument) {
            return CallSite<Func<CallSite, Type, object, object, object>>.Create(Binder.InvokeMember(CSharpBinderFlags.None, name, null, typeof(NumberHelpers), new[] {
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.UseCompileTimeType | CSharpArgumentInfoFlags.IsStaticType, null),
                CSharpArgumentInfo.Create(firstArgument, null),
                CSharpArgumentInfo.Create(CSharpArgumentInfoFlags.None, null)
            }));
        }
        /// <summary>
        /// GCD of numerators over LCM of denominators; for 1/2 and 1/3 this gives 1 / 6.
        /// </summary>
        public static RationalFraction P(RationalFraction first, RationalFraction second) {
            var numerator = P(first.Fraction.Numerator, second.Fraction.Numerator);
            var denominator = LCM(first.Fraction.Denominator, second.Fraction.Denominator);
            return new RationalFraction(numerator, denominator);
        }
        public static RationalFraction W(RationalFraction first, RationalFraction second) {
            return P(first, second);
        }
        public static RationalFraction W(IList<RationalFraction> values) {
            return P(values);
        }
        /// <summary>
        /// Passes the GCD of all numbers through W, together with both bounds, to the HK
        /// constructor.
        /// </summary>
        public static HK SX(IList<RationalFraction> numbers, RationalFraction maxMoreOne, RationalFraction maxLessOne) {
            return new HK(W(numbers), maxMoreOne, maxLessOne);
        }
        /// <summary>
        /// Euclid's algorithm; for 48 and 18 the pairs go (18, 12), (12, 6), (6, 0), giving 6. The
        /// remainder keeps the dividend's sign, so P(4, -6) returns -2. P(x, 0) returns x.
        /// </summary>
        public static BigInteger P(BigInteger a, BigInteger b) {
            while (b != 0) {
                var t = b;
                b = a % b;
                a = t;
            }
            return a;
        }
        public static long P(long a, long b) {
            while (b != 0) {
                var t = b;
                b = a % b;
                a = t;
            }
            return a;
        }
        public static ulong P(ulong a, ulong b) {
            while (b != 0) {
                var t = b;
                b = a % b;
                a = t;
            }
            return a;
        }
        public static RationalFraction P(IList<RationalFraction> values) => XX(values);
        public static BigInteger P(IList<BigInteger> values) => XX(values);
        public static int P(IList<int> values) => XX(values);
        /// <summary>
        /// An empty list throws, and a single value is paired with itself, so for 5 the result is
        /// P(5, 5) = 5.
        /// </summary>
        private static T XX<T>(IList<T> values) {
            if (values.Count == 0) throw new ArgumentException(LN.H(32150));
            if (values.Count == 1) return XX(new T[] { values[0], values[0] });
            return XX(values, 0);
        }
        private static T XX<T>(IList<T> values, int index) {
            // Right fold: for [12, 18, 8] this computes MX(12, MX(18, 8)) = MX(12, 2) = 2.
            return (index + 2 == values.Count) ? (T)MX(values[index], values[index + 1]) : (T)MX(values[index], XX(values, index + 1));
        }
        /// <summary>
        /// Dispatches on the runtime type of first; second is cast to the same type. Values of type
        /// int go through the long overload, and any other type throws.
        /// </summary>
        private static object MX(object first, object second) {
            if(first is RationalFraction) return P((RationalFraction)first,(RationalFraction)second);
            if(first is BigInteger) return P((BigInteger)first,(BigInteger)second);
            if(first is int) return (int)P((long)(int)first,(long)(int)second);
            throw new ArgumentException(LN.H(32213));
        }
        /// <summary>
        /// Sieve over the count numbers starting at 2. For count 9 the list 2..10 loses 4, 6, 8 and
        /// 10 at index 0 and 9 at index 1, leaving 2, 3, 5, 7. Only the first 168 positions act as
        /// sieve bases, and indexes past the end leave the list unchanged.
        /// </summary>
        public static IEnumerable<int> EX(int count) {
            return Enumerable.Aggregate(Enumerable.Range(0, 168), Enumerable.ToList(Enumerable.Range(2, count)), (list, index) => {
                if (index >= list.Count) return list;
                list.RemoveAll(n => n > list[index] && n % list[index] == 0);
                return list;
            });
        }
        public static OC HX(ulong num, ulong den, int maxDigits=-1, bool detectPeriodic=true) => HX((BigInteger)num, (BigInteger)den, maxDigits, detectPeriodic);
        public static OC HX(RationalFraction value, int maxDigits=-1, bool detectPeriodic=true) => HX(value.N, value.D, maxDigits, detectPeriodic);
        public static OC HX(BigRational value, int maxDigits=-1, bool detectPeriodic=true) => HX(value.Numerator, value.Denominator, maxDigits, detectPeriodic);
        public static OC HX(BigInteger num, BigInteger den, int maxDigits=-1, bool detectPeriodic = true) {
            // With the default maxDigits of -1, period padding is turned off and the digit cap
            // becomes 1000; a maxDigits of 0 never meets the cap check inside the loop.
            if(detectPeriodic && maxDigits==-1) detectPeriodic = false;
            if (maxDigits < 0) maxDigits = 1000;
            var result = new OC();
            var dictionary = new Dictionary<BigInteger, ulong>();
            if (num < 0) {
                if (den < 0) {
                    num = -num;
                    den = -den;
                }
            }
            ulong integral;
            // Exactly one negative operand: division runs on absolute values and E gets the
            // two's-complement negation, so -7/2 gives integral 3 and E = ulong.MaxValue - 2. The
            // integral part must fit in ulong, or the BigInteger conversion throws
            // OverflowException.
            if (num < 0 || den < 0) {
                num = BigInteger.Abs(num);
                den = BigInteger.Abs(den);
                integral = (ulong)(num / den);
                result.E = 0UL - integral;
            } else {
                integral = (ulong)(num / den);
                result.E = integral;
            }
            var fraction = "";
            num -= integral * den;
            ulong position = 0;
            int digits = 0;
            // Long division; dictionary maps each remainder to the position of the digit it
            // produces, and a remainder seen again marks the start of the period.
            while (num != 0) {
                dictionary[num] = position;
                num *= 10;
                integral = (ulong)(num / den);
                fraction += integral.ToString();
                ++position;
                num -= integral * den;
                // For 1/6, remainder 1 yields digit 1 and remainder 4, then remainder 4 yields
                // digit 6 and 4 again, seen at position 1. So K = 2 - 1 = 1, Q = 1, and H = "16".
                if (dictionary.ContainsKey(num)) {
                    result.K = position - dictionary[num];
                    result.Q = (ulong)fraction.Length - result.K;
                    result.H = fraction;
                    ulong last = (ulong)maxDigits - 1, pos = 0;
                    var repeat = fraction.Substring((int)result.Q, (int)result.K);
                    // The repeating block is appended digit by digit until H holds maxDigits
                    // digits; with maxDigits 5, 1/6 gives "16666".
                    if (detectPeriodic) {
                        for (ulong r = result.Q + result.K; r <= last; ++r) {
                            result.H += repeat.Substring((int)pos, 1);
                            ++pos;
                            if (pos >= result.K) pos = 0;
                        }
                    }
                    return result;
                }
                else if(++digits == maxDigits && maxDigits > 0) {
                    result.H = fraction;
                    result.U = true;
                    return result;
                }
            }
            if(maxDigits>0 && fraction.Length > maxDigits) {
                fraction = fraction.Substring(0, maxDigits);
                result.U = true;
            }
            result.H = fraction;
            return result;
        }
        /// <summary>
        /// value &amp; (value - 1) clears the lowest set bit, leaving zero only for a single set
        /// bit: 8 &amp; 7 = 0, but 6 &amp; 5 = 4.
        /// </summary>
        public static bool AX(ulong value) => value != 0 && (value & (value - 1)) == 0;
        public static bool AX(BigInteger value) => value != 0 && (value & (value - 1)) == 0;
        /// <summary>
        /// Rounds num up to a multiple of den; for 7 and 3 this is 3 × ((7 + 2) / 3) = 9.
        /// </summary>
        public static BigInteger KX(BigInteger num, BigInteger den) => den * ((num + den - 1) / den);
        /// <summary>
        /// The ratio of the two values is built with EX in the order chosen by OX. True only when
        /// F() holds on the ratio and AX reports ratio.N as a power of two.
        /// </summary>
        public static bool YX(RationalFraction maxMoreOne, RationalFraction maxLessOne) {
            RationalFraction ratio;
            if (RationalFraction.OX(maxMoreOne, maxLessOne)) ratio = RationalFraction.EX(maxMoreOne, maxLessOne);
            else ratio = RationalFraction.EX(maxLessOne, maxMoreOne);
            if (!ratio.F()) return false;
            return AX(ratio.N);
        }
        /// <summary>
        /// Doubles pass when Floor removes nothing, and listed integer types always pass.
        /// RationalFraction defers to F(). Any other type, including byte, float and decimal,
        /// throws.
        /// </summary>
        public static bool QX(object value) {
            if (value is double) { var a = (double)value; return a - Math.Floor(a) == 0; }
            else if (value is ulong
            || value is uint
            || value is ushort
            || value is long
            || value is int
            || value is short) return true;
            else if (value is RationalFraction) return ((RationalFraction)value).F();
            else throw new Exception(LN.H(32347));
        }
        /// <summary>
        /// Counts the decimals Math.Round needs to return the value unchanged; 2.5 rounds to 2 at 0
        /// digits (banker's rounding) and to 2.5 at 1, giving 1. Math.Round throws beyond 15
        /// digits.
        /// </summary>
        public static int UX(double value) {
            int a = 0;
            for (; Math.Round(value, a) != value; ++a) ;
            return a;
        }
        /// <summary>
        /// divisor must be boxed as the same type as a, or the unboxing throws. For ushort and
        /// short the % result is int, so T must be int in those cases.
        /// </summary>
        public static T LX<T>(object a, object divisor) {
            if (a is ulong) return (T)(object)((ulong)a % (ulong)divisor);
            else if (a is uint) return (T)(object)((uint)a % (uint)divisor);
            else if (a is ushort) return (T)(object)((ushort)a % (ushort)divisor);
            else if (a is short) return (T)(object)((short)a % (short)divisor);
            else if (a is int) return (T)(object)((int)a % (int)divisor);
            else if (a is long) return (T)(object)((long)a % (long)divisor);
            else throw new Exception(LN.H(32347));
        }
        /// <summary>
        /// Fractional part toward zero; -2.75 gives -0.75.
        /// </summary>
        public static double TX(double value)=>value - Math.Truncate(value);
        /// <summary>
        /// Decimal exponent; 345 has log10 about 2.54, giving 2, and CX then gives 345 / 100 =
        /// 3.45.
        /// </summary>
        public static double JX(double value)=>Math.Floor(Math.Log(Math.Abs(value), 10d));
        public static double CX(double value)=>value / Math.Pow(10d, JX(value));
        /// <summary>
        /// Dynamic dispatch picks the Pow overload from runtime types; values that are neither
        /// rational type go to Math.Pow as doubles.
        /// </summary>
        public static object Pow(object base_value, object exponent) {
            if (base_value is RationalFraction) return RationalFraction.Pow((dynamic)base_value, (dynamic)exponent);
            if (base_value is BigRational) return BigRational.Pow((dynamic)base_value, (dynamic)exponent);
            return Math.Pow((dynamic)base_value, (dynamic)exponent);
        }
        /// <summary>
        /// Geometric steps that snap to each power of ten: for 1 to 20 by factor 3, 27 overshoots
        /// 10 and is replaced by 10. The result is 1, 3, 9, 10, 20, and the last element is always
        /// max.
        /// </summary>
        public static double[] OX(double min, double max, double factor) {
            if (max == min) return new double[] { max };
            if (max < min) throw new ArgumentException(LN.H(32387));
            if (factor <= 1) throw new ArgumentException(LN.H(32428));
            var l = new List<double>();
            var current = min;
            var nextDecade = BX(min);
            while (true) {
                if (current >= max) {
                    l.Add(max);
                    break;
                }
                else {
                    l.Add(current);
                    current *= factor;
                    if (current > nextDecade) {
                        current = nextDecade;
                        nextDecade *= 10d;
                    }
                }
            }
            return l.ToArray();
        }
        /// <summary>
        /// Evenly spaced in log10; 1 to 100 with count 3 uses logStep 1 and gives 1, 10, 100. min
        /// must be positive for Log10 to be finite.
        /// </summary>
        public static double[] VX(double min, double max, int count) {
            if (max == min) return new double[] { max };
            if (max < min) throw new ArgumentException(LN.H(32387));
            if (count <= 1) throw new ArgumentException(LN.H(32501));
            var l = new double[count];
            var logMin = Math.Log10(min);
            var logStep = (Math.Log10(max) - logMin) / (count - 1);
            for(var i=0;i<count;++i)
                l[i] = Math.Pow(10d, logMin + logStep * i);
            return l;
        }
        /// <summary>
        /// Next power of ten strictly above value: 350 gives 1000, and 100 also gives 1000 because
        /// an exact exponent is bumped by one.
        /// </summary>
        public static double BX(double value) {
            var i = Math.Log10(value);
            var b = Math.Ceiling(i);
            if(i == b) ++b;
            return Math.Pow(10d, b);
        }
    }
}
