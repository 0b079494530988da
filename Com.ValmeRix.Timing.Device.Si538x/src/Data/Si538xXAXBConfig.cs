/*
 * Models the XA/XB input clock of an Si538x design: its frequency, its mode, and which fixed
 * reference is chosen (a reference ID plus a location). Values live in a keyed property store,
 * read through SLZ and written through TLZ. The owning Si538xDesign must be set before most
 * members run, because limits, fixed references and checks all read its part, meta data and
 * planner config. Set_Defaults fills a new design, VY migrates loaded data to Ver2, Check
 * validates the entry in stages, and Write pushes the mode to an Si538xEasyDUT.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.Data {
using A;
using System;
using System.Linq;
using System.Xml.Serialization;
using System.ComponentModel.DataAnnotations;
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.IO.Ctrl;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;

[Serializable]
[VT]
public class Si538xXAXBConfig : ClockFrequency, ISi538xInputPortClock {

	public static String Reference_ID_Key;
	public static String Location_ID_Key;
	public static String Data_Model_Version_Key;

	/// <summary>
	/// Without a design the model version starts at Ver1, so VY later treats the data as the older
	/// model and migrates its location. The constructor that takes a design starts at Ver2 and
	/// skips that step.
	/// </summary>
	public Si538xXAXBConfig() {
		Data_Model_Version = DataModelVersion.Ver1;
	}

	public Si538xXAXBConfig(Si538xDesign  design) {
		Design = design;
		Data_Model_Version = DataModelVersion.Ver2;
	}

	/// <summary>
	/// Store key shared by Mode's getter and setter; Resend_NotifyPropertyChanged_To_Collection
	/// also compares against it.
	/// </summary>
	public static readonly String Mode_Key = XDF.ZZ (113516);
    Si538xDesign ISi538xInputPortClock.Design2 { get { return Design; } }
    public String Name { get { return XDF.ZZ (151071); } }
	[XmlIgnore]
	public Si538xDesign Design { get; internal set; }

	[XmlIgnore]
	public override RationalFraction Frequency {
		// While a fixed reference matches, its frequency (derived from the reference ID) replaces
		// the stored value. The setter still writes the stored value, which only shows again once
		// no fixed reference matches.
		get {
			if(Fixed_Reference!=null) {
				return RationalFraction.OA (Fixed_Reference.Frequency);
			}
			return base.Frequency;
		}
		set {
			base.Frequency=value;
		}
	}

	[XmlElement("Internal_Reference_ID")]
	public ReferenceID Reference_ID {
		get {
			return SLZ<ReferenceID>(XDF.ZZ (257667));
		}
		set {
			// The design is notified only when TLZ returns true. With a null design, or one still
			// constructing or deserializing, the null-conditional comparison is not false, so the
			// config call and the plan recalculation request are skipped.
			if(TLZ(XDF.ZZ (257667), value)) {
				if(Design?.Is_Constructing_Or_Deserializing == false) {
					Design.Config.TN();
					Design.OnFreqPlanNeedsCalc(XDF.ZZ (257692));
				}
			}
		}
	}

	public LocationID Location_ID {
		get {
			return SLZ<LocationID>(XDF.ZZ (257743));
		}
		set {
			if(TLZ(XDF.ZZ (257743), value)) {
				if(Design?.Is_Constructing_Or_Deserializing == false) {
					Design.Config.TN();
					Design.OnFreqPlanNeedsCalc(XDF.ZZ (257766));
				}
			}
		}
	}

	/// <summary>
	/// Rebuilt on every read from the part's grades. It picks the first group whose ID and location
	/// both match, so it is null when either matches no group, for example with ID set but location
	/// NoSelection.
	/// </summary>
	public FixedReference Fixed_Reference { get { return Fixed_References().FirstOrDefault(fr=>fr.ID == Reference_ID && fr.Location == Location_ID); } }
	public ModeID Mode {
		get {
			// A matching fixed reference that carries a mode wins over the stored value. Writing
			// Mode therefore changes nothing visible until the reference stops matching.
			if(Fixed_Reference?.Mode!=null) {
				return Fixed_Reference.Mode.Value;
			}
			return SLZ<ModeID>(Mode_Key);
		}
		set {
			Boolean z= TLZ(Mode_Key,value);
		}
	}
    public override Boolean Is_Ready_For_Frequency_Entry { get { return Mode != ModeID.None; } }
    public Si538xXTALMode XTAL_Mode {
        get {
            // LTE only for the Si5380 and Si5381 architectures without the Si5349 variant.
            // Everything else is Custom, which makes Default_Frequency 48 MHz instead of 54 MHz.
            if((Design.Arch_ID==Si538xArchID.Si5380 || Design.Arch_ID==Si538xArchID.Si5381) && Design.Variant_ID!=Si538xVariantID.Si5349) {
                return Si538xXTALMode.LTE;
            }
            return Si538xXTALMode.Custom;
        }
        set {

        }
    }
    public override ClockEditMode Edit_Mode => ClockEditMode.FrequencyMaskOnly;
    public RationalFraction Default_Frequency {
		get {
			return RationalFraction.OA (XTAL_Mode == Si538xXTALMode.LTE ? 54e+6 : 48e+6);
		}
	}
    public Double Default_Frequency_Double_Min {
        get {
            // H and W parts are pinned to 48–54 MHz before any architecture rule. For Si5341 the
            // lower bound is 24.97 MHz with XTAL and 10 MHz otherwise. An architecture missing
            // from the switch throws NotImplementedException.
            if(Design.Meta.Is_H_Part || Design.Meta.Is_W_Part) { return 48e+6; }
            if(Design.Variant_ID==Si538xVariantID.Si5349) { return 47.97e+6; }
            switch(Design.Arch_ID) {
                case Si538xArchID.Si5341:
                    if(Mode==ModeID.XTAL) { return 24.97e+6; }
                    else { return 10e+6; }
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5380:
                case Si538xArchID.Si5381:
                    return 24.97e+6;
                // Si5348 depends on the variant: Si5383 allows down to 24.97 MHz, and every other
                // variant down to 47.97 MHz.
                case Si538xArchID.Si5348: return Design.Variant_ID==Si538xVariantID.Si5383 ? 24.97e+6 : 47.97e+6;
                default: throw new NotImplementedException();
            }
        }
    }
    public Double Default_Frequency_Double_Max {
        get {
            if(Design.Meta.Is_H_Part || Design.Meta.Is_W_Part) { return 54e+6; }
            switch(Design.Arch_ID) {
                case Si538xArchID.Si5341:
                    // For Si5341 the upper bound is 54.06 MHz in XTAL mode and 200 MHz otherwise.
                    if(Mode==ModeID.XTAL) { return 54.06e+6; }
                    else { return 200e+6; }
                case Si538xArchID.Si5345:
                case Si538xArchID.Si5347:
                case Si538xArchID.Si5348:
                case Si538xArchID.Si5380:
                case Si538xArchID.Si5381:
                    return 54.06e+6;
                default: throw new NotImplementedException();
            }
        }
    }
    /// <summary>
    /// Runs the full check without ignoring incomplete entry, so a missing reference selection
    /// counts as invalid.
    /// </summary>
    public Boolean Is_Valid { get { return Check(false).Num_Errors==0; } }
	public Si538xInputPortID Port_ID { get { return Si538xInputPortID.XA_XB; } }
	public Int32 OOF_Index { get {return 4;} }
	public Int32 LOS_Index { get {return -1;} }
	RationalFraction ISi538xInputPortClock.Fpfd { get { return null; } }
	public Si538xInputPortType Port_Type { get { return Si538xInputPortType.XA_XB; } }
	Boolean ISi538xInputPortClock.Is_CMOS_Only { get {return false;} }
    public override IEnumerable<String> Frequency_Expression_Samples { get { return Design.Service.Frequency_Expression_Samples(ClockType.Input); } }
    public IEnumerable<RationalFraction> Wireless_Allowed_Frequencies {
        get {
            // Second generation or later takes the distinct frequencies of the fixed references.
            // Earlier generations get two fixed values.
            if(Design.Part.Gen_ID >= Si538xGenerationID.Second) {
                foreach(var freq in Fixed_References().Select(fr => fr.Frequency).Distinct()) {
                    yield return RationalFraction.OA (freq);
                }
            }
            else {
                yield return RationalFraction.OA (4.80231e+07);
                yield return RationalFraction.OA (5.4e+07);
            }
        }
    }

    /// <summary>
    /// Uses exact RationalFraction equality, so a frequency that differs only by rounding is not
    /// allowed.
    /// </summary>
    public Boolean Is_Wireless_Allowed_Frequency { get { return Wireless_Allowed_Frequencies.Any(freq => Frequency == freq); } }

    public DataModelVersion Data_Model_Version {
        get { return SLZ<DataModelVersion>(XDF.ZZ (257817)); }
        set { TLZ(XDF.ZZ (257817), value); }
    }

    /// <summary>
    /// The external reference source type is sent only when a mode is set. The XA/XB-used flag is
    /// sent only for Si5341, and there it is false when the mode is None.
    /// </summary>
    public void Write(Si538xEasyDUT edut) {
        edut.Debug(XDF.ZZ (257854));
        if(Mode!=ModeID.None) {
            edut.Set_Ext_Ref_Source_Type(Si538xUtils.XOSC_EXTCLK_SEL_From_Design_Value(Mode));
        }
		if (Design.Arch_ID == Si538xArchID.Si5341) {
			edut.Set_XAXB_Is_Used (Mode != ModeID.None);
		}
    }

    /// <summary>
    /// A single range whose bounds prefer enabled planner overrides over the part defaults.
    /// </summary>
    public override FrequencyRangeList Frequency_Ranges() {
        return FrequencyRangeList.OZ(Frequency_Min(), Frequency_Max());
    }

    public IEnumerable<FixedReference> Fixed_References() {
        // Only grades flagged Is_Fixed_Ref are grouped. A new FixedReference wrapper is yielded
        // for each group on every enumeration.
        var groupedsolutions = Si538xUtils.Group_Grades(Design.Part.Grades.Where(grade => grade.Is_Fixed_Ref));
        foreach(var foo in groupedsolutions) {
            var fr = new FixedReference(foo);
            yield return fr;
        }
    }
    /// <summary>
    /// Read-only view over one grade group. Location, ID, mode and calibration come from the group
    /// key, and the frequency is derived from the ID.
    /// </summary>
    public class FixedReference {
        public readonly Si538xDeviceGradeInfo.Group Grade_Group;

        public FixedReference(Si538xDeviceGradeInfo.Group grade_group) {
            Grade_Group = grade_group;
        }
        public LocationID Location { get { return Grade_Group.Key.Ref_Loc; } }
        public ReferenceID ID { get { return Grade_Group.Key.Ref_ID; } }
        public String Grade { get { return Grade_Group.Grade; } }
        public String Name { get { return Grade; } }
        public Boolean Is_Single_Grade { get { return Grade_Group.Is_Single_Grade; } }
        public Boolean Is_Multi_Grade { get { return Grade_Group.Is_Multi_Grade; } }
        public ModeID? Mode { get { return Grade_Group.Key.Ref_Mode; } }
        public Double Frequency { get { return Si538xUtils.Ref_ID_To_Frequency(ID); } }
        public InnerLoopCalibration Cal { get { return Grade_Group.Key.Cal; } }
    }

    public IEnumerable<Double> Ideal_Frequencies() {
        // Only W parts have ideal frequencies (48, 50 and 54 MHz). For every other part the
        // sequence is empty, so the string is empty and Check skips its ideal-frequency warning.
        if(Design.Meta.Is_W_Part) {
            yield return 48.0e+6;
            yield return 50e+6;
            yield return 54.0e+6;
        }
    }

    public String Ideal_Frequencies_String(Boolean use_and) {
        IEnumerable<Double> ifs = Ideal_Frequencies();
        if(!ifs.Any()) { return ""; }
        List<String> vals = ifs.Select(freq => Units.CZ(freq)).ToList();
        // use_and chooses which of the two HYL joins formats the list of unit strings.
        if(use_and) {
            return HYL.FA(vals);
        }
        else {
            return HYL.KA(vals);
        }
    }

    /// <summary>
    /// Embedded-reference selection problems return at once, even when ignore_incomplete_data_entry
    /// suppresses the error itself. Any error from the mode step also returns before the warning
    /// stages run.
    /// </summary>
    public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry) {
        var rv = new DesignCheckResult();
        if(Design.Part.Supports_Embedded_XAXB) {
            if(Reference_ID==ReferenceID.NoSelection) {
                if(!ignore_incomplete_data_entry) {
                    var err = rv.Add_Error(PlanCalc.Blocked, XDF.ZZ (257897));
                }
                return rv;
            }
            if(Reference_ID==ReferenceID.Custom) {
                if(Design.Config.Application_ID == Si538xApplicationID.SerDes_56G) {
                    if(!ignore_incomplete_data_entry) {
                        rv.Add_Error(PlanCalc.Blocked, XDF.ZZ (257897));
                    }
                    return rv;
                }
            }
            // A fixed reference ID with no matching grade group, for example a location left at
            // NoSelection, blocks the plan.
            if(Reference_ID!=ReferenceID.Custom&&Fixed_Reference==null) {
                if(!ignore_incomplete_data_entry) {
                    var err = rv.Add_Error(PlanCalc.Blocked, XDF.ZZ (257897));
                }
                return rv;
            }
        }
        // The base frequency check runs only with a mode set. A None mode is an error except on
        // Si5341, which Write lets mark XA/XB unused.
        if(Mode!=ModeID.None) {
            rv.Add(XDF.ZZ (257942), base.Check(ignore_incomplete_data_entry));
        }
        else if(Design.Arch_ID!=Si538xArchID.Si5341) {
            if(!ignore_incomplete_data_entry) {
                rv.Add_Error(PlanCalc.Allow, XDF.ZZ (257957));
            }
        }

        if(rv.Num_Errors>0) { return rv; }

        if(Design.Part.Supports_Embedded_XAXB) {
            // With PiCal inner-loop calibration, a frequency outside the allowed list produces a
            // warning that names every allowed frequency.
            if(Design.Meta.Inner_Loop_Cal == InnerLoopCalibration.PiCal) {
                if(!Is_Wireless_Allowed_Frequency) {
                    var xtal_freqs = QGL.LZ(Wireless_Allowed_Frequencies.Select(freq => freq.ToFreqString()), XDF.ZZ (121655));
                    rv.Add_Warning(PlanCalc.Allow, XDF.ZZ (258004), xtal_freqs);
                }
            }
        }

        // Warns for an XTAL frequency strictly between the minimum and 48 MHz, unless XAXB_Min is
        // set in the planner. Example: Si5341 with XTAL at 25 MHz gives 25 > 24.97 and 25 < 48, so
        // it warns; exactly 48 MHz does not warn.
        var f= 48.0e+6;
        if(Frequency!=null) {
            if(Frequency>Frequency_Min()) {
                    if(Frequency<f) {
                        if(!Design.Planner_Config.Has(Si538xFreqPlannerPropertyID.XAXB_Min)) {
                            if(Mode == ModeID.XTAL) {
                                var xox_type = Mode==ModeID.XTAL ? XDF.ZZ (151091) : XDF.ZZ (151100);
                                rv.Add_Warning(PlanCalc.Allow, XDF.ZZ (258202), xox_type, Frequency.ToFreqString()
                                                ).Footnote = XDF.ZZ (258259)+xox_type+XDF.ZZ (258449)+xox_type+XDF.ZZ (258647);
                            }
                        }
                    }
                }
        }

        if(!rv.Has_Error) {
            IEnumerable<Double> ifs = this.Ideal_Frequencies();
            if(ifs.Any()) {
                // The frequency is converted to Double and matched exactly. A W part at 50 MHz
                // passes, while 49 MHz warns, with the wording chosen by whether there is one
                // ideal value or several.
                if(!ifs.Contains((Double)RationalFraction.GA(Frequency))) {
                    var str = ifs.Count()==1 ? XDF.ZZ (258998) : XDF.ZZ (258991);
                    var dci= rv.Add_Warning(PlanCalc.Allow, XDF.ZZ (259003)+Frequency.ToFreqString()+XDF.ZZ (259034)+Ideal_Frequencies_String(false)+XDF.ZZ (113876)+str+XDF.ZZ (259127)
                    );
                }
            }
        }
        return rv;
    }

	ClockConfigMode ISi538xInputPortClock.Mode {
		get {
			if(Mode==ModeID.None) {return ClockConfigMode.Disabled;}
			return ClockConfigMode.Enabled;
		}
	}

    /// <summary>
    /// The design must be assigned first, since Frequency and the ID setters read it. In a Ver1
    /// model, parts without embedded XA/XB become Custom/External, and otherwise only
    /// Fixed_48P0231MHz is placed Internal. The method then marks the data Ver2 and applies any
    /// single-grade choice.
    /// </summary>
    internal void VY(Si538xDesign design) {
        Design = design;
        if(String.IsNullOrEmpty(Frequency_User)) {
            Frequency_User = Frequency.ToFreqString(RationalFraction.FormatMode.Exact);
        }
        if(Data_Model_Version == DataModelVersion.Ver1) {
            if(!Design.Part.Supports_Embedded_XAXB) {
                Reference_ID = ReferenceID.Custom;
                Location_ID = LocationID.External;
            }
            else {
                Location_ID = Reference_ID == ReferenceID.Fixed_48P0231MHz ? LocationID.Internal : LocationID.External;
            }
        }
        Data_Model_Version = DataModelVersion.Ver2;
        Select_Single_Grade_Reference();
    }

    /// <summary>
    /// Looks at all grades, not only fixed-reference ones. ID and location are settled
    /// independently: two grades sharing one Ref_ID but different locations get the ID set and the
    /// location left as it was.
    /// </summary>
    private void Select_Single_Grade_Reference() {
        var grades = Design.Part.Grades;
        var ref_ids = grades.Select(grade => grade.Ref_ID).Distinct();
        if(ref_ids.Count()==1) { Reference_ID = ref_ids.First(); }
        var ref_locs = Design.Part.Grades.Select(grade => grade.Ref_Loc).Distinct();
        if(ref_locs.Count()==1) { Location_ID = ref_locs.First(); }
    }

    /// <summary>
    /// Mode and reference ID changes are also forwarded to the owning collection.
    /// </summary>
    protected override bool Resend_NotifyPropertyChanged_To_Collection(string property_name) {
        if(property_name==Mode_Key || property_name==XDF.ZZ (257667)) {
            return true;
        }
        else {
            return base.Resend_NotifyPropertyChanged_To_Collection(property_name);
        }
    }

    /// <summary>
    /// An enabled override with a value supplies the frequency of its ClockFrequency; otherwise the
    /// part default applies.
    /// </summary>
    private Double Frequency_Min() {
        var fpc_config = Design.Planner_Config;
        if(fpc_config != null) {
            var ovr = fpc_config.Override(Si538xFreqPlannerPropertyID.XAXB_Min);
            if(ovr != null && ovr.Enabled && ovr.Value != null) {
                return (Double)RationalFraction.GA((ovr.Value as ClockFrequency).Frequency);
            }
        }
        return Default_Frequency_Double_Min;
    }

    private Double Frequency_Max() {
        var fpc_config = Design.Planner_Config;
        if(fpc_config != null) {
            var ovr = fpc_config.Override(Si538xFreqPlannerPropertyID.XAXB_Max);
            if(ovr != null && ovr.Enabled && ovr.Value != null) {
                return (Double)RationalFraction.GA((ovr.Value as ClockFrequency).Frequency);
            }
        }
        return Default_Frequency_Double_Max;
    }

    /// <summary>
    /// Branch order decides the outcome. The W-part and Gen1 embedded-XTAL branches return early
    /// and skip the final single-grade selection.
    /// </summary>
    internal void Set_Defaults() {
        if(Design.Meta.Is_W_Part) {
            Mode = ModeID.ExtClock;
            Frequency = RationalFraction.OA(48.0e+6);
            return;
        }
        else if(Design.Meta.Is_Wireless_Gen1_Embedded_XTAL_Part) {
            Location_ID = LocationID.External;
            Reference_ID = ReferenceID.Custom;
            Mode = ModeID.ExtClock;
            Frequency = RationalFraction.OA(54.0e+6);
            return;
        }
        else if(Design.Variant_ID==Si538xVariantID.Si5347 && Design.Gen >= Si538xGenerationID.Second) {
            Location_ID = LocationID.External;
            Reference_ID = ReferenceID.Custom;
            Frequency = Default_Frequency;
        }
        else if(Design.Part.Supports_Embedded_XAXB) {
            Location_ID = LocationID.NoSelection;
            Reference_ID = ReferenceID.NoSelection;
            var g = Design.Part.Grades;
            // A single grade gives its reference ID, that ID's frequency and any mode it carries.
            if(g.Count()==1) {
                Reference_ID = g[0].Ref_ID;
                Frequency = RationalFraction.OA(Si538xUtils.Ref_ID_To_Frequency(Reference_ID));
                if(g[0].Ref_Mode != null) {
                    Mode = g[0].Ref_Mode.Value;
                }
            }
            var fr = Fixed_References();
            // Only one grade together with exactly one fixed reference keeps that choice. In every
            // other case the ID is reset to NoSelection with XTAL mode and the default frequency,
            // before the single-grade pass at the end runs again.
            if(g.Count()==1 && fr.Count()==1) {
                Frequency = RationalFraction.OA(fr.First().Frequency);
                var mode=fr.First().Mode;
                if(mode != null) { Mode = mode.Value; }
            }
            else {
                Reference_ID = ReferenceID.NoSelection;
                Mode = ModeID.XTAL;
                Frequency = Default_Frequency;
            }
        }
        else {
            // Parts without embedded XA/XB default to XTAL on Si5348 and to None elsewhere.
            Mode=Design.Arch_ID==Si538xArchID.Si5348 ? ModeID.XTAL : ModeID.None;
            Frequency=Default_Frequency;
        }
        Select_Single_Grade_Reference();
	}

    [Serializable]
    public enum DataModelVersion {
        Ver1,
        Ver2,
    }

    [Serializable]
    public enum LocationID {
        NoSelection=0,
        Internal=1,
        External=2,
        // Names the Si538x views use: the same value where only the spelling differs, else a value of its own
        PCB_Main, SMA, HARDWARE_PIN, INTERNAL_OSC_XO, ON_REF_XAXB_PINS, ON_XAXB_PINS,
        // The AGile XA/XB view's name of the crystal pins
        XA_XB = ON_XAXB_PINS,
    }

    [Serializable]
    public enum ModeID { None=0, XTAL, ExtClock,
        // The Si5341 views' modes: values of their own
        ClockBuffer = 3, VCXO, Internal, External, States }

    [Serializable]
    public enum ReferenceID { NoSelection, Custom,
        /// <summary>
        /// Written to and read from XML under the short name "E".
        /// </summary>
        [XmlEnum("E")] Fixed_48P0231MHz,
        Fixed_48MHz,
        Fixed_54MHz,
        // Names the Si538x code uses: values of their own
        XAXB,
        Buffered,
        Disabled,
        External_Clock, XO_External, IO, Hand_YOKE,
        FREE_RUNNING_100M, FREE_RUNNING_195M, LO_BW_PLL_BASED_CLOCK,
        // The AGile XA/XB view's names: the crystal (as the reference panel's crystal radio takes it) and the external clock
        XTAL = XO_External, External = External_Clock, }

    // The design's name when it is read from a file: the design set again.

    internal void Post_Deserialize(Si538xDesign design) { Design = design; }
}
}
