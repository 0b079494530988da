using System;
using System.Collections;
using System.Globalization;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Misc;

namespace A {
    // Evaluates a string expression
    public class ExpressionEvaluator : IExpressionPart {
        /// <summary>
        /// Variable table keyed by name. Variable tokens and nested parts hold this same Hashtable,
        /// so entries added or removed later are seen at their next evaluation.
        /// </summary>
        internal Hashtable U = new Hashtable ();
        private bool flag;
        private bool parsed;
        /// <summary>
        /// Delegate chain behind event T. ParseToken copies it into nested parts when they are
        /// created.
        /// </summary>
        private StatusEventHandler handlers;
        private ArrayList tokens = new ArrayList ();
        private string expression = "";
        /// <summary>
        /// Per-instance counter for YX names, starting at 1 and incremented on every call.
        /// </summary>
        private int nextVariableNumber = 1;

        public ExpressionEvaluator (bool E = false) {
            this.flag = E;
        }

        public ExpressionEvaluator (string E, bool H = false): this (H) {
            this.I = E;
        }

        public string I {
            get {
                return this.expression;
            }
            // Trim throws on a null value. Clearing parsed and tokens forces the next P call to
            // tokenize the new text.
            set {
                this.expression = value.Trim ();
                this.parsed = false;
                this.tokens.Clear ();
            }
        }

        public object P () {
            // Empty text is never tokenized and yields a boxed int 0.
            if ((this.I ?? "") == "") return 0;
            return this.Evaluate ();
        }

        public bool XX () {
            return Convert.ToBoolean (P (), CultureInfo.CurrentCulture);
        }

        /// <summary>
        /// Unboxing cast, so the boxed result must be exactly an int; for example, a lone hex
        /// constant gives one.
        /// </summary>
        public int MX () {
            return (int) P ();
        }

        public double EX () {
            return (double) P ();
        }

        public long HX () {
            return (long) P ();
        }

        public RationalFraction AX () {
            return (RationalFraction) P ();
        }

        public static object P (string E) {
            var a = new ExpressionEvaluator (E);
            return a.P ();
        }

        /// <summary>
        /// The handler is subscribed before P runs, so nested parts built during tokenizing receive
        /// it.
        /// </summary>
        public static object P (string E, StatusEventHandler H) {
            ExpressionEvaluator evaluator = new ExpressionEvaluator (E);
            evaluator.T += H;
            return evaluator.P ();
        }

        /// <summary>
        /// Hashtable.Add throws on an existing key, so QX removes any earlier entry first and KX
        /// acts as add-or-replace.
        /// </summary>
        public void KX (string E, object H) {
            this.QX (E);
            this.U.Add (E, H);
        }

        /// <summary>
        /// Registers the value under a fresh generated name and returns that name wrapped in two
        /// table strings, ready to be placed in expression text; the instance counter keeps names
        /// unique.
        /// </summary>
        public string YX (object E) {
            string name;
            name = LN.H (405) + this.nextVariableNumber + LN.H (418);
            this.nextVariableNumber++;
            this.KX (name, E);
            return LN.H (423) + name + LN.H (428);
        }

        public void QX (string E) {
            if (this.U.ContainsKey (E)) this.U.Remove (E);
        }

        public override string ToString () {
            return LN.H (431) + this.I + LN.H (428);
        }

        /// <summary>
        /// W runs before tokenizing and SX after it, both only when no cached tokens exist.
        /// Calculate runs on every call.
        /// </summary>
        private object Evaluate () {
            if (! this.parsed) {
                this.W ();
                int position = 0;
                while (position < this.I.Length) position = this.ParseToken (position);
                this.SX ();
            }
            this.parsed = true;
            return this.Calculate ();
        }

        /// <summary>
        /// Hook for subclasses, called just before tokenizing; SX is its counterpart after
        /// tokenizing.
        /// </summary>
        protected virtual void W () {}

        protected virtual void SX () {}

