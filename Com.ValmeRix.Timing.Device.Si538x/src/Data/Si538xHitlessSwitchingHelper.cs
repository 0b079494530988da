/*
 * Works out hitless-switching settings for each PLL of an Si538x design from the chosen timing
 * standards, the switch type and the PLL's Fpfd. Each PLLConfig wraps one design PLL and combines
 * its selected standards into a frequency range. Apply looks that range up in Table together with
 * the switch type and Fpfd, then writes the matched result into the PLL's own settings. Check
 * reruns Apply, collects per-PLL errors and notes, and warns about inputs shared by External and
 * Internal helper PLLs. Every PLLConfig change calls Apply again through the handler wired up in
 * VY.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Xml.Serialization;
using A;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Data {
    [Serializable]
    public class Si538xHitlessSwitchingHelper : Si538xNotifyPropertyChanged, IDesignCheck {
        /// <summary>
        /// Bit flags, so one PLL can select several standards at once; None (zero) means nothing is
        /// selected and is treated specially wherever a range or label is built.
        /// </summary>
        [Flags]
        [Serializable]
        public enum StandardID {
            None = 0,
            Custom = 1 << 0,
            ITUT_G_8262_Opt_1_2 = 1 << 1,
            ITUT_G812_Type_II_IV = 1 << 2,
            ITUT_G813_Opt_1 = 1 << 3,
            Telcordia_GR253_1244_Stratum3 = 1 << 4,
            Telcordia_GR253_1244_Stratum4 = 1 << 5
        };

        public class Standard {

            public readonly StandardID ID;
            public readonly string Long_Label;
            public readonly string Short_Label;
            public readonly double Range;

            public Standard( StandardID id, string long_label, string short_label, double range ) {
                ID = id;
                Long_Label = long_label;
                Short_Label = short_label;
                Range = range;
            }

            /// <summary>
            /// LongWithRange appends the standard's range to the long label, e.g. the Stratum 4
            /// entry gives its long label followed by " : &lt; 32 Hz". Any value outside the three
            /// defined labels throws.
            /// </summary>
            public string Label( StandardLabel label ) {
                switch( label ) {
                    case StandardLabel.Short: return Short_Label;
                    case StandardLabel.Long: return Long_Label;
                    case StandardLabel.LongWithRange: return Long_Label + string.Format( " : < {0} Hz", Range );
                    default: throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Custom has no entry here; its range comes from PLLConfig.Custom_Range instead. Only the
        /// Stratum 4 range (32) is above the 5 Hz split used by Table, so it alone sends a PLL to
        /// the range &gt; 5 entries.
        /// </summary>
        public static readonly Standard[] Standards = new Standard[] {
            new Standard( StandardID.ITUT_G_8262_Opt_1_2, "ITU-T G.8262 Option 1 or 2", "(G.8262 Opt 1 or 2)", 4.6 ),
            new Standard( StandardID.ITUT_G812_Type_II_IV, "ITU-T G.812 Type II or IV", "(G.812 Type II/IV)", 4.6 ),
            new Standard( StandardID.ITUT_G813_Opt_1, "ITU-T G.813 Option 1", "(G.813 Opt 1)", 4.6 ),
            new Standard( StandardID.Telcordia_GR253_1244_Stratum3, "Telcordia GR-253-CORE R4-8 / ITU-T G.1244 Stratum 3", "(Stratum 3)", 4.6 ),
            new Standard( StandardID.Telcordia_GR253_1244_Stratum4, "Telcordia GR-253-CORE R4-8 / ITU-T G.1244 Stratum 4", "(Stratum 4)", 32.0 ),
        };

        [Serializable]
        public class PLLConfig : NotifyPropertyChanged {
            public static string Enable_Key;
            public static string Standard_ID_Key;
            public static string Custom_Range_Key;
            public static string External_Switch_Key;

            public PLLConfig() {
                Standard_ID = StandardID.None;
                External_Switch = false;
                Custom_Range = 0.0;
            }

            // PLL piggyback.  PLL object also exists in the design.  This is a convenient hook into the PLL object.
            [XmlIgnore()]
            public Si538xPLLConfig PLL { get; internal set; }

            /// <summary>
            /// Valid only after VY has linked PLL; on a freshly deserialized object PLL is still
            /// null.
            /// </summary>
            public Si538xDesign Design { get { return PLL.Design; } }

            public bool Enable { get { return SLZ<bool>( "Enable" ); } set { TLZ( "Enable", value ); } }

            public StandardID Standard_ID { get { return SLZ<StandardID>( "Standard_ID" ); }
                                            set { bool changed = TLZ( "Standard_ID", value ); } }
            /// <summary>
            /// Lists, in Standards array order, every fixed standard whose flag is set in
            /// Standard_ID; the Custom flag never matches here because it has no array entry.
            /// </summary>
            public IEnumerable<Standard> Standards { get { return Si538xHitlessSwitchingHelper.Standards.Where( std => Standard_ID.HasFlag( std.ID ) ); } }

            public double Custom_Range { get { return SLZ<double>( "Custom_Range" ); } set { TLZ( "Custom_Range", value ); } }

            /// <summary>The hitless switching view's check box beside the PLL's standards (stored as it is set).</summary>
            public bool Has_Si_Standards { get { return SLZ<bool>( "Has_Si_Standards" ); } set { TLZ( "Has_Si_Standards", value ); } }

            /// <summary>
            /// NaN for None, so that no Table range test passes. Otherwise the result is the
            /// largest of Custom_Range (when Custom is set) and the ranges of the selected
            /// standards. Example: Stratum 3 | Stratum 4 gives max(4.6, 32) = 32; Custom with 10
            /// plus G.8262 gives max(10, 4.6) = 10; Custom alone gives Custom_Range.
            /// </summary>
            public double Range { get { 
                    if( Standard_ID == StandardID.None ) return double.NaN;
                    double value = 0.0;
                    if( Standard_ID.HasFlag( StandardID.Custom ) ) value = Custom_Range;
                    if( Standards.Any() ) value = Math.Max( value, Standards.Max( std => std.Range ) );
                    return value; } }

            public bool External_Switch { get { return SLZ<bool>( "External_Switch" ); }
                                            set { TLZ( "External_Switch", value ); } }

            /// <summary>
            /// Never returns Unknown. Exactly one assigned hitless-capable input forces External
            /// even when External_Switch is false; zero or several inputs give Internal unless
            /// External_Switch is set.
            /// </summary>
            public SwitchType Switch_Type { get {
                    if( PLL.Assigned_HSW_Capable_Inputs.Count() == 1 || External_Switch ) return SwitchType.External;  // If there is only one, the helper can use this for autodetect
                    return SwitchType.Internal; } }

            public bool Supported => PLL.Is_Feature_Available( Si538xPLLFeature.HitlessSwitchingHelper ); 

            /// <summary>
            /// A PLL without the helper feature is always Dont_Care; a supporting PLL is Dont_Care
            /// only while it has no assigned hitless-capable inputs.
            /// </summary>
            public bool Dont_Care { get { return Supported ? PLL.Assigned_HSW_Capable_Inputs.Count() < 1 : true; } }

            public bool Use { get { return !Dont_Care && Enable; } }

            public string Standards_Text( StandardLabel label, string sep ) {
                return QGL.LZ( Standards_Labels( label ), sep ); }

            /// <summary>
            /// Yields only "None" when nothing is selected; otherwise the fixed standards' labels
            /// first and "Custom" last, with Custom_Range appended only for LongWithRange.
            /// </summary>
            public IEnumerable<string> Standards_Labels( StandardLabel label ) {
                if( Standard_ID == StandardID.None ) {
                    yield return "None";
                    yield break;
                }
                foreach( string std in Standards.Select( standard => standard.Label( label ) ) ) yield return std;
                if( Standard_ID.HasFlag( StandardID.Custom ) ) {
                    string std = "Custom";
                    if( label == StandardLabel.LongWithRange ) std += string.Format( " : < {0} Hz", Custom_Range );
                    yield return std;
                }
            }

        }

        // Lookup table values. These come from a diagram in Evaluation: Hitless Switching
        public class HelperMatch {
            public int Number;                // Table entry lookup number
            public SwitchType Switch;         // Switch type. External or internal.
            public Func<double, bool> Range_Test; // Returns false if the range is not matched for this Fpfd range.
            public Func<double, bool> Fpfd_Test;  // Defines the Fpfd range test
        }

        public class HelperResult {    // What do we do for that match entry.
            public bool HSW;           // Is hitless switching enabled?
            public bool Ramped;        // Is Ramp enabled?
            public bool Preserve_HO_Hist;  // Is preserve history enabled?
            public bool Fastlock;          // Should fastlock be enabled? Otherwise we'll just auto-fastlock decode in the Hitless Switching tab
            public LOSOOFEffect LOS_OOF;   // Tighten Fractional Limit or none
            public Bandwidth Bandwidth;   // High or low performance generally means LBW:0 vs LBW:1
        }

        public class HelperEntry {
            public HelperMatch Match;
            public HelperResult Result; // This is what we should result to given what we saw in the Match
        }

        public enum LOSOOFEffect { None, Tighten }
        public enum Bandwidth { High, Low }
        public enum StandardLabel { Short, Long, LongWithRange }
        [Serializable]
        public enum SwitchType { External, Internal, Unknown }

        /// <summary>
        /// Each entry is chosen when all three tests pass for the PLL's Switch_Type, Range and
        /// Fpfd. For Internal or External with a non-NaN range and Fpfd, exactly one entry matches:
        /// Internal has 3 disjoint entries and External has 4. Example: Internal, range 4.6, Fpfd 1
        /// MHz gives entry 1, and Fpfd 200 kHz gives entry 2; External, range 4.6, Fpfd 1 MHz gives
        /// entry 5; any range above 5 gives entry 3 or 7 whatever the Fpfd. All seven results set
        /// HSW on and Fastlock off.
        /// </summary>
        public static string PLLs_Key;

        // This is built with reference to Si538xSource/Si538xClockDesignFragment/Evaluation Sheet: Hitless Switching.
        // The program will check these in order. If more that one one match, it emits an error.
        public static readonly HelperEntry[] Table = new HelperEntry[] { // Each list item is one of the columns, going from left to right on the diagram.
            new HelperEntry() { Match = new HelperMatch() { Number = 1, Switch = SwitchType.Internal, Range_Test = range => range <= 5, Fpfd_Test = fpfd => fpfd >= 500000.0 },
                Result = new HelperResult() { HSW = true, Ramped = false, Preserve_HO_Hist = true, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.High} },
            new HelperEntry() { Match = new HelperMatch() { Number = 2, Switch = SwitchType.Internal, Range_Test = range => range <= 5, Fpfd_Test = fpfd => fpfd < 500000.0 },
                Result = new HelperResult() { HSW = true, Ramped = true, Preserve_HO_Hist = false, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.High} },
            new HelperEntry() { Match = new HelperMatch() { Number = 3, Switch = SwitchType.Internal, Range_Test = range => range > 5, Fpfd_Test = fpfd => true },
                Result = new HelperResult() { HSW = true, Ramped = true, Preserve_HO_Hist = false, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.High} },
            new HelperEntry() { Match = new HelperMatch() { Number = 4, Switch = SwitchType.External, Range_Test = range => range <= 5, Fpfd_Test = fpfd => fpfd < 500000.0 },
                Result = new HelperResult() { HSW = true, Ramped = false, Preserve_HO_Hist = true, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.Low} },
            new HelperEntry() { Match = new HelperMatch() { Number = 5, Switch = SwitchType.External, Range_Test = range => range <= 5, Fpfd_Test = fpfd => fpfd >= 500000.0 && fpfd < 1500000.0 },
                Result = new HelperResult() { HSW = true, Ramped = false, Preserve_HO_Hist = true, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.Low} },
            new HelperEntry() { Match = new HelperMatch() { Number = 6, Switch = SwitchType.External, Range_Test = range => range <= 5, Fpfd_Test = fpfd => fpfd >= 1500000.0 },
                Result = new HelperResult() { HSW = true, Ramped = false, Preserve_HO_Hist = true, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.Low} },
            new HelperEntry() { Match = new HelperMatch() { Number = 7, Switch = SwitchType.External, Range_Test = range => range > 5, Fpfd_Test = fpfd => true },
                Result = new HelperResult() { HSW = true, Ramped = true, Preserve_HO_Hist = false, Fastlock = false, LOS_OOF = LOSOOFEffect.Tighten, Bandwidth = Bandwidth.Low} },
        };

        /// <summary>
        /// Runs once before the type is first used; if any Number is not its 1-based position in
        /// Table, type initialization fails and the whole class becomes unusable.
        /// </summary>
        static Si538xHitlessSwitchingHelper() {
            // Verify that the Table is guaranteed to be in a format such that Table_Match()
            // will always be able to find a single entry by number.
            for( int III = 0; III < Table.Length; III++ ) {
                int table_number = Table[III].Match.Number;
                int expected = III + 1;
                if( table_number != expected ) {
                    throw new Exception( string.Format( "Inconsistent Hitless Switching Helper Table Entry {0}. Expected {1}, got {2}",
                                                                                                    III, expected,         table_number ) );
                }
            }
        }

        public Si538xHitlessSwitchingHelper() { }

        /// <summary>
        /// Creates one empty PLLConfig per design PLL in the order of Design.Config.PLLs, so VY can
        /// find each by PLL.Index. The parameterless constructor leaves PLLs unset and relies on VY
        /// being called later.
        /// </summary>
        public Si538xHitlessSwitchingHelper( Si538xDesign design ) : base( design ) {
            PLLs = new HGL<PLLConfig>();
            foreach( Si538xPLLConfig PLL in Design.Config.PLLs ) {
                PLLs.Add( new PLLConfig() );
            }
            VY( design );
        }

        [XmlArrayItem( "PLL" )]
        public HGL<PLLConfig> PLLs { get { return SLZ<HGL<PLLConfig>>( "PLLs" ); } set { OLZ( "PLLs", value ); } }

        // XML Serialization requirement.
        internal virtual void VY( Si538xDesign design ) {
            // The Index lookup below assumes PLLs holds an entry at every design PLL's index. Each
            // PLLConfig is linked to its PLL before Apply runs, because Use, Switch_Type and
            // Table_Match all dereference pllc.PLL.
            Design = design;
            foreach( Si538xPLLConfig PLL in Design.Config.PLLs ) {
                PLLConfig pllc = PLLs[PLL.Index];
                pllc.PLL = PLL;
                pllc.PropertyChanged += new PropertyChangedEventHandler( PLL_Config_Changed );
            }
            // Brings the linked PLLs in line with the stored helper settings immediately, without
            // waiting for a property change.
            Apply();
        }

        // Checks the assigned inputs to the PLLs for hitless switching & takes the helper table and puts them in the tables
        public void Apply() {
            // Does nothing if the device lacks helper support, or if there is no frequency plan or
            // the plan has errors, since Table_Match needs the plan's Fpfd.
            if( !Design.Meta.Supports_HSW_Helper ) return;
            if( Design.Plan?.Has_Error ?? true ) return;
            foreach( PLLConfig pllc in PLLs.Where( pc => pc.Use ) ) {
                // Skips PLLs whose check reports errors, such as Standard_ID None, whose NaN range
                // would otherwise make Table_Match throw. Check_PLL can itself call Table_Match,
                // so an unmatched PLL still raises its exception out of Apply.
                if( Check_PLL( pllc, false ).Num_Errors > 0 ) continue;

                HelperEntry entry = Table_Match( pllc );    // This will throw if no match found.
                Si538xPLLConfig PLL = pllc.PLL;
                PLL.Hitless_Switching = entry.Result.HSW;
                PLL.Ramp_Mode = entry.Result.Ramped ? Si538xRampMode.Smooth : Si538xRampMode.Disabled;
                PLL.Holdover_Preserve_History = entry.Result.Preserve_HO_Hist;
                // Every table entry has Fastlock false, so in practice Fastlock is turned on
                // exactly when the PLL's actual bandwidth is at or below its recommended fastlock
                // threshold.
                PLL.Fastlock_Enable = entry.Result.Fastlock || PLL.Bandwidth_Actual <= PLL.Recommend_Fastlock_Enabled_When_BW_Less_Than_Or_Equal_To_Value;
            }
        }
 
        public DesignCheckResult Check( bool ignore_incomplete_data_entry ) {
            DesignCheckResult result = new DesignCheckResult();
            if( !Design.Meta.Supports_HSW_Helper ) return result;
            
            // Runs before the checks so that the notes below see the PLL settings the helper has
            // just written, for example Fastlock_Enable.
            Apply();    // The hitless switching helper overrides
            foreach( PLLConfig pllc in PLLs.Where( pc => pc.Use ) ) {
                try {
                    result.Add( Check_PLL( pllc, ignore_incomplete_data_entry ) );
                } catch( Exception ex ) {
                    // An exception from one PLL, such as a failed table lookup, is turned into an
                    // error for that clock, and the remaining PLLs are still checked.
                    result.Add_Error( PlanCalc.None, "Caught an exception for clock {0}: {1}.", new object[] { pllc.PLL.User_Name, IBL.XZ( ex ) } );
                }
            }

            // Check for dual switch functionality
            MultiLineText switchversaloonlies = new MultiLineText();

            // An input is flagged when at least one helper PLL on it resolves to External and at
            // least one other resolves to Internal; inputs whose helper PLLs all share one switch
            // type pass.
            foreach( ISi538xRefOrInputConfig input in Design.Meta.Assigned_Inputs() ) {
                var hsw_plls = input.PLLs_Assigned_To().Where( pll => pll.Hitless_Switching_Helper.Use );
                string plls_with_only_external_ref = QGL.LZ( hsw_plls.Where( pll => pll.Hitless_Switching_Helper.Switch_Type == SwitchType.External ).Select( pll => pll.Name ), ", " );
                string plls_with_only_internal_ref = QGL.LZ( hsw_plls.Where( pll => pll.Hitless_Switching_Helper.Switch_Type == SwitchType.Internal ).Select( pll => pll.Name ), ", " );
                if( !string.IsNullOrEmpty( plls_with_only_external_ref ) && !string.IsNullOrEmpty( plls_with_only_internal_ref ) ) {
                    switchversaloonlies.Add( input.Name );
                }
            }
            if( switchversaloonlies.Any() ) {
                // Singular or plural wording: one flagged input gives "input is" and "PLL"; two or
                // more give "inputs are" and "PLLes".
                string input_s = switchversaloonlies.Count == 1 ? "input is" : "inputs are";
                string pll_s   = switchversaloonlies.Count == 1 ? ""         : "es";
                result.Add_Warning( PlanCalc.None, "The " + switchversaloonlies.AZ( ", " ) + " " + input_s + " being used for both hitless switching and music PLL clocks. The only supported mode of operation for hitless switching is Music-only or switch-only.  This design will never hitlessly switch. Please make the inputs switch type or music only. If you believe this is an error in the software, please contact Evvador as soon as possible; the affected PLL" + pll_s + ":", new object[0] );
            }
            return result;
        }

        public HelperEntry Table_Match( PLLConfig pllc ) {
            // Reads the planned Fpfd for this PLL's index as a double, so Design.Plan must exist;
            // callers check that the plan has no errors before getting here.
            double cs_fpfd = (double)RationalFraction.GA( Design.Plan.Fpfd[pllc.PLL.Index] ); // This is the only time we must calc the Fpfd at this time.
            // A deferred query: Any, Count and First each run the tests over Table again. Unknown
            // switch types and NaN ranges match nothing.
            var match_entries = Table.Where( entry => entry.Match.Switch == pllc.Switch_Type && entry.Match.Range_Test( pllc.Range ) && entry.Match.Fpfd_Test( cs_fpfd ) );
            if( !match_entries.Any() ) throw new AGL( string.Format( "Range {0} and Fpfd {1} of PLL {2} does not match any entry in the hitless switching helper table.", Units.CZ( cs_fpfd ), pllc.Range, pllc.PLL.User_Name ) );
            if( match_entries.Count() > 1 ) throw new AGL( string.Format( "Range {0}, Fpfd {1} and Switch Type {2} of PLL {3} matches {0} entries in the Hitless Switching Helper table. The matching table numbers are {4}",
                                                                    new object[] { match_entries.Count(), Units.CZ( cs_fpfd ), pllc.Range, pllc.PLL.User_Name, QGL.LZ( match_entries.Select( entry => entry.Match.Number ), ", " ) } ) );
            // With the table as built, at most one entry can pass for a non-NaN input, so First is
            // the single match.
            return match_entries.First();
        }

        public override string ToString() {
            MGL sb = new MGL();
            // Only PLLs that support the helper appear. The PLL name header and the extra
            // two-space indent are added only when the device has more than one PLL available.
            foreach( PLLConfig pllc in PLLs.Where( pc => pc.Supported ) ) {
                Si538xPLLConfig PLL = pllc.PLL;
                string indent = "";
                if( Design.Meta.Num_PLLs_Avail > 1 ) {
                    indent = "  ";
                    sb.OZ( PLL.User_Name + " PLL (MS):" );
                }
                sb.OZ( "Hitless Switching Helper" );
                // A Dont_Care PLL reads as Disabled even when Enable is true.
                if( pllc.Dont_Care ) {
                    sb.OZ( " : Disabled" );
                } else {
                    sb.OZ( pllc.Enable ? " : Enabled" : " : Disabled" );
                }
                sb.GZ();
                if( pllc.Use ) {
                    sb.GZ( "{0}  Switch Type: {1}", new object[] { indent, IBL.VK( pllc.Switch_Type == SwitchType.External ) } );
                    bool first_line_of_standards = true;
                    // The first standard gets the "PPM Property:" prefix; each later one gets a
                    // run of spaces of the same width, so the labels start in the same column.
                    foreach( string std in pllc.Standards_Labels( StandardLabel.LongWithRange ) ) {
                        if( first_line_of_standards ) {
                            sb.OZ( "{0}  PPM Property: ", new object[] { indent } );
                        } else {
                            sb.OZ( "{0}                ", new object[] { indent } );
                        }
                        sb.GZ( std );
                        first_line_of_standards = false;
                    }
                    sb.GZ( "{0}  ppm property: {1} Hz", new object[] { indent, pllc.Range } );
                }
                sb.GZ();
            }
            return sb.ToString();
        }

        private void PLL_Config_Changed( object sender, PropertyChangedEventArgs e ) {
            Apply();
        }

        /// <summary>
        /// With ignore_incomplete_data_entry set, it returns no findings at all. Otherwise an
        /// unselected standard is an error, and the bandwidth and fastlock notes are added only
        /// when a plan exists without errors; a missing plan makes the comparison below false.
        /// </summary>
        private DesignCheckResult Check_PLL( PLLConfig pllc, bool ignore_incomplete_data_entry ) {
            DesignCheckResult result = new DesignCheckResult();
            if( ignore_incomplete_data_entry ) return result;
            if( pllc.Standard_ID == StandardID.None ) {
                result.Add_Error( PlanCalc.None, "Please select a standard or value for hitless switching for PLL " + pllc.PLL.User_Name + ".", new object[0] );
            } else if( Design.Plan?.Has_Error == false ) {
                // Repeats the table lookup done in Apply, so an unmatched PLL throws here as well,
                // and Check turns that into an error.
                string bw = ( Table_Match( pllc ).Result.Bandwidth == Bandwidth.Low ) ? "low" : "high";
                ( result.Add_Note( pllc.PLL.User_Name + " is configured for " + bw + " bandwidth mode based on frequency plan in the Hitless Switching Helper.", new object[0] ) ).Footnote = "Low bandwidth mode of the Si538x device means it will have an unusually low bandwidth, which produces an unusually high locork time.";
                // Uses the plan's nominal actual bandwidth, whereas Apply compares the PLL's
                // Bandwidth_Actual against the same threshold.
                double pll_bw_Actual = Design.Plan.Bandwidth_Nominal[pllc.PLL.Index].Actual_Bandwidth;
                if( !pllc.PLL.Fastlock_Enable ) {
                    if( pll_bw_Actual > pllc.PLL.Recommend_Fastlock_Enabled_When_BW_Less_Than_Or_Equal_To_Value ) {
                        result.Add_Note( pllc.PLL.User_Name + " is using a bandwidth that is relatively high compared to the output frequency. In order to ensure Fastlock will be able to perform a complete calibration you must enable it manually in Hitless Switching Helper or in the Hitless Switching tab.", new object[0] );
                    }
                }

            }
            return result;
        }

    }
}
