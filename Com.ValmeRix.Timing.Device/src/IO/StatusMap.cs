/*
 * Holds the description of how device status values are read and shown. Nested enums name the
 * level, condition, breakout, value mode, multi-value mode and meaning options. ValueInfo ties a
 * value or bit index to a label, a description and a meaning. SettingInfo reads one or more named
 * settings from an IOfflineDUT, and its Multi_Mode picks the read path: None reads the first
 * setting, Bits reads single bits of the first setting, and Settings reads one setting per index.
 * Values and Labeled_Values walk Num_Values entries through Value and Setting_Label, and
 * WhenSettingInfo compares Value against a fixed When_Value.
 */
using System;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using System.ComponentModel;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using System.Drawing;



namespace Com.ValmeRix.Timing.Device.IO {
	public class StatusMap {
		public enum StatusLevel {
			Primary,
			Secondary,
		}

		public enum WhenCondition {
			All,
            Any,
		}

		public enum ValueBreakoutScheme {
			IdentiferOutsideStatusWidget,
			IdentiferInsideStatusWidget,
			// Members that callers name, with values of their own.
			Single_Widget

		}

		public enum ValueMode {
			Discrete,
			Bits,
			// Members that callers name, with values of their own.
			Multi_Value,
			Simple

		}

		public enum MultiMode {
			None,
			Bits,
			Settings,
			// Members that callers name, with values of their own.
			Everything_At_Once

		}

        public enum SettingType {
            LiveStatus,
            FlagStatus,
            Enable,
        }

		public class ValueColors {
			public Color Foreground;
			public Color Background;
			public ValueColors(Color fg, Color bg) { Foreground = fg; Background = bg; }
		}

        public enum ValueMeaning {
            None,
            Info,
            Valid,
            Warn,
            Error,
            // Members that callers name, with values of their own.
            Bad,
            Good,
            NA,
            Neutral,
            Prog_Needed,
            State1

        }

		public class ValueInfoBase {
			public ValueMeaning Meaning;
			public string Label;
			public string Description;
            public bool Factory_Only = false;
            /// <summary>
            /// True only when Label is neither null nor empty; Has_Description applies the same
            /// test to Description.
            /// </summary>
            public bool Has_Label { get { return !string.IsNullOrEmpty(Label); } }
            public bool Has_Description { get { return !string.IsNullOrEmpty(Description); } }
		}

		public class ValueInfo : ValueInfoBase {
			public ulong Value_Or_Bit_Index;
            public override string ToString() {
                if (Has_Description || Has_Label) {
                    // For example, value 5 with Label "Hot", Description "Over limit" and Meaning
                    // Warn gives "5: Hot / Over limit (Warn)". With neither text it gives "5
                    // (Warn)".
                    return string.Format("{0}: {1} / {2} ({3})", Value_Or_Bit_Index, Label, Description, Meaning);
                } else return string.Format("{0} ({1})", Value_Or_Bit_Index, Meaning);
            }
		}