        /// <summary>
        /// Reads one token starting at start, appends it to tokens, and returns the position after
        /// it.
        /// </summary>
        private int ParseToken (int start) {
            Match best = null;
            int next = start;
            object token = null;
            // A match of ExpressionTokenPatterns.QX at the current position is consumed without adding a token.
            Match match = ExpressionTokenPatterns.QX.Match (this.I, start);
            // A match found later in the text is ignored here; only a match beginning exactly at
            // start is skipped.
            if (match.Success) {
                if (match.Index == start) return start + match.Length;
            }
            // Matches of ExpressionTokenPatterns.MX and ExpressionTokenPatterns.EX carry no token; when the matched text passes the bracket
            // test below, a sub-expression is built instead.
            match = ExpressionTokenPatterns.MX.Match (this.I, start);
            if (match.Success) best = match;
            // Each later pattern is tried only while no match begins exactly at start, and it
            // replaces best only if it begins earlier. For example, if MX matches at start+3 and
            // HX matches at start, HX becomes best and no later pattern is tried.
            if (best is null || best.Index > start) {
                match = ExpressionTokenPatterns.EX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) best = match;
                }
            }
            if (best is null || best.Index > start) {
                match = ExpressionTokenPatterns.HX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // The name comes from a capture group, and the token keeps a reference to
                        // the live table U rather than a value.
                        token = new Variable (match.Groups[LN.H (434)].Value, this.U);
                    }
                }
            }
            if (best is null || best.Index > start) {
                // unary operator
                match = ExpressionTokenPatterns.SX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        token = new UnaryOperator (match.Value);
                    }
                }
            }
            if (best is null || best.Index > start) {
                // hex integer
                match = ExpressionTokenPatterns.P.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // Convert.ToInt32 with base 16 reads the digits as a 32-bit
                        // two's-complement value, so eight digits with the top bit set produce a
                        // negative number.
                        token = Convert.ToInt32 (match.Value, 16); // hex integer
                    }
                }
            }
            if (best is null || best.Index > start) {
                // boolean
                match = ExpressionTokenPatterns.W.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // bool.Parse ignores case and surrounding white space.
                        token = bool.Parse (match.Value); // boolean
                    }
                }
            }
            if (best is null || best.Index > start) {
                // datetime
                match = ExpressionTokenPatterns.AX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // Parsing follows the current culture, so the same text can give different
                        // dates on different machines.
                        token = Convert.ToDateTime (match.Groups[LN.H (451)].Value, CultureInfo.CurrentCulture); // datetime
                    }
                }
            }
            if (best is null || best.Index > start) {
                // timespan
                match = ExpressionTokenPatterns.KX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // The five integers feed TimeSpan's constructor as days, hours, minutes,
                        // seconds and milliseconds; three of the groups are prefixed with table
                        // string 472 before parsing.
                        token = new TimeSpan (int.Parse (LN.H (472) + match.Groups[LN.H (475)].Value), int.Parse (match.Groups[LN.H (484)].Value), int.Parse (match.Groups[LN.H (495)].Value), int.Parse (LN.H (472) + match.Groups[LN.H (510)].Value), int.Parse (LN.H (472) + match.Groups[LN.H (525)].Value));
                    }
                }
            }
            if (best is null || best.Index > start) {
                match = ExpressionTokenPatterns.I.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        while (match.Success && (match.Value ?? "") == "") match = match.NextMatch ();
                        if (match.Success) {
                            best = match;
                            token = new RationalFraction (match.Value);
                        }
                    }
                }
            }
            if (best is null || best.Index > start) {
                match = ExpressionTokenPatterns.YX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        // String constant taken from a capture group, with each occurrence of one
                        // table string replaced by another.
                        token = match.Groups[LN.H (550)].Value.Replace (LN.H (563), LN.H (568));
                    }
                }
            }
            if (best is null || best.Index > start) {
                // binary operator
                match = ExpressionTokenPatterns.XX.Match (this.I, start);
                if (match.Success) {
                    if (best is null || match.Index < best.Index) {
                        best = match;
                        token = new BinaryOperator (match.Value);
                    }
                }
            }
            // No pattern matched anywhere from start to the end of the text.
            if (best == null) throw new ArgumentException (LN.H (571) + this.I + LN.H (640));
            // The text between start and the earliest match is unrecognised and is reported
            // trimmed.
            if (best.Index != start) throw new ArgumentException (LN.H (645) + this.I.Substring (start, best.Index - start).Trim () + LN.H (706));
            if (best.Value == LN.H (431) || best.Value.StartsWith (LN.H (709))) {
                // parenthesized or braced expression
                next = best.Index + best.Length; // skip
                // The opening match is already consumed, so depth starts at 1. Only ')' and '('
                // outside double quotes change it, and the loop stops just past the ')' that
                // brings it to 0.
                int depth = 1;
                bool inQuotes = false;
                while (depth > 0) {
                    if (next >= this.I.Length) throw new ArgumentException (LN.H (712) + (inQuotes ? LN.H (568) : LN.H (428)) + LN.H (729));
                    if (! inQuotes) {
                        if (this.I[next] == ')') depth--;
                    }
                    if (! inQuotes) {
                        if (this.I[next] == '(') depth++;
                    }
                    // A quote preceded by a backslash is skipped without toggling inQuotes. The
                    // next != 0 check keeps the lookbehind inside the string.
                    if (this.I[next] == '\"') {
                        if (next != 0) {
                            if (this.I[next - 1] == '\\') {
                                next++;
                                continue;
                            }
                        }
                        inQuotes = ! inQuotes;
                    }
                    next++;
                }
                if (best.Value == LN.H (431)) {
                    // The substring drops the first and last character of the bracketed span. For
                    // example, if best is one character at index 0 and the closing ')' is at index
                    // 4, next ends at 5, giving Substring(1, 3).
                    var D = new ExpressionEvaluator (this.I.Substring (best.Index + 1, next - best.Index - 2));
                    // Copies the handlers present now; subscriptions added to T later do not reach
                    // this nested part.
                    if (this.handlers != null) D.T += this.handlers;
                    D.U = this.U; // include variables
                    this.tokens.Add (D);
                } else {
                    var D = new FunctionCall (this.I.Substring (best.Index, next - best.Index));
                    if (this.handlers != null) D.T += this.handlers;
                    D.U = this.U; // include variables
                    this.tokens.Add (D);
                }
            } else {
                next = best.Index + best.Length; // skip
                this.tokens.Add (token); // add a constant
            }
            return next;
        }

        private object Calculate () {
            // Works on a copy, so the cached tokens survive for the next evaluation.
            var items = (ArrayList) this.tokens.Clone ();
            // Each unary operator is replaced by its result on the item after it, and that item is
            // removed, leaving operands at even positions and binary operators at odd ones.
            for (int E = 0; E < items.Count; E++)
                if (items[E] is UnaryOperator) {
                    items[E] = ApplyUnary ((UnaryOperator) items[E], items[E+1]);
                    items.RemoveAt (E+1);
                }
            // Built after unary folding from the same BinaryOperator instances that remain in
            // items.
            var queue = new OperatorQueue (items);
            // Check for missing operators
            var errors = "";
            // A non-operator at an odd position is recorded as a pair of neighbours in format 854,
            // with string items quoted using table string 568. An operator in the last position
            // throws at once.
            for (int E = 1; E < items.Count; E += 2)
                if (! (items[E] is BinaryOperator)) {
                    errors += string.Format (LN.H (854), items[E-1] is string ? LN.H (568) + items[E-1] + LN.H (568) : items[E-1], items[E] is string ? LN.H (568) + items[E] + LN.H (568) : items[E]);
                    E--;
                } else if ((E+1) == items.Count) {
                    throw new ArgumentException (LN.H (758) + items[E].ToString () + LN.H (851));
                }
            if (errors != "") throw new ArgumentException (LN.H (879) + errors);
            // The queue yields the lowest rank first and returns null when empty, which ends the
            // loop.
            for (BinaryOperator op = queue.K (); op != null; op = queue.K ()) {
                // BinaryOperator does not override Equals, so IndexOf finds this exact instance even when the
                // same symbol repeats.
                int index = items.IndexOf (op);
                object value = this.ApplyOperator ((BinaryOperator) items[index], items[index-1], items[index+1]);
                // The result overwrites the left operand. For example, with [2, a, 3, b, 4] where
                // b ranks lower than a, b runs first, giving [2, a, r]; then a combines 2 and r.
                items[index-1] = value;
                items.RemoveAt (index); // remove it and the following operand
                items.RemoveAt (index);
            }
            object result = null;
            // A single remaining part, such as a lone nested expression or variable, is evaluated
            // here; a constant is returned unchanged.
            if (items[0] is IExpressionPart) result = ((IExpressionPart)(items[0])).P ();
            else result = items[0];
            return result;
        }

        /// <summary>
        /// Lower ranks are applied first, so rank 0 binds tightest. Unknown symbols throw, and
        /// because BinaryOperator calls this in its constructor, that happens while tokenizing.
        /// </summary>
        private static int GetPrecedence (string symbol) {
            if (symbol == LN.H (930) || symbol == LN.H (933) || symbol == LN.H (936)) return 0;
            if (symbol == LN.H (939) || symbol == LN.H (942)) return 1;
            if (symbol == LN.H (945) || symbol == LN.H (950)) return 2;
            if (symbol == LN.H (955) || symbol == LN.H (958) || symbol == LN.H (963) || symbol == LN.H (966)) return 3;
            if (symbol == LN.H (971) || symbol == LN.H (976) || symbol == LN.H (979)) return 4;
            if (symbol == LN.H (984)) return 5;
            if (symbol == LN.H (987)) return 6;
            if (symbol == LN.H (990)) return 7;
            if (symbol == LN.H (993)) return 8;
            if (symbol == LN.H (998)) return 9;
            // unknown operator
            throw new ArgumentException (LN.H (1003) + symbol + LN.H (1022));
        }

        /// <summary>
        /// Nested parts and variables are evaluated only here, at the point of use, and both
        /// operands are converted to RationalFraction. A symbol with no branch falls through to the
        /// throw, so it is rejected during calculation rather than during tokenizing.
        /// </summary>
        private object ApplyOperator (BinaryOperator op, object left, object right) {
            var a = left as IExpressionPart;
            if (! (a is null)) left = a.P ();
            a = right as IExpressionPart;
            if (! (a is null)) right = a.P ();
            var first = new RationalFraction (left);
            var second = new RationalFraction (right);
            string symbol = op.K;
            if (symbol == LN.H (930)) return RationalFraction.AX (first, second);
            if (symbol == LN.H (933)) return RationalFraction.EX (first, second);
            if (symbol == LN.H (936)) return RationalFraction.HX (first, second);
            if (symbol == LN.H (939)) return RationalFraction.KX (first, second);
            if (symbol == LN.H (942)) return RationalFraction.YX (first, second);
            if (symbol == LN.H (955)) return RationalFraction.TX (first, second);
            if (symbol == LN.H (958)) return RationalFraction.JX (first, second);
            if (symbol == LN.H (963)) return RationalFraction.OX (first, second);
            if (symbol == LN.H (966)) return RationalFraction.CX (first, second);
            if (symbol == LN.H (971) || symbol == LN.H (976)) return RationalFraction.VX (first, second);
            if (symbol == LN.H (979)) return RationalFraction.BX (first, second);
            if (symbol == LN.H (987)) return RationalFraction.AM (first, second);
            throw new ArgumentException (LN.H (1047) + op.K + LN.H (706));
        }

        /// <summary>
        /// The two unary symbols use the same table entries as the rank-1 binary symbols; the first
        /// returns the converted operand unchanged.
        /// </summary>
        private static object ApplyUnary (UnaryOperator op, object operand) {
            var _ = operand as IExpressionPart;
            if (! (_ is null)) operand = _.P ();
            var value = new RationalFraction (operand);
            string symbol = op.H;
            if (symbol == LN.H (939)) return value;
            if (symbol == LN.H (942)) return RationalFraction.QX (value);
            throw new ArgumentException (LN.H (1092) + op.H + LN.H (1022));
        }

        public event StatusEventHandler T {
            // Lock-free update: the combined delegate is stored only if handlers has not changed
            // since it was read, otherwise the loop retries with the newer value.
            add {
                StatusEventHandler expected;
                var current = this.handlers;
                do {
                    expected = current;
                    var combined = (StatusEventHandler) Delegate.Combine (expected, value);
                    current = System.Threading.Interlocked.CompareExchange (ref this.handlers, combined, expected);
                } while (! (object.ReferenceEquals (current, expected)));
            }
            remove {
                StatusEventHandler expected;
                var current = this.handlers;
                do {
                    expected = current;
                    var reduced = (StatusEventHandler) Delegate.Remove (expected, value);
                    current = System.Threading.Interlocked.CompareExchange (ref this.handlers, reduced, expected);
                } while (! (object.ReferenceEquals (current, expected)));
            }
        }

        /// <summary>
        /// Holds an immutable symbol and its rank. Calculate finds each one by reference identity
        /// in the item list.
        /// </summary>
        internal class BinaryOperator {
            private string symbol;
            private int precedence;

            public BinaryOperator (string E) {
                this.symbol = E;
                this.precedence = GetPrecedence (E);
            }

            public string K {
                get {
                    return this.symbol;
                }
            }

            public int Q {
                get {
                    return this.precedence;
                }
            }

            public override string ToString () {
                return this.K;
            }
        }

        /// <summary>
        /// Keeps operators in ascending rank, with equal ranks held in input order so they apply
        /// left to right.
        /// </summary>
        internal class OperatorQueue {
            private ArrayList items = new ArrayList ();

            public OperatorQueue (ArrayList E) {
                // Items that are not BinaryOperator become null here and are ignored by H.
                foreach (var _ in E) this.H(_ as BinaryOperator);
            }

            /// <summary>
            /// Inserts before the first entry with a strictly higher rank. For example, adding
            /// ranks 1, 0, 1 gives [1], then [0, 1], then [0, 1, 1], with the second rank-1
            /// operator placed after the first.
            /// </summary>
            public void H (BinaryOperator E) {
                if (E is null) return;
                bool a = false;
                int i = 0;
                while (i < this.items.Count && ! a) {
                    if (((BinaryOperator)this.items[i]).Q > E.Q) {
                        this.items.Insert (i, E);
                        a = true;
                    }
                    i++;
                }
                if (! a) this.items.Add (E);
            }

            /// <summary>
            /// Removes and returns the front entry, or returns null when the queue is empty.
            /// </summary>
            public BinaryOperator K () {
                if (this.items.Count == 0) return null;
                var _ = (BinaryOperator)this.items[0];
                this.items.RemoveAt (0);
                return _;
            }

            public int Q {
                get {
                    return this.items.Count;
                }
            }
        }

        internal class UnaryOperator {
            private string symbol;

            public UnaryOperator (string E) {
                this.symbol = E;
            }

            public string H {
                get {
                    return this.symbol;
                }
            }
        }

        /// <summary>
        /// Named reference into the shared variable table, resolved each time P is called.
        /// </summary>
        internal class Variable : IExpressionPart {
            private string name;
            private Hashtable variables;

            internal Variable (string E, Hashtable H) {
                this.name = E;
                this.variables = H;
            }

            public string I {
                get {
                    return this.name;
                }
                set {
                    this.name = value;
                }
            }

            /// <summary>
            /// The Hashtable indexer returns null for a name that is not in the table.
            /// </summary>
            public object P () {
                return this.variables[this.name];
            }
        }
    }
}
