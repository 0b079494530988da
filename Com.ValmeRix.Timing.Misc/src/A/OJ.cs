using Com.ValmeRix.Timing.Misc;
using Free;

using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace A
{
    public class OJ
    {
        /// <summary>
        /// One unit entry. K is the default decimal count used by the one-argument wrappers (-1
        /// selects the open-ended format of U(int, double)), Q is the label appended to numbers and
        /// matched by UJ.T, and H decides per value whether the prefixed form is used; it accepts
        /// every value unless Register replaces it.
        /// </summary>
        public class KJ
        {
            public OJ.AJ E;
            public Func<double, bool> H;
            public int K;
            public string Q;
            public string U;
            public KJ()
            {
                this.H = ((double E) => true);
            }
        }
        /// <summary>
        /// Result of JJ.J: E is the input divided by the chosen prefix's multiplier, and H is that
        /// prefix entry.
        /// </summary>
        public class YJ
        {
            public double E;
            public OJ.LJ H;
            public YJ()
            {
            }
        }
        /// <summary>
        /// Unit entries are keyed by AJ. The bool overload of Register wraps a constant predicate,
        /// so entries passed true always go through prefix selection and those passed false never
        /// do.
        /// </summary>
        public class UJ : FO<OJ.AJ, OJ.KJ>
        {
            public UJ()
            {
                this.Register(OJ.AJ.E, 3, "", "", false);
                this.Register(OJ.AJ.I, 3, LN.H(28249), LN.H(28254), false);
                this.Register(OJ.AJ.XX, 3, LN.H(936), LN.H(28275), false);
                this.Register(OJ.AJ.Q, 1, LN.H(28290), LN.H(28295), false);
                this.Register(OJ.AJ.V, 1, LN.H(28326), LN.H(28339), false);
                this.Register(OJ.AJ.F, 1, LN.H(28358), LN.H(28339), false);
                this.Register(OJ.AJ.SX, -1, LN.H(28228), LN.H(28373), false);
                this.Register(OJ.AJ.O, 3, LN.H(28408), LN.H(28413), false);
                this.Register(OJ.AJ.KX, 1, LN.H(28434), LN.H(28443), false);
                this.Register(OJ.AJ.YX, 1, LN.H(28484), LN.H(28497), false);
                this.Register(OJ.AJ.K, -1, LN.H(28536), LN.H(28539), true);
                this.Register(OJ.AJ.L, -1, LN.H(28546), LN.H(28549), true);
                this.Register(OJ.AJ.T, -1, LN.H(28560), LN.H(28563), true);
                this.Register(OJ.AJ.J, -1, LN.H(28574), LN.H(28579), true);
                this.Register(OJ.AJ.W, -1, LN.H(28590), LN.H(28593), true);
                this.Register(OJ.AJ.EX, -1, LN.H(28600), LN.H(28603), true);
                this.Register(OJ.AJ.HX, -1, LN.H(28612), LN.H(28615), true);
                this.Register(OJ.AJ.P, -1, LN.H(28624), LN.H(28631), true);
                this.Register(OJ.AJ.U, -1, LN.H(28668), LN.H(28671), true);
                this.Register(OJ.AJ.H, -1, LN.H(28684), LN.H(28684), true);
                // The predicate sees the raw value before any scaling, so 999 goes through prefix
                // selection while 1000 is printed plainly; negative values always pass.
                this.Register(OJ.AJ.MX, -1, LN.H(28691), LN.H(510), (double x) => x < 1000);
                this.Register(OJ.AJ.AX, -1, LN.H(28694), LN.H(28701), (double x) => x < 1000);
            }
            /// <summary>
            /// Argument order maps onto fields crosswise: H becomes K (decimals), K becomes Q
            /// (label), Q becomes U, and U becomes the predicate H.
            /// </summary>
            private OJ.KJ Register(OJ.AJ E, int H, string K, string Q, Func<double, bool> U)
            {
                OJ.KJ unit = new OJ.KJ();
                unit.E = E;
                unit.H = U;
                unit.K = H;
                unit.Q = K;
                unit.U = Q;
                base[E] = unit;
                return unit;
            }
            private OJ.KJ Register(OJ.AJ E, int H, string K, string Q, bool U)
            {
                return this.Register(E, H, K, Q, (double value) => U);
            }
            /// <summary>
            /// Linear scan of base.Values for the first entry whose label Q equals E by ordinal
            /// string comparison; returns null when none matches.
            /// </summary>
            public OJ.KJ T(string E)
            {
                foreach (OJ.KJ current in base.Values)
                {
                    if (E == current.Q)
                    {
                        return current;
                    }
                }
                return null;
            }
        }
        /// <summary>
        /// One prefix entry: H is the multiplier a value is divided by, K the label placed before
        /// the unit text, and Q and K are both matched by JJ.J(string).
        /// </summary>
        public class LJ
        {
            public OJ.TJ E;
            public double H;
            public string K;
            public string Q;
            public string U;
            public LJ()
            {
            }
        }
        public class JJ : FO<OJ.TJ, OJ.LJ>
        {
            /// <summary>
            /// The 1.0 entry with empty texts; J(double) returns it for an input of exactly zero.
            /// </summary>
            public OJ.LJ H;
            /// <summary>
            /// The sequence J(double) walks; entries are added in constructor order.
            /// </summary>
            public PelsaRel<OJ.LJ> E = new PelsaRel<OJ.LJ>();
            public JJ()
            {
                // J(double) stops at the first entry whose quotient reaches 1 in magnitude, so
                // registrations run from the largest multiplier, 1e12, down to the smallest,
                // 1e-15.
                this.L(OJ.TJ.V, 1000000000000.0, LN.H(28730), LN.H(28730), LN.H(28733));
                this.L(OJ.TJ.O, 1000000000.0, LN.H(28742), LN.H(28742), LN.H(28745));
                this.L(OJ.TJ.J, 1000000.0, LN.H(28754), LN.H(28754), LN.H(28757));
                this.L(OJ.TJ.T, 1000.0, LN.H(28766), LN.H(28766), LN.H(28769));
                this.H = this.L(OJ.TJ.L, 1.0, "", "", "");
                this.L(OJ.TJ.U, 0.001, LN.H(28778), LN.H(28778), LN.H(28781));
                this.L(OJ.TJ.Q, 1E-06, LN.H(28792), LN.H(28795), LN.H(28798));
                this.L(OJ.TJ.K, 1E-09, LN.H(28131), LN.H(28131), LN.H(28809));
                this.L(OJ.TJ.H, 1E-12, LN.H(28818), LN.H(28818), LN.H(28821));
                this.L(OJ.TJ.E, 1E-15, LN.H(28830), LN.H(28830), LN.H(28833));
            }
            public OJ.LJ L(OJ.TJ E, double H, string K, string Q, string U)
            {
                OJ.LJ entry = new OJ.LJ();
                entry.E = E;
                entry.H = H;
                entry.K = K;
                entry.Q = Q;
                entry.U = U;
                base[E] = entry;
                this.E.Add(entry);
                return entry;
            }
            /// <summary>
            /// Worked case: 0.0042 gives quotients below 1 for 1e12 down to 1.0, then 4.2 at 0.001,
            /// so the 0.001 entry and 4.2 are returned; -4200 stops at 1000 with -4.2. When no
            /// quotient reaches 1 (magnitude below 1e-15), or the input is NaN, the loop never
            /// breaks and the last entry walked is returned with its quotient.
            /// </summary>
            public OJ.YJ J(double E)
            {
                double scaled = 0.0;
                OJ.LJ prefix = null;
                if (E == 0.0)
                {
                    prefix = this.H;
                }
                else
                {
                    foreach (OJ.LJ current in this.E)
                    {
                        prefix = current;
                        scaled = E / current.H;
                        // The first test of each pair is implied by the second, so the two ifs
                        // together mean the absolute value of scaled is at least 1.
                        if (scaled > 0.0 && scaled >= 1.0)
                        {
                            break;
                        }
                        if (scaled < 0.0 && scaled <= -1.0)
                        {
                            break;
                        }
                    }
                }
                return new OJ.YJ
                {
                    H = prefix,
                    E = scaled
                };
            }
            /// <summary>
            /// Returns the first entry in base.Values whose Q or K equals E, or null when none
            /// does.
            /// </summary>
            public OJ.LJ J(string E)
            {
                foreach (OJ.LJ current in base.Values)
                {
                    if (!(current.Q == E))
                    {
                        if (!(current.K == E))
                        {
                            continue;
                        }
                    }
                    return current;
                }
                return null;
            }
        }
        /// <summary>
        /// Value and unit pair produced by DX: E is the scaled value and H the unit text.
        /// </summary>
        public class CJ
        {
            public RationalFraction E;
            public string H;
            public CJ(RationalFraction E, string H)
            {
                this.E = E;
                this.H = H;
            }
        }
        public enum AJ
        {
            E,
            H,
            K,
            Q,
            U,
            L,
            T,
            J,
            O,
            V,
            F,
            I,
            P,
            W,
            SX,
            XX,
            MX,
            EX,
            HX,
            AX,
            KX,
            YX,
            QX
        }
        public enum TJ
        {
            E,
            H,
            K,
            Q,
            U,
            L,
            T,
            J,
            O,
            V
        }
        /// <summary>
        /// Registries shared by every formatter below. K is the text shown in place of a null
        /// value, and is the same string the OX overloads return for null input.
        /// </summary>
        public static UJ E = new UJ();
        public static JJ H = new JJ();
        public static string K = LN.H(28190);
        public static YJ Q(double E)
        {
            return OJ.H.J(E);
        }
        /// <summary>
        /// Builds a custom numeric format: a fixed prefix, then E copies of one placeholder and H −
        /// E copies of another, so E = 2 and H = 5 give 2 and 3 copies. Throws when E &lt; 0 or H
        /// &lt; E; a zero value, checked after those tests, gets a separate fixed format.
        /// </summary>
        public static string U(int E, int H, double K)
        {
            if (E < 0)
            {
                throw new Exception(LN.H(27577));
            }
            if (H < E)
            {
                throw new Exception(LN.H(27656));
            }
            if (K == 0.0)
            {
                return LN.H(25367);
            }
            return LN.H(27767) + TextFunctions.Repeat(LN.H(472), E) + TextFunctions.Repeat(LN.H(25831), H - E);
        }
        /// <summary>
        /// For E ≥ 0 returns a fixed prefix followed by E's digits, so E = 3 appends "3". A
        /// negative E, which is how callers pass -1, returns one of two fixed formats depending on
        /// whether H is zero.
        /// </summary>
        public static string U(int E, double H)
        {
            if (E < 0)
            {
                if (H != 0.0)
                {
                    return LN.H(27776);
                }
                return LN.H(25367);
            }
            return LN.H(27823) + E.ToString();
        }
        /// <summary>
        /// The base format text gets a separator and E placeholders only when E is positive.
        /// </summary>
        public static string U(int E)
        {
            string text = LN.H(27826);
            if (E > 0)
            {
                text = text + LN.H(3439) + TextFunctions.Repeat(LN.H(472), E);
            }
            return text;
        }
        /// <summary>
        /// Returns the length of the substituted result of the first match of a fixed pattern, or 0
        /// when the pattern does not match; a null E makes Regex.Match throw ArgumentNullException.
        /// </summary>
        public static int L(string E)
        {
            Match match = Regex.Match(E, LN.H(27853));
            if (match.Success)
            {
                return match.Result(LN.H(4883)).Length;
            }
            return 0;
        }
        /// <summary>
        /// Null or empty text is replaced by the placeholder OJ.K.
        /// </summary>
        public static string T(string E)
        {
            if (!string.IsNullOrEmpty(E))
            {
                return E;
            }
            return OJ.K;
        }
        /// <summary>
        /// A null value gets its own text here. Other values use decimal count -1, and the fallback
        /// text passed on differs from OJ.K but can then only be used for NaN.
        /// </summary>
        public static string J(double? E)
        {
            if (!E.HasValue)
            {
                return LN.H(27866);
            }
            return OJ.J(E, -1, LN.H(27877));
        }
        public static string J(double? E, int H)
        {
            return OJ.J(E, H, OJ.K);
        }
        public static string J(double? E, int H, OJ.AJ K)
        {
            return OJ.J(E, H) + LN.H(4733) + OJ.E[K].Q;
        }
        public static string J(double? E, OJ.AJ H)
        {
            return OJ.J(E, -1, H);
        }
        public static string J(double? E, int H, int K)
        {
            return OJ.J(E, H, K, OJ.K);
        }
        /// <summary>
        /// Checks run in order: null and NaN yield K, the two infinities yield fixed texts, and
        /// only finite values reach ToString with the format from U(H, value).
        /// </summary>
        public static string J(double? E, int H, string K)
        {
            if (!E.HasValue)
            {
                return K;
            }
            double value = E.Value;
            if (double.IsNaN(value))
            {
                return K;
            }
            if (double.IsPositiveInfinity(value))
            {
                return LN.H(27898);
            }
            if (double.IsNegativeInfinity(value))
            {
                return LN.H(27901);
            }
            double number = E.Value;
            return number.ToString(OJ.U(H, E.Value));
        }
        /// <summary>
        /// Same check order as the overload above, but the format comes from U(H, K, value), so a
        /// finite value throws unless 0 ≤ H ≤ K.
        /// </summary>
        public static string J(double? E, int H, int K, string Q)
        {
            if (!E.HasValue)
            {
                return Q;
            }
            double value = E.Value;
            if (double.IsNaN(value))
            {
                return Q;
            }
            if (double.IsPositiveInfinity(value))
            {
                return LN.H(27898);
            }
            if (double.IsNegativeInfinity(value))
            {
                return LN.H(27901);
            }
            return E.Value.ToString(OJ.U(H, K, E.Value));
        }
        /// <summary>
        /// Q is appended only when the result differs from the fallback K; a formatted number whose
        /// text happens to equal K gets no suffix.
        /// </summary>
        public static string J(double? E, int H, string K, string Q)
        {
            string text = OJ.J(E, H, K);
            if (text != K)
            {
                text += Q;
            }
            return text;
        }
        public static string O(double E)
        {
            return OJ.O(E, -1);
        }
        /// <summary>
        /// -1 selects 10 digits and turns on the extra replacement pass in O(double, int, bool);
        /// any other H below 1 throws.
        /// </summary>
        public static string O(double E, int H)
        {
            bool flag = H == -1;
            if (!flag)
            {
                if (H < 1)
                {
                    throw new Exception(LN.H(27906));
                }
            }
            if (flag)
            {
                H = 10;
            }
            return OJ.O(E, H, flag);
        }
        public static string O(double E, int H, bool K)
        {
            if (H < 1)
            {
                throw new Exception(LN.H(27973));
            }
            // Formats with a fixed format prefix followed by H's digits, then applies two regex
            // replacements; when K is set, two more replacements run on the result.
            string text = Regex.Replace(E.ToString(LN.H(28028) + H.ToString()), LN.H(28031), LN.H(4883));
            text = Regex.Replace(text, LN.H(28052), LN.H(28061));
            if (K)
            {
                text = Regex.Replace(text, LN.H(28068), LN.H(28028));
                text = Regex.Replace(text, LN.H(28075), LN.H(28082));
            }
            return text;
        }
        public static string V(TimeSpan E, int H)
        {
            OV builder = new OV();
            // When QB.CH of the millisecond fraction at H gives exactly 1.0, the time is moved up
            // to the next whole second: 999 ms adds 1 s − 999 ms = 1 ms, so Seconds rises by one
            // and Milliseconds becomes 0.
            if (E.Milliseconds > 0 && QB.CH((double)E.Milliseconds / 1000.0, H) == 1.0)
            {
                E += new TimeSpan(0, 0, 0, 1) - new TimeSpan(0, 0, 0, 0, E.Milliseconds);
            }
            // The day part is written only when Days is positive; hours, minutes and seconds
            // always follow it.
            if (E.Days > 0)
            {
                builder.T(LN.H(28089), new object[]
                {
                    E.Days
                });
            }
            builder.T(LN.H(28096), new object[]
            {
                E.Hours,
                E.Minutes,
                E.Seconds
            });
            // The milliseconds are formatted as a fraction of a second and the first character of
            // that text is dropped before it is appended; an H of zero or below writes no
            // fraction.
            if (H > 0)
            {
                string value = ((double)E.Milliseconds / 1000.0).ToString(LN.H(28131) + H.ToString());
                builder.T(value.Remove(0, 1));
            }
            return builder.ToString();
        }
        /// <summary>
        /// True only for a value that is non-null and finite.
        /// </summary>
        public static bool F(double? E)
        {
            return E.HasValue && !double.IsNaN(E.GetValueOrDefault()) && !double.IsInfinity(E.GetValueOrDefault());
        }
        /// <summary>
        /// This overload applies a prefix to every finite value without asking any unit predicate:
        /// the format from U(H, value) goes inside a fixed pattern that TextFunctions.Format fills
        /// with the scaled value, the prefix's K label and K. Null, NaN and infinities fall back to
        /// J(E, H) followed by a separator and K.
        /// </summary>
        public static string I(double? E, int H, string K)
        {
            if (OJ.F(E))
            {
                string text = OJ.U(H, E.Value);
                OJ.YJ yj = OJ.H.J(E.Value);
                return TextFunctions.Format(LN.H(28134) + text + LN.H(28139), new object[]
                {
                    yj.E,
                    yj.H.K,
                    K
                });
            }
            return OJ.J(E, H) + LN.H(4733) + K;
        }
        /// <summary>
        /// The unit's predicate picks the path: accepted values take the prefixed form with the
        /// unit's label, others get the plain number followed by the same label.
        /// </summary>
        public static string I(double? E, int H, OJ.AJ K)
        {
            if (OJ.IsDisplayable(E, K))
            {
                return OJ.I(E, H, OJ.E[K].Q);
            }
            return OJ.J(E, H) + LN.H(4733) + OJ.E[K].Q;
        }
        /// <summary>
        /// With both H and K given, a finite value throws in U unless 0 ≤ H ≤ K, on either path.
        /// </summary>
        public static string I(double? E, int H, int K, string Q)
        {
            if (OJ.F(E))
            {
                string text = OJ.U(H, K, E.Value);
                OJ.YJ yj = OJ.H.J(E.Value);
                return TextFunctions.Format(LN.H(28134) + text + LN.H(28139), new object[]
                {
                    yj.E,
                    yj.H.K,
                    Q
                });
            }
            return OJ.J(E, H, K) + LN.H(4733) + Q;
        }
        public static string I(double? E, int H, int K, OJ.AJ Q)
        {
            if (OJ.IsDisplayable(E, Q))
            {
                return OJ.I(E, H, K, OJ.E[Q].Q);
            }
            return OJ.J(E, H, K) + LN.H(4733) + OJ.E[Q].Q;
        }
        /// <summary>
        /// Forces prefix Q instead of letting JJ.J choose: 4200 with the 1000 entry is formatted as
        /// 4.2 and then followed by the prefix's K label and the unit label. A value the unit
        /// rejects is formatted plainly by the four-argument overload.
        /// </summary>
        public static string I(double? E, int H, int K, OJ.TJ Q, OJ.AJ U)
        {
            OJ.KJ unit = OJ.E[U];
            if (!OJ.IsDisplayable(E, U))
            {
                return OJ.I(E, H, K, U);
            }
            OJ.LJ prefix = OJ.H[Q];
            double? value = E;
            double divisor = prefix.H;
            double? scaled;
            if (!value.HasValue)
            {
                scaled = null;
            }
            else
            {
                scaled = new double?(value.GetValueOrDefault() / divisor);
            }
            E = scaled;
            return OJ.J(E, H, K, OJ.K) + LN.H(4733) + prefix.K + unit.Q;
        }
        /// <summary>
        /// H is used as both the minimum and the maximum decimal count.
        /// </summary>
        public static string I(double? E, int H, OJ.TJ K, OJ.AJ Q)
        {
            return OJ.I(E, H, H, K, Q);
        }
        /// <summary>
        /// Uses the decimal count registered for unit H.
        /// </summary>
        public static string I(double? E, OJ.AJ H)
        {
            return OJ.I(E, OJ.E[H].K, H);
        }
        /// <summary>
        /// H must be -1 or more. Values the unit accepts are scaled by the automatically chosen
        /// prefix through P(E, H); the rest go straight through QB.CH(E, H).
        /// </summary>
        public static double P(double E, int H, OJ.AJ K)
        {
            if (H < -1)
            {
                throw new ArgumentException(LN.H(28152));
            }
            if (OJ.IsDisplayable(new double?(E), K))
            {
                return OJ.P(E, H);
            }
            return QB.CH(E, H);
        }
        public static double P(double E, int H)
        {
            if (H < -1)
            {
                throw new ArgumentException(LN.H(28152));
            }
            // Uses the same prefix that JJ.J picks when the value is displayed.
            OJ.TJ prefix = OJ.H.J(E).H.E;
            return OJ.P(E, H, prefix);
        }
        public static double P(double E, int H, OJ.TJ K)
        {
            if (H < -1)
            {
                throw new ArgumentException(LN.H(28152));
            }
            // Divides by the prefix multiplier, applies QB.CH at H unless H is -1, then multiplies
            // back, so with the 0.001 entry 0.0042 is processed as 4.2.
            double h = OJ.H[K].H;
            return ((H == -1) ? (E / h) : QB.CH(E / h, H)) * h;
        }
        public static double P(double E, OJ.AJ H)
        {
            return OJ.P(E, OJ.E[H].K, H);
        }
        /// <summary>
        /// Each wrapper family from here on fixes one AJ unit. The one-argument form takes that
        /// unit's registered decimal count, and the others pass H, and K where present, through to
        /// I.
        /// </summary>
        public static string W(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.EX);
        }
        public static string W(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.EX);
        }
        public static string W(double? E)
        {
            return OJ.I(E, OJ.AJ.EX);
        }
        public static string SX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.K);
        }
        public static string SX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.K);
        }
        public static string SX(double? E)
        {
            return OJ.I(E, OJ.AJ.K);
        }
        public static string XX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.Q);
        }
        public static string XX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.Q);
        }
        public static string XX(double? E)
        {
            return OJ.I(E, OJ.AJ.Q);
        }
        public static string MX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.L);
        }
        public static string MX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.L);
        }
        public static string MX(double? E)
        {
            return OJ.I(E, OJ.AJ.L);
        }
        public static string EX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.T);
        }
        public static string EX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.T);
        }
        public static string EX(double? E)
        {
            return OJ.I(E, OJ.AJ.T);
        }
        public static string HX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.J);
        }
        public static string HX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.J);
        }
        public static string HX(double? E)
        {
            return OJ.I(E, OJ.AJ.J);
        }
        /// <summary>
        /// Each value is divided by 1000000 and formatted with J(double?), so 2500000 becomes 2.5;
        /// the texts then go with separator H to YV.J, and a fixed suffix is appended.
        /// </summary>
        public static string AX(IEnumerable<double> E, string H = "/")
        {
            return YV.J((IEnumerable)E.Select((double clock) => OJ.J(new double?(clock / 1000000.0))), H) + LN.H(28181);
        }
        /// <summary>
        /// The RationalFraction counterpart combines each value with 1000000 through
        /// RationalFraction.EX and renders it with DM(6, false) before YV.J.
        /// </summary>
        public static string AX(IEnumerable<RationalFraction> E, string H = "/")
        {
            return YV.J((IEnumerable)E.Select((RationalFraction clock) => RationalFraction.EX(clock, RationalFraction.GX(1000000.0)).DM(6, false)), H) + LN.H(28181);
        }
        public static string KX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.H);
        }
        public static string KX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.H);
        }
        public static string KX(double? E)
        {
            return OJ.I(E, OJ.AJ.H);
        }
        public static string YX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.W);
        }
        public static string YX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.W);
        }
        public static string YX(double? E)
        {
            return OJ.I(E, OJ.AJ.W);
        }
        public static string QX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.HX);
        }
        /// <summary>
        /// QX is the only wrapper family that also offers a fixed-prefix form.
        /// </summary>
        public static string QX(double? E, int H, OJ.TJ K)
        {
            return OJ.I(E, H, K, OJ.AJ.HX);
        }
        public static string QX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.HX);
        }
        public static string QX(double? E)
        {
            return OJ.I(E, OJ.AJ.HX);
        }
        public static string UX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.P);
        }
        public static string UX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.P);
        }
        public static string UX(double? E)
        {
            return OJ.I(E, OJ.AJ.P);
        }
        public static string LX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.I);
        }
        public static string LX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.I);
        }
        public static string LX(double? E)
        {
            return OJ.I(E, OJ.AJ.I);
        }
        public static string TX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.V);
        }
        public static string TX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.V);
        }
        public static string TX(double? E)
        {
            return OJ.I(E, OJ.AJ.V);
        }
        public static string JX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.F);
        }
        public static string JX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.F);
        }
        public static string JX(double? E)
        {
            return OJ.I(E, OJ.AJ.F);
        }
        public static string CX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.XX);
        }
        public static string CX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.XX);
        }
        public static string CX(double? E)
        {
            return OJ.I(E, OJ.AJ.XX);
        }
        public static string OX(RationalFraction E)
        {
            return OJ.OX(E, 3);
        }
        /// <summary>
        /// A value that RationalFraction.VX matches with null yields the same text as OJ.K; any
        /// other value is converted to double and formatted by OX(double?, H).
        /// </summary>
        public static string OX(RationalFraction E, int H)
        {
            if (RationalFraction.VX(E, null))
            {
                return LN.H(28190);
            }
            return OJ.OX(new double?((double)RationalFraction.ZX(E)), H);
        }
        public static string OX(RationalFraction E, int H, int K)
        {
            if (RationalFraction.VX(E, null))
            {
                return LN.H(28190);
            }
            return OJ.OX(new double?((double)RationalFraction.ZX(E)), H, K);
        }
        public static string OX(double? E)
        {
            return OJ.OX(E, 3);
        }
        /// <summary>
        /// -1 means 0 to 10 decimals; any other H is used as both the minimum and the maximum.
        /// </summary>
        public static string OX(double? E, int H)
        {
            if (H == -1)
            {
                return OJ.OX(E, 0, 10);
            }
            return OJ.OX(E, H, H);
        }
        /// <summary>
        /// K is both the maximum decimal count and the precision DX uses for its thresholds, where
        /// it is capped at 15. The scaled value is formatted with H to K decimals and followed by a
        /// separator and DX's unit text.
        /// </summary>
        public static string OX(double? E, int H, int K)
        {
            if (!E.HasValue)
            {
                return LN.H(28190);
            }
            OJ.CJ parts = OJ.DX(RationalFraction.GX(E.Value), K);
            return OJ.J(new double?((double)RationalFraction.ZX(parts.E)), H, K, LN.H(28190)) + LN.H(4733) + parts.H;
        }
        public static string VX(double? E)
        {
            return OJ.VX(E, 3);
        }
        public static string VX(double? E, int H)
        {
            if (H == -1)
            {
                return OJ.VX(E, 0, 10);
            }
            return OJ.VX(E, H, H);
        }
        /// <summary>
        /// Null gives the same text as OJ.K without the suffix, and NaN gives its own text; any
        /// other value is formatted by OX and followed by a fixed suffix.
        /// </summary>
        public static string VX(double? E, int H, int K)
        {
            if (!E.HasValue)
            {
                return LN.H(28190);
            }
            if (double.IsNaN(E.Value))
            {
                return LN.H(28197);
            }
            return OJ.OX(E, H, K) + LN.H(28216);
        }
        public static string BX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.U);
        }
        public static string BX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.U);
        }
        public static string BX(double? E)
        {
            return OJ.I(E, OJ.AJ.U);
        }
        public static string GX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.MX);
        }
        public static string GX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.MX);
        }
        public static string GX(double? E)
        {
            return OJ.I(E, OJ.AJ.MX);
        }
        public static string ZX(double? E, int H)
        {
            return OJ.I(E, H, OJ.AJ.AX);
        }
        public static string ZX(double? E, int H, int K)
        {
            return OJ.I(E, H, K, OJ.AJ.AX);
        }
        public static string ZX(double? E)
        {
            return OJ.I(E, OJ.AJ.AX);
        }
        /// <summary>
        /// Multiplies by 1e9 before formatting, with H as both the minimum and the maximum
        /// decimals, so 2.5e-9 becomes 2.5. Null gives OJ.K followed by the same suffix.
        /// </summary>
        public static string NX(double? E, int H)
        {
            if (!E.HasValue)
            {
                return OJ.K + LN.H(28221);
            }
            return OJ.J(new double?(E.Value * 1000000000.0), H, H) + LN.H(28221);
        }
        /// <summary>
        /// Splits a value into a scaled number and a unit text. Zero returns zero with the text
        /// AJ.SX is registered with. Otherwise the factors 100, 1e6, 1e9 and 1e12 are tried in
        /// turn: the first whose QB.CH result at H reaches 0.1 wins, and 1e12 is used when none
        /// does. The sign is found first and multiplied back onto the scaled value.
        /// </summary>
        public static OJ.CJ DX(RationalFraction E, int H)
        {
            if (RationalFraction.VX(E, RationalFraction.GX(0)))
            {
                return new OJ.CJ(RationalFraction.GX(0), LN.H(28228));
            }
            H = Math.Min(15, H);
            int sign = 1;
            if (RationalFraction.TX(E, 0.0))
            {
                sign = -1;
            }
            // The 100 step returns the text AJ.XX is registered with, and the 1e6 step returns the
            // same text as the zero case.
            RationalFraction scaled = RationalFraction.NX(RationalFraction.AX(E, RationalFraction.GX(100)));
            RationalFraction magnitude = RationalFraction.NX(E);
            if (QB.CH((double)RationalFraction.ZX(scaled), H) >= 0.1)
            {
                return new OJ.CJ(RationalFraction.AX(RationalFraction.GX(sign), scaled), LN.H(936));
            }
            scaled = RationalFraction.AX(magnitude, RationalFraction.GX(1000000.0));
            if (QB.CH((double)RationalFraction.ZX(scaled), H) >= 0.1)
            {
                return new OJ.CJ(RationalFraction.AX(RationalFraction.GX(sign), scaled), LN.H(28228));
            }
            scaled = RationalFraction.AX(magnitude, RationalFraction.GX(1000000000.0));
            if (QB.CH((double)RationalFraction.ZX(scaled), H) >= 0.1)
            {
                return new OJ.CJ(RationalFraction.AX(RationalFraction.GX(sign), scaled), LN.H(28235));
            }
            scaled = RationalFraction.AX(magnitude, RationalFraction.GX(1000000000000.0));
            return new OJ.CJ(RationalFraction.AX(RationalFraction.GX(sign), scaled), LN.H(28242));
        }
        private static bool IsDisplayable(double? E, OJ.AJ H)
        {
            return E.HasValue && !double.IsNaN(E.GetValueOrDefault()) && !double.IsInfinity(E.GetValueOrDefault()) && OJ.E[H].H(E.Value);
        }
    }
}
