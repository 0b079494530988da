using System;

namespace A {
    /// <summary>
    /// All the information and functions needed to validate data to be entered into the MIB.
    /// </summary>
    public class MibEntryValidator
    {
        private A.RJ ranges;
        /// <summary>
        /// The default constructor
        /// </summary>
        /// <param name="Ranges">The ranges to which any entry must conform.  If you supply "NULL," then everything will be allowed.</param>
        public MibEntryValidator(A.RJ Ranges = null) {
            this.Ranges = Ranges; 
        } // constructor

       /// <summary>
       /// Any stipulations about the entry...range, options, etc.
       /// </summary>
        public A.RJ Ranges {
            get {
                return ranges;
            }
            set {
                ranges = value;
            }
        }

        /// <summary>
        /// Return an object which tells us if the string sent is valid based on the Ranges property.
        /// Note!  Any err propagates from BasicTypeEx.HexStringToBytes, returned via the Err_Msg property.
        /// </summary>
        /// <param name="Str"></param>
        /// <returns>Returns valid = false if anything goes wrong.  Returns the byte[] converted from input, if valid, in Val.</returns>
        public BJ H(string Str) {
            try {
                // The string is converted first, then checked by the byte[] overload; any
                // exception thrown while converting becomes a failed result carrying its message.
                return H(BasicTypeEx.HexStringToBytes(Str, true, false));
            } catch(Exception e) {
                return BJ.Q(e.Message);
            } // catch
        } // function

        /// <summary>
        /// Does all the validation work.
        /// </summary>
        /// <param name="Data">The byte[] to test for validity.</param>
        /// <returns></returns>
        public BJ H(byte[] Data) {

            // A null array is treated as length zero for the length checks, but is still passed on
            // as null to BasicTypeEx.ToUInt64 and to the result.
            int len = Data == null ? 0 : Data.Length;
            // no ranges, everything is allowed
            if(Ranges == null) {
                return BJ.U(Data);
            } // if
            // ranges
            if(Ranges.K != 0 && Ranges.Q != 0) {
                if(len < Ranges.K || len > Ranges.Q) {
                    string msg;
                    if(Ranges.K == Ranges.Q) {
                        msg = LN.H(28844) + TextFunctions.Pluralize(Ranges.K, LN.H(8767), true);
                    } else {
                        msg = LN.H(28875) + TextFunctions.Pluralize(Ranges.K, LN.H(8767), true) + LN.H(24200) + TextFunctions.Pluralize(Ranges.Q, LN.H(8767), true);
                    } // else
                    return BJ.Q(msg);
                } // if
            } // if
            // min
            if(Ranges.K != 0 && len < Ranges.K) {
                return BJ.Q(LN.H(28922) + TextFunctions.Pluralize(Ranges.K, LN.H(8767), true));
            } // if
            // max
            if(Ranges.Q != 0) {
                if(len > Ranges.Q) {
                    return BJ.Q(LN.H(28971) + TextFunctions.Pluralize(Ranges.Q, LN.H(8767), true));
                } // if
            } // if
            // numeric
            if(Ranges.E != 0 || Ranges.H != 0) {
                // More than 8 bytes cannot fit in a ulong, so longer data is rejected before it is
                // converted.
                if(len > 8) {
                    return BJ.Q(LN.H(29028));
                }

                ulong value = BasicTypeEx.ToUInt64(Data);
                // Because only one numeric bound may be set, a zero H leaves the maximum
                // unbounded.
                if((Ranges.H != 0 && value > Ranges.H) || value < Ranges.E) {
                    return BJ.Q(LN.H(29099) + Ranges.E.ToString() + LN.H(24200) + Ranges.H.ToString());
                }
            } // if
            // Reaching this point means every configured limit passed; the original array is
            // returned as the validated value.
            return BJ.U(Data);
        } // function

        /// <summary>
        /// The result of a validation.
        /// </summary>
        public class BJ
        {
            /// <summary>
            /// Is the args valid?
            /// </summary>
            public bool E;
            /// <summary>
            /// Any err message.
            /// </summary>
            public string H;
            /// <summary>
            /// The validated bytes.
            /// </summary>
            public byte[] K; 

            /// <summary>
            /// The only constructor
            /// </summary>
            public BJ() {
            } // constructor

            /// <summary>
            /// Export a typical err value...
            /// </summary>
            /// <param name="Msg">The err message to save.</param>
            /// <returns></returns>
            public static BJ Q(string Msg) {
                // A failed result always has E false and leaves K null, so callers must test E
                // before they read K.
                return new BJ { E = false, H = Msg };
            } // function

            /// <summary>
            /// Export a typical successful ans...
            /// </summary>
            /// <param name="Val">The validated arg.</param>
            /// <returns></returns>
            public static BJ U(byte[] Val) {
                // A successful result leaves H null.
                return new BJ { E = true, K = Val };
            } // function


        }
    } // class
} // A
