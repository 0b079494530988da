/*
 * Builds instrument driver objects from Com.ValmeRix.Timing.Instrument and opens each one before
 * returning it, so a caller gets a ready object from a single call. Most instrument kinds get
 * three overloads. The string form opens over CommunicationType.COM. The int form opens over
 * CommunicationType.VISA. The parameterless form opens with an empty string address and always
 * sets Ignore to true. The public static flag WZ is the only shared state: the string, int and
 * nullable-int openers copy its current value into the new object's Ignore. A few openers take a
 * nullable int and leave CommType unassigned, and the last method never calls Open and calls
 * Init_Hardware instead.
 */
using Com.ValmeRix.Timing.Instrument;

namespace A
{
    /// <summary>
    /// Has no instance members, so the flag and every opener are reached as TMK.member from
    /// anywhere in the program. No method here stores the object it creates, so each call builds a
    /// new object that this class keeps no reference to. Each opener is written out in full on one
    /// line rather than sharing a helper. A change to how one family is configured or opened has to
    /// be copied by hand into all its overloads, and into other families, for them to stay alike.
    /// </summary>
    public static class TMK // Tools Instrument Makers
    {
        /// <summary>
        /// Read by the string, int and nullable-int openers at the moment they run, not captured
        /// once. For example, setting it to true and then calling RZ(7) gives that multimeter
        /// Ignore true. Setting it back to false afterwards does not change that object, because
        /// the bool was copied into the object when it was built. Parameterless openers do not read
        /// it; they assign true. As a static bool field it starts as false, so openers copy false
        /// until some caller sets it.
        /// </summary>
        public static bool WZ; // Ignore All Instruments