		public class SettingInfo {
			public string Orig_Pattern;
			public string Pattern;
			public MultiMode Multi_Mode;
			public IRegmapSetting[] Settings;
            public string[] Mutli_IDs;
            public int[] Multi_Bits;
            /// <summary>
            /// In Bits mode this is 0 rather than the width of the shared setting. Other modes take
            /// the width from the first entry of Settings, so Settings must not be empty.
            /// </summary>
            public int Num_Bits { get { return Multi_Mode == MultiMode.Bits ? 0 : Settings.First().Num_Bits; } }
            public ulong Max_Value { get { return MK.Num.BitsToMask(Num_Bits); } }
            /// <summary>
            /// None gives 1, Bits gives one per listed bit, and Settings gives one per entry of
            /// Mutli_IDs rather than of Settings. Everything_At_Once throws.
            /// </summary>
            public int Num_Values { get {
                switch (Multi_Mode) {
                    case MultiMode.None: return 1;
                    case MultiMode.Bits: return Multi_Bits.Length;
                    case MultiMode.Settings: return Mutli_IDs.Length;
                    default: throw new ArgumentOutOfRangeException();
                }
            } }
            public override string ToString() {
                StringBuilder X = new StringBuilder();
                X.Append(string.Format("{0} ({1})", Pattern, Multi_Mode));
                if (Multi_Mode != MultiMode.None) {
                    if (Multi_Mode == MultiMode.Bits) {
                        // Only the modes that split values append their bit list or ID list,
                        // followed by the setting names.
                        X.Append("; Bit " + Multi_Bits.To_Delimited_String());
                    } else {
                        X.Append("; IDs " + Mutli_IDs.To_Delimited_String());
                    }
                    X.Append("; Settings " + Settings.To_Delimited_String());
                }
                return X.ToString();
            }
            /// <summary>
            /// In None mode only indexes up to 0 pass. In Bits mode the index must be one of the
            /// bit positions in Multi_Bits, not a position within that array. In Settings mode it
            /// must be below Settings.Length.
            /// </summary>
            private void Range_Check(int index) {
                switch (Multi_Mode) {
                    case MultiMode.None:
                        if (index > 0) throw new ArgumentOutOfRangeException("index", "bits not split");
                        break;
                    case MultiMode.Bits:
                        if (!Multi_Bits.Contains(index)) throw new ArgumentOutOfRangeException("index", string.Format("index {0} not among available [{1}]", index, Multi_Bits.To_Delimited_String()));
                        break;
                    case MultiMode.Settings:
                        if (index >= Settings.Length) throw new ArgumentOutOfRangeException("index", string.Format("{0} settings, index {1} is out of range", Settings.Length, index));
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            /// <summary>
            /// Returns null whenever the DUT has no value for the setting read. Only Settings mode
            /// calls Range_Check here, so in None mode the index is ignored.
            /// </summary>
            public ulong? Value(IOfflineDUT edut, int index) {
                switch (Multi_Mode) {
                    case MultiMode.None:
                        return edut.Get(Settings[0].Name);
                    case MultiMode.Bits:
                        ulong? held=edut.Get(Settings[0].Name);
                        if (!held.HasValue) return null;
                        // In Bits mode the index is a bit position within the first setting's
                        // value, and the bool result of Get becomes 1 or 0.
                        return held.Value.Get(index) ? 1UL : 0UL;
                    case MultiMode.Settings:
                        Range_Check(index);
                        return edut.Get(Settings[index].Name);
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
            public ulong? [] Values(IOfflineDUT edut) {
                var X = new ulong?[Num_Values];
                for (int i = 0; i < Num_Values; ++i) {
                    // In Bits mode, array slot i is filled from bit Multi_Bits[i]. For example,
                    // Multi_Bits {0, 3} fills slot 0 from bit 0 and slot 1 from bit 3.
                    X[i] = Value(edut, Multi_Mode == MultiMode.Bits ? Multi_Bits[i] : i);
                }
                return X;
            }
            public string[] Labeled_Values (IOfflineDUT edut) {
                var X = new string [Num_Values];
                for (int i = 0; i < Num_Values; ++i) {
                    X [ i ] = Labeled_Value ( edut , Multi_Mode == MultiMode.Bits ? Multi_Bits [ i ] : i );
                }
                return X;
            }
            /// <summary>
            /// Gives text such as "Name[3]: 1" in Bits mode, or "?" in place of the number when the
            /// value is null. The value is read before Setting_Label runs its range check.
            /// </summary>
            public string Labeled_Value (IOfflineDUT edut , int index) {
                ulong? v = Value ( edut , index );
                return Setting_Label ( index ) + ": " + ( !v.HasValue ? "?" : v.ToString ( ) );
            }
            public string Setting_Label(int index) {
                Range_Check(index);
                switch (Multi_Mode) {
                    case MultiMode.None: return Settings[0].Name;
                    case MultiMode.Bits: return string.Format("{0}[{1}]", Settings[0].Name, index);
                    case MultiMode.Settings: return Settings[index].Name;
                    default: throw new ArgumentOutOfRangeException();
                }
            }
            /// <summary>
            /// None and Bits modes both read the first setting, so every index in those modes maps
            /// to Settings[0].
            /// </summary>
            public IRegmapSetting Setting_For_Index(int index) {
                Range_Check(index);
                switch (Multi_Mode) {
                    case MultiMode.None:
                    case MultiMode.Bits:
                        return Settings[0];
                    case MultiMode.Settings:
                        return Settings[index];
                    default: throw new ArgumentOutOfRangeException();
                }
            }
        }

        public class WhenSettingInfo : SettingInfo {
            public ulong When_Value;
            public override string ToString() {
                return base.ToString() + "==" + When_Value.ToString();
            }
            /// <summary>
            /// The comparison uses lifted nullable equality, so a missing value never matches
            /// When_Value and gives false.
            /// </summary>
            public bool Is_Enabled(IOfflineDUT edut, int index) {
                var value = Value(edut, index);
                return value == When_Value;
            }
        }
	}
}