        /// <summary>
        /// Parameterless form: builds the DCA_86100A model and sets Ignore to true whatever TMK.WZ
        /// holds. It picks COM and opens with an empty address. Every other no-argument opener
        /// below except QA uses the same pattern, so a caller can get an object of the right type
        /// without naming an address. The object initializer finishes before Open runs, so Ignore
        /// and CommType are already assigned when Open is reached.
        /// </summary>
        [PCK] public static KeysightSamplingScope     ZZ() { var i = new KeysightSamplingScope(InstrumentModel.DCA_86100A)                 { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        /// <summary>
        /// The parameter is named WZ like the static field and hides it inside this method, which
        /// is why the field must be written TMK.WZ. An unqualified WZ here means the address
        /// string. Trace: with TMK.WZ false, ZZ(s) builds a DCA_86100A scope with Ignore false and
        /// CommType COM, then calls Open(s, -99, true). A literal null binds to this overload
        /// rather than the int one, because int cannot hold null.
        /// </summary>
        [PCK] public static KeysightSamplingScope     ZZ(string WZ)                                                                        { var i = new KeysightSamplingScope(InstrumentModel.DCA_86100A)                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Int form: same model, but CommType is VISA and the int goes to an int-taking Open.
        /// Trace: with TMK.WZ true, ZZ(5) builds the scope with Ignore true and VISA, then calls
        /// Open(5, -99, true). The second and third Open arguments are the same in every Open call
        /// in this class, so openers differ only in the address and in what the initializer
        /// assigns.
        /// </summary>
        [PCK] public static KeysightSamplingScope     ZZ(int    WZ)                                                                        { var i = new KeysightSamplingScope(InstrumentModel.DCA_86100A)                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Same three-overload scheme and same KeysightSamplingScope type as ZZ. Only the model
        /// value changes, to DCAV_86100A, so choosing ZZ or AZ decides which model the constructor
        /// receives, not which class the caller gets back.
        /// </summary>
        [PCK] public static KeysightSamplingScope     AZ() { var i = new KeysightSamplingScope(InstrumentModel.DCAV_86100A)                { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static KeysightSamplingScope     AZ(string WZ)                                                                        { var i = new KeysightSamplingScope(InstrumentModel.DCAV_86100A)                { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static KeysightSamplingScope     AZ(int    WZ)                                                                        { var i = new KeysightSamplingScope(InstrumentModel.DCAV_86100A)                { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// FZ, KZ and LZ all return AgilentRealTimeScope and differ only in the model passed to its
        /// constructor. Callers that hold the result as AgilentRealTimeScope can swap one of these
        /// openers for another without changing their own types.
        /// </summary>
        [PCK] public static AgilentRealTimeScope      FZ() { var i = new AgilentRealTimeScope(InstrumentModel.Scope_DCA_54750A)            { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      FZ(string WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_DCA_54750A)            { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      FZ(int    WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_DCA_54750A)            { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Trace: with TMK.WZ false, KZ() still yields Ignore true, because parameterless openers
        /// assign the literal true. KZ(n) for an int n yields Ignore false with VISA, so the flag
        /// and the overload chosen together decide Ignore.
        /// </summary>
        [PCK] public static AgilentRealTimeScope      KZ() { var i = new AgilentRealTimeScope(InstrumentModel.Scope_54850)                 { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      KZ(string WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_54850)                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      KZ(int    WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_54850)                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Scope_86100 goes to AgilentRealTimeScope here, while ZZ and AZ pair DA-prefixed 86100A
        /// models with KeysightSamplingScope. The class and the model value are both written into
        /// each method body and are not derived from each other, so each method fixes the pairing
        /// on its own.
        /// </summary>
        [PCK] public static AgilentRealTimeScope      LZ() { var i = new AgilentRealTimeScope(InstrumentModel.Scope_86100)                 { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      LZ(string WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_86100)                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentRealTimeScope      LZ(int    WZ)                                                                        { var i = new AgilentRealTimeScope(InstrumentModel.Scope_86100)                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// OZ, GZ and BZ all return AgilentFrequencyCounter with different model values. Which
        /// model a caller gets depends only on which method name it calls.
        /// </summary>
        [PCK] public static AgilentFrequencyCounter   OZ() { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53151A)           { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   OZ(string WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53151A)           { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   OZ(int    WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53151A)           { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Trace: TMK.WZ true and GZ(s) give a Counter_53131A object with Ignore true and COM,
        /// opened with s. The same flag with GZ(n) gives Ignore true and VISA, opened with n.
        /// </summary>
        [PCK] public static AgilentFrequencyCounter   GZ() { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53131A)           { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   GZ(string WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53131A)           { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   GZ(int    WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53131A)           { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   BZ() { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53132A)           { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   BZ(string WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53132A)           { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentFrequencyCounter   BZ(int    WZ)                                                                        { var i = new AgilentFrequencyCounter(InstrumentModel.Counter_53132A)           { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// RZ and YZ apply the same scheme to AgilentMultimeter with the 34401A and 34410A model
        /// values. The returned type is the same for both, so code using the result needs no change
        /// when switching between them.
        /// </summary>
        [PCK] public static AgilentMultimeter         RZ() { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34401A)              { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentMultimeter         RZ(string WZ)                                                                        { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34401A)              { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentMultimeter         RZ(int    WZ)                                                                        { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34401A)              { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentMultimeter         YZ() { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34410A)              { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static AgilentMultimeter         YZ(string WZ)                                                                        { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34410A)              { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static AgilentMultimeter         YZ(int    WZ)                                                                        { var i = new AgilentMultimeter(InstrumentModel.Multimeter_34410A)              { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// From IZ through NZ every opener returns PowerSupplyChannel, each fixed to one
        /// InstrumentModel value. Callers that only need a PowerSupplyChannel can switch openers
        /// without changing their own types.
        /// </summary>
        [PCK] public static PowerSupplyChannel        IZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3631A)     { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        IZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3631A)     { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        IZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3631A)     { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// DZ, QZ and SZ repeat IZ's body with a different model value. Nothing here checks the
        /// address against the model, so a string or int that belongs to another instrument is
        /// passed to Open unchanged.
        /// </summary>
        [PCK] public static PowerSupplyChannel        DZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3646A)     { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        DZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3646A)     { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        DZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3646A)     { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        QZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3647A)     { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        QZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3647A)     { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        QZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3647A)     { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        SZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3648A)     { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        SZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3648A)     { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        SZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_E3648A)     { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Model names switch to the PowerSupplyChannel_Keysight_ prefix from JZ onward, but
        /// construction and opening stay the same. Nothing in this class treats those models
        /// differently from the ones above.
        /// </summary>
        [PCK] public static PowerSupplyChannel        JZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36312A) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        JZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36312A) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        JZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36312A) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        EZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36313A) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        EZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36313A) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        EZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36313A) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// HZ passes PowerSupplyChannel_Keysight_E36300, which names no single suffix unlike its
        /// neighbours. It is still just one more constructor argument, and the method body matches
        /// the other power-supply openers in every other respect.
        /// </summary>
        [PCK] public static PowerSupplyChannel        HZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36300)  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        HZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36300)  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        HZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36300)  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        CZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36311A) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        CZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36311A) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        CZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36311A) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        MZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36314A) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        MZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36314A) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        MZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36314A) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// UZ, PZ and XZ pass the E36103A, E36102B and E36101B model values. As with the other
        /// families, the int overload is the only one of the three that selects VISA.
        /// </summary>
        [PCK] public static PowerSupplyChannel        UZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36103A) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        UZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36103A) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        UZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36103A) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        PZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36102B) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        PZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36102B) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        PZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36102B) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        XZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36101B) { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        XZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36101B) { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        XZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_E36101B) { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// VZ builds the N6705C model as a PowerSupplyChannel, while DA further down builds the
        /// separate EKeysightN6705C class. The two paths produce objects of different types and are
        /// not linked in this class.
        /// </summary>
        [PCK] public static PowerSupplyChannel        VZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6705C)  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        VZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6705C)  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        VZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6705C)  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        NZ() { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6749A)  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static PowerSupplyChannel        NZ(string WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6749A)  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static PowerSupplyChannel        NZ(int    WZ)                                                                        { var i = new PowerSupplyChannel(InstrumentModel.PowerSupplyChannel_Keysight_N6749A)  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// From WA onward the driver classes take no constructor argument. Each method differs from
        /// its siblings only in the type it creates, so the instrument kind is fixed by that type
        /// rather than by an InstrumentModel value.
        /// </summary>
        [PCK] public static EAgilent81134A            WA() { var i = new EAgilent81134A()                                                  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EAgilent81134A            WA(string WZ)                                                                        { var i = new EAgilent81134A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilent81134A            WA(int    WZ)                                                                        { var i = new EAgilent81134A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// ZA and AA follow WA's pattern. Each of them reads TMK.WZ only in its string and int
        /// forms, and never in the parameterless one.
        /// </summary>
        [PCK] public static EAgilentE4440A            ZA() { var i = new EAgilentE4440A()                                                  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EAgilentE4440A            ZA(string WZ)                                                                        { var i = new EAgilentE4440A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilentE4440A            ZA(int    WZ)                                                                        { var i = new EAgilentE4440A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilentE5052B            AA() { var i = new EAgilentE5052B()                                                  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EAgilentE5052B            AA(string WZ)                                                                        { var i = new EAgilentE5052B()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilentE5052B            AA(int    WZ)                                                                        { var i = new EAgilentE5052B()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// FA builds EKeithleyS46 the same way. The int overload passes the number straight to Open
        /// with VISA, with no range check in this method, so zero or negative values reach Open as
        /// given.
        /// </summary>
        [PCK] public static EKeithleyS46              FA() { var i = new EKeithleyS46()                                                    { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EKeithleyS46              FA(string WZ)                                                                        { var i = new EKeithleyS46()                                                    { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EKeithleyS46              FA(int    WZ)                                                                        { var i = new EKeithleyS46()                                                    { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// KA and LA repeat the pattern for EKeysight33622A and EKeysightB2962A.
        /// </summary>
        [PCK] public static EKeysight33622A           KA() { var i = new EKeysight33622A()                                                 { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EKeysight33622A           KA(string WZ)                                                                        { var i = new EKeysight33622A()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EKeysight33622A           KA(int    WZ)                                                                        { var i = new EKeysight33622A()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EKeysightB2962A           LA() { var i = new EKeysightB2962A()                                                 { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EKeysightB2962A           LA(string WZ)                                                                        { var i = new EKeysightB2962A()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EKeysightB2962A           LA(int    WZ)                                                                        { var i = new EKeysightB2962A()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// OA, GA and BA complete the three-overload openers. Trace: TMK.WZ false and BA(s) give an
        /// EAgilent33250A with Ignore false and COM, opened with s.
        /// </summary>
        [PCK] public static ERSSMA100A                OA() { var i = new ERSSMA100A()                                                      { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static ERSSMA100A                OA(string WZ)                                                                        { var i = new ERSSMA100A()                                                      { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static ERSSMA100A                OA(int    WZ)                                                                        { var i = new ERSSMA100A()                                                      { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EStanfordCG635            GA() { var i = new EStanfordCG635()                                                  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EStanfordCG635            GA(string WZ)                                                                        { var i = new EStanfordCG635()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EStanfordCG635            GA(int    WZ)                                                                        { var i = new EStanfordCG635()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilent33250A            BA() { var i = new EAgilent33250A()                                                  { Ignore = true, CommType = CommunicationType.COM,    }; i.Open("",       -99, true); return i; }
        [PCK] public static EAgilent33250A            BA(string WZ)                                                                        { var i = new EAgilent33250A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EAgilent33250A            BA(int    WZ)                                                                        { var i = new EAgilent33250A()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Nullable form with no string or parameterless overload beside it, so RA() binds here and
        /// passes null. With null, Ignore becomes true and Open receives 0 through WZ ?? 0. With a
        /// value, Ignore is true only if TMK.WZ is true. Trace with TMK.WZ false: RA(4) gives
        /// Ignore false and Open(4, -99, true), while RA() gives Ignore true and Open(0, -99,
        /// true). CommType is not assigned, so it keeps whatever the constructor gave it.
        /// </summary>
        [PCK] public static ETestEquity               RA(int? WZ      =null)                                                               { var i = new ETestEquity()                                                     { Ignore = WZ==null||TMK.WZ==true, }; i.Open(WZ??0, -99, true); return i; }
        /// <summary>
        /// Same shape as RA. Because || short-circuits, TMK.WZ is read only when a value was
        /// passed; with null the left side already makes Ignore true.
        /// </summary>
        [PCK] public static EYokogawa7651             YA(int? WZ      =null)                                                               { var i = new EYokogawa7651()                                                   { Ignore = WZ==null||TMK.WZ==true, }; i.Open(WZ??0, -99, true); return i; }
        /// <summary>
        /// IA has both this nullable overload and a string overload. A bare IA(null) matches both
        /// with no better conversion, so that call is ambiguous and does not compile. IA() still
        /// binds here through the default, and IA with an int argument also picks this one.
        /// </summary>
        [PCK] public static EAgilentE8364B            IA(int? WZ      =null)                                                               { var i = new EAgilentE8364B()                                                  { Ignore = WZ==null||TMK.WZ==true, }; i.Open(WZ??0, -99, true); return i; }
        /// <summary>
        /// Unlike its nullable sibling, this overload assigns CommType COM and passes the string
        /// straight on, and its Ignore follows TMK.WZ alone. So IA(s) and IA(n) can give objects
        /// whose CommType differs even under the same flag.
        /// </summary>
        [PCK] public static EAgilentE8364B            IA(string WZ)                                                                        { var i = new EAgilentE8364B()                                                  { Ignore = TMK.WZ, CommType = CommunicationType.COM, }; i.Open(WZ,   -99, true); return i; }
        /// <summary>
        /// DA lists its string, int and parameterless overloads in a different order from the rest,
        /// which does not affect overload resolution. DA(null) goes to this string form, since int
        /// is not nullable.
        /// </summary>
        [PCK] public static EKeysightN6705C           DA(string WZ)                                                                        { var i = new EKeysightN6705C()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.COM,    }; i.Open(WZ,     -99, true); return i; }
        [PCK] public static EKeysightN6705C           DA(int    WZ)                                                                        { var i = new EKeysightN6705C()                                                 { Ignore = TMK.WZ, CommType = CommunicationType.VISA,   }; i.Open(WZ,     -99, true); return i; }
        /// <summary>
        /// Matches the other parameterless openers: Ignore true, COM and an empty address, with
        /// TMK.WZ left unread.
        /// </summary>
        [PCK] public static EKeysightN6705C           DA()                                                                                 { var i = new EKeysightN6705C()                                                 { Ignore = true, CommType = CommunicationType.COM,  }; i.Open("",     -99, true); return i; }
        /// <summary>
        /// Unlike every other method here, QA sets neither Ignore nor CommType, never calls Open
        /// and never reads TMK.WZ. The flag therefore has no effect on the object it returns.
        /// </summary>
        [PCK] public static CorelisCAS1000            QA()
        {
            // A fresh object per call with no initializer, so it comes back in whatever state
            // Init_Hardware leaves it.
            var Temp = new CorelisCAS1000();
            // If Init_Hardware throws, the exception leaves QA and the caller receives no object.
            // The other openers likewise let any exception from their constructor or from Open
            // propagate, since none of them catch.
            Temp.Init_Hardware();
            return Temp;
        }
    }
}
