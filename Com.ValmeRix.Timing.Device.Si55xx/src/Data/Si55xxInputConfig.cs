/*
 * Models one clock input pin of an Si55xx design: its buffer type, its holdover-reference role,
 * its zero-delay (ZDM) behaviour and four monitor sub-configurations (LOS, STHO, OOF, PHMON), each
 * read and written through a key string. PLL-assignment queries are forwarded to a per-input
 * Si55xxInputHelper. Frequency, Frequency_User and Edit_Mode change meaning in ZDM mode, where the
 * input reports the frequency of the PLL-mode input on its first PLL. Check collects plan errors
 * and warnings and then appends each monitor's own check, and Write pushes channel-indexed values
 * into a PyCBProDictionary. Post_Deserialize must rebind the input to its design; outside
 * construction and deserialization, Mode or frequency changes enable the monitors and may claim a
 * free output as the ZDB output.
 */
using System;
using System.Xml.Serialization;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Numerics;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using System.Text.RegularExpressions;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using Ka = Com.ValmeRix.Timing.Device.PyDesign;
using Ur = Com.ValmeRix.Timing.Misc;
using Bo = Com.ValmeRix.Timing.Device.Data;
using Bp = Com.ValmeRix.Timing.Device.Misc;
using Bw = Com.ValmeRix.Timing.Device.Si55xx.Misc;
using Bt = Com.ValmeRix.Timing.Device;
using Ts = Com.ValmeRix.Timing.Device.Si55xx.Data;
using Uq = Com.ValmeRix.Timing.Device.PyDesign.PyCBProEngine;
using Us = Com.ValmeRix.Timing.Device.Si55xx.IO;
using Uu = Com.ValmeRix.Timing.Device.Data.ClockConfigMode;
using Uv = Com.ValmeRix.Timing.Misc.RationalFraction.HOL;
using Uw = Com.ValmeRix.Timing.Misc.RationalFraction;
using Ux = Com.ValmeRix.Timing.Misc.RationalFraction.FormatMode;
using Vd = Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxPLLID;
using Vn = Com.ValmeRix.Timing.Device.Data.PlanCalc;
using Vj = Com.ValmeRix.Timing.Device.Data.ClockConfig;
using Vv = Com.ValmeRix.Timing.Device.Data.DesignCheckResult;
using Vp = Com.ValmeRix.Timing.Device.Data.DesignCheckIssue;
using Wt = Com.ValmeRix.Timing.Device.Data.SingleDeviceDesign<Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxPartFamilyService, Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign, Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxConfig, Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesignMeta, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegisterMap, Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxRegmapRevision, Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxDeviceRevision, Com.ValmeRix.Timing.Device.Si55xx.Si5500Field, Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxPart, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegmapSetting, Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegmapRegister>;
using Ws = Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign;
using Wy = Com.ValmeRix.Timing.Device.DesignClockInputConfig<Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign>;
using Xz = Com.ValmeRix.Timing.Misc.PelsaRel<string>;
using A0x = Com.ValmeRix.Timing.Device.Si55xx.Si5500Field;
using A1v = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxInputInfo;
using A0v = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxPartFamilyService;
using A3l = Com.ValmeRix.Timing.Device.Si55xx.Si5500Field;
using A5n = Com.ValmeRix.Timing.Device.Data.DesignClockOutputCommonSupplyGroup<Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxOutputConfig>;
using A5z = Com.ValmeRix.Timing.Device.PyDesign.PyFreqPlannerPropertyID;
using A5x = Com.ValmeRix.Timing.Device.PyDesign.PyFreqPlanSolver<Com.ValmeRix.Timing.Device.Si55xx.Data.Si55xxDesign, Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxEstimatedPowerSet, Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Si55xxFreqPlan>.PyFreqPlannerConfig;
using A5v = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxEstimatedPowerHelper;
using A5p = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxEstimatedPowerSet;
using A5r = Com.ValmeRix.Timing.Device.Si55xx.FrequencyPlan.Si55xxFreqPlan;
using A4v = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxPart;
using A4x = Com.ValmeRix.Timing.Device.PyDesign.PyFreqPlannerPropertyOverride;
using A3x = Com.ValmeRix.Timing.Device.IO.IOfflineDUT;
using A3v = Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegisterMap;
using A3t = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxRegmapRevision;
using A3r = Com.ValmeRix.Timing.Device.Si55xx.Misc.Si55xxDeviceRevision;
using A1x = Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegmapSetting;
using A2v = Com.ValmeRix.Timing.Device.Si55xx.IO.Si55xxRegmapRegister;

namespace Com.ValmeRix.Timing.Device.Si55xx.Data
{
	/// <summary>
	/// A serializable input configuration. The parameterless constructor leaves Helper and the
	/// monitors unset until Attach_To_Design runs, while the design constructor builds them at
	/// once.
	/// </summary>
	[Serializable()]
    [A.VT]
    public class Si55xxInputConfig : Wy, ISi55xxDesignComponent, Uq.IDefineConfig
	{
        /// <summary>
        /// Storage keys for the holdover type and the four monitor sub-configurations. The
        /// properties below read and write through these keys, so changing a value changes where
        /// saved data is looked up.
        /// </summary>
        public static String Holdover_Reference_Type_Key = A.FNF.ZZ(22040);
        public static String LOS_Key = A.FNF.ZZ(22258);
        public static String STHO_Key = A.FNF.ZZ(22265);
        public static String OOF_Key = A.FNF.ZZ(22274);
        public static String PHMON_Key = A.FNF.ZZ(22281);

        /// <summary>
        /// Used by serialization. Design, Helper and the monitors are filled in later by
        /// Post_Deserialize through Attach_To_Design.
        /// </summary>
        public Si55xxInputConfig()
        {
        }

        public Si55xxInputConfig
            ( Si55xxDesign design
            , Int32 index
            , String name
            )
            : base(design, index, name)
        {
            // Helper is created before the monitors, and the PLL-assignment members below all go
            // through it.
            this.Helper = new Si55xxInputHelper(this);
            this.LOS = new Si55xxInputClockLOSConfig(this);
            this.STHO = new Si55xxInputClockSTHOConfig(this);
            this.OOF = new Si55xxInputClockOOFConfig(this);
            this.PHMON = new Si55xxInputClockPHMONConfig(this);
        }

        /// <summary>
        /// Storage key for Buffer_Mode. Resend_NotifyPropertyChanged_To_Collection also forwards
        /// changes under this key to the owning collection.
        /// </summary>
        public static readonly String Buffer_Mode_Key = A.FNF.ZZ(23683);
        

        #region Properties

		/// <summary>
		/// Not serialized; Attach_To_Design rebuilds it after loading.
		/// </summary>
		[XmlIgnore]
		public Si55xxInputHelper Helper { get; private set; }

        /// <summary>
        /// Finds the metadata entry whose short pin name equals Name. First throws
        /// InvalidOperationException when none matches, so Channel and Write fail for an input with
        /// an unknown name.
        /// </summary>
        public Si55xxInputInfo Info
        {
            get
            {
                return this.Design.Meta.Inputs().First(info => info.Pin_Name_Short == this.Name);
            }
        }        
        /// <summary>
        /// Nullable, where null means no choice has been made yet. Check reports null as an error
        /// only for inputs that Can_Be_Holdover_Reference.
        /// </summary>
        public Si55xxHoldoverReferenceType? Holdover_Reference_Type 
        { 
            get { return SLZ<Si55xxHoldoverReferenceType?>(Holdover_Reference_Type_Key); } 
            set { TLZ(Holdover_Reference_Type_Key, value); }
        }

        /// <summary>
        /// A ZDM input reports XO edit mode whatever the base would return. Every other mode defers
        /// to the base.
        /// </summary>
        public override ClockEditMode Edit_Mode
        {
            get
            {
                if (this.Is_ZDB)
                {
                    return ClockEditMode.XO;
                }
                return base.Edit_Mode;
            }
        }

        /// <summary>
        /// True only when all four conditions hold: the input is assigned to PLL R, it is in the
        /// frequency plan, the topology is Dual_Reference, and it is not in ZDM mode. Any one
        /// failing gives false.
        /// </summary>
        public Boolean Can_Be_Holdover_Reference
        {
            get
            {
                if (this.Is_Assigned_To_PLL(Vd.R) == true)
                {
                    if (this.Include_In_Freq_Plan)
                    {
                        var dual = this.Design.Config.Topology.Dual_Reference == true;
                        if (dual)
                        {
                            return this.Is_ZDB == false;
                        }
                    }                  
                }
                return false;
            }
        }

        /// <summary>
        /// Needs eligibility plus a type of OCXO or TCXO. None, null or an ineligible input all
        /// give false.
        /// </summary>
        public Boolean Is_Holdover_Reference
        {
            get
            {
                if (this.Can_Be_Holdover_Reference)
                {
                    if (this.Holdover_Reference_Type == Si55xxHoldoverReferenceType.OCXO)
                    {
                        return true;
                    }
                    else if (this.Holdover_Reference_Type == Si55xxHoldoverReferenceType.TCXO)
                    {
                        return true;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// An ineligible input and a None type both return the same string (16221). A null type
        /// gets its own string, and an enum value outside the three handled cases throws
        /// NotSupportedException.
        /// </summary>
        public String Holdover_Reference_Type_Label
        {
            get
            {
                if (this.Can_Be_Holdover_Reference == false)
                {
                    return A.FNF.ZZ(16221);
                }
                else
                {
                    if (this.Holdover_Reference_Type == null)
                    {
                        return A.FNF.ZZ(22087);
                    }
                    switch (this.Holdover_Reference_Type.Value)
                    {

                        case Si55xxHoldoverReferenceType.None:
                            {
                                return A.FNF.ZZ(16221);
                            }
                        case Si55xxHoldoverReferenceType.OCXO:
                            {
                                return A.FNF.ZZ(22112);
                            }
                        case Si55xxHoldoverReferenceType.TCXO:
                            {
                                return A.FNF.ZZ(22121);
                            }
                        default:
                            throw new NotSupportedException();
                    }

                }
            }
        }

        /// <summary>
        /// This will deal with the  CMOS-only pair
        /// </summary>
        public Boolean Is_Secondary_CMOS_Only
        {
            get
            {
                return this.Primary_Input != null;
            }
        }

        /// <summary>
        /// Matches Name against a pattern and, on success, forms the primary's key from the match
        /// result and looks it up in the design's inputs. A name that does not match gives null,
        /// which makes Is_Secondary_CMOS_Only false.
        /// </summary>
        public Si55xxInputConfig Primary_Input
        {
            get
            {
                Match match = Regex.Match(this.Name, A.FNF.ZZ(22130));
                if (match.Success)
                {
                    var primary_key = match.Result(A.FNF.ZZ(22135));
                    var all = this.Design.Config.Inputs;
                    var primary = all[primary_key];
                    return primary;
                }
                return null;
            }            
        }

        /// <summary>
        /// A secondary input is ignored unless its primary is both CMOS and in use (Mode not None).
        /// A primary input is never ignored here.
        /// </summary>
        public Boolean Ignore
        {
            get
            {
                if (this.Is_Secondary_CMOS_Only)
                {
                    if (this.Primary_Input.Buffer_Mode == Si55xxInputBufferMode.CMOS && this.Primary_Input.Mode != ClockConfigMode.None)
                    {
                        return false;
                    }
                    return true;
                }
                return false;
            }
        }

        public Boolean Is_REF
        {
            get { return this.Name == A.FNF.ZZ(7377); }
        }

        /// <summary>
        /// A disabled input is never PPS. Otherwise the input gives false when RationalFraction.LA
        /// against null fails, and in all other cases returns RationalFraction.ZA of Frequency
        /// against 1.0.
        /// </summary>
        public Boolean Is_PPS
        {
            get
            {
                if (this.Is_Enabled)
                {
                    if (RationalFraction.LA(this.Frequency, null) == false)
                    {
                        return false;
                    }
                    return RationalFraction.ZA(this.Frequency, 1.0);
                }
                return false;
            }
        }

        public Boolean Is_PPS_Or_ZDB
        {
            get
            {
                if (this.Is_PPS)
                    return true;
                return this.Is_ZDB;
            }
        }

        /// <summary>
        /// A secondary input always reads CMOS, whatever is stored. The setter still writes under
        /// Buffer_Mode_Key, so the stored value shows again only if the input stops being
        /// secondary.
        /// </summary>
        public Si55xxInputBufferMode? Buffer_Mode
        {
            get
            {
                if (this.Is_Secondary_CMOS_Only)
                    return Si55xxInputBufferMode.CMOS;
                return SLZ<Si55xxInputBufferMode?>(Buffer_Mode_Key);
            }
            set { TLZ(Buffer_Mode_Key, value); }
        }

        public Boolean Is_Buffer_Mode_Differential
        {
            get { return this.Buffer_Mode == Si55xxInputBufferMode.Differential; }
        }

        public Boolean Is_Buffer_Mode_CMOS
        {
            get { return this.Buffer_Mode == Si55xxInputBufferMode.CMOS; }
        }

        /// <summary>
        /// An unused input gets the same string (16221) used for an ineligible holdover type. A
        /// null buffer mode has its own label, and any other enum value throws.
        /// </summary>
        public String Buffer_Mode_Label
        {
            get
            {
                if (this.Mode == ClockConfigMode.None)
                    return A.FNF.ZZ(16221);

                switch (this.Buffer_Mode)
                {
                    case null: return A.FNF.ZZ(22174);
                    case Si55xxInputBufferMode.Differential: return A.FNF.ZZ(22149);
                    case Si55xxInputBufferMode.CMOS: return A.FNF.ZZ(22140);
                    default: throw new Exception(A.FNF.ZZ(22205));
                }
            }
        }

		/// <summary>
		/// The monitor sub-configurations are stored under their keys. Attach_To_Design replaces a
		/// null value read from storage with a new instance, so after attachment these are
		/// non-null.
		/// </summary>
		public Si55xxInputClockLOSConfig LOS 
        { 
            get { return SLZ<Si55xxInputClockLOSConfig>(LOS_Key); } 
            set { OLZ(LOS_Key, value); } 
        }

		public Si55xxInputClockSTHOConfig STHO 
        { 
            get { return SLZ<Si55xxInputClockSTHOConfig>(STHO_Key); } 
            set { OLZ(STHO_Key, value); } 
        }

		public Si55xxInputClockOOFConfig OOF 
        { 
            get { return SLZ<Si55xxInputClockOOFConfig>(OOF_Key); } 
            set { OLZ(OOF_Key, value); } 
        }

		public Si55xxInputClockPHMONConfig PHMON 
        { 
            get { return SLZ<Si55xxInputClockPHMONConfig>(PHMON_Key); } 
            set { OLZ(PHMON_Key, value); } 
        }

        public Boolean Is_Buffer_Mode_Editable
        {
            get { return true; }
        }

        /// <summary>
        /// The REF input can always take a frequency. Every other input needs the base condition
        /// and a chosen buffer mode, so a null Buffer_Mode blocks entry.
        /// </summary>
        public override Boolean Is_Ready_For_Frequency_Entry
        {
            get 
            {
                if (this.Is_REF)
                {
                    return true;
                }
                else
                {
                    if (base.Is_Ready_For_Frequency_Entry == true)
                    {
                        return this.Buffer_Mode != null;
                    }
                }
                return false;
            }
        }

        public Boolean Supports_LOS
        {
            get { return this.Mode != ClockConfigMode.None; }
        }

        public Boolean Supports_OOF
        {
            get { return this.Mode != ClockConfigMode.None; }
        }

        public Boolean Supports_PHMON
        {
            get { return this.Mode != ClockConfigMode.None; }
        }

        /// <summary>
        /// Needs both OOF and LOS support. Since both, like STHO and PHMON, only test Mode against
        /// None, this also reduces to Mode not None.
        /// </summary>
        public Boolean Supports_HSW
        {
            get
            {
                if (this.Supports_OOF)
                    return this.Supports_LOS;
                return false;
            }
        }

        public Boolean Supports_STHO
        {
            get { return this.Mode != ClockConfigMode.None; }
        }
        
        public Int32 Channel
        {
            get { return this.Info.Channel; }
        }

        public Boolean Is_ZDB
        {
            get { return this.Mode == ClockConfigMode.ZDM; }
        }

        /// <summary>
        /// Null unless this input is in ZDM mode. Otherwise it returns the first included ZDB
        /// output on the same PLL as this input's first assigned PLL. With no PLL assigned, pll?.ID
        /// is null and the match is against outputs whose PLL is null.
        /// </summary>
        public Si55xxOutputConfig ZDB_Output
        {
            get
            {
                if (this.Is_ZDB == false)
                    return null;
                var pll = this.PLLs_Assigned_To().FirstOrDefault();
                return this.Design.Config.Outputs.Cast<Si55xxOutputConfig>().FirstOrDefault(output => output.Include_In_Freq_Plan == true && output.Is_ZDB == true && output.PLL == pll?.ID);
            }        
        }

        /// <summary>
        /// In ZDM mode the getter reports the frequency of the PLL-mode input found by
        /// ZDB_Input_To_Track, or null when there is none. The setter always writes the base value,
        /// so a ZDM input can hold a stored frequency it does not report.
        /// </summary>
        [XmlIgnore]
        public override RationalFraction Frequency 
        { 
            get 
            {
                if (this.Is_ZDB)
                {
                    Si55xxInputConfig track = this.ZDB_Input_To_Track();
                    if (track != null)
                    {
                        return track.Frequency;
                    }
                    else
                    {
                        return null;
                    }
                }
                return base.Frequency;
            }
            set
            {
                base.Frequency = value;
            }
        }
        
        /// <summary>
        /// Follows the same ZDM tracking rule as Frequency. The setter runs the base assignment
        /// inside Si55xxUtils.Run_Without_Resetting_Unadjustables for this design.
        /// </summary>
        public override String Frequency_User 
        {
            get
            {
                if (this.Is_ZDB)
                {
                    Si55xxInputConfig track = this.ZDB_Input_To_Track();
                    if (track != null)
                    {
                        return track.Frequency_User;
                    }
                    else
                    {
                        return null;
                    }
                }
                return base.Frequency_User;
            }
            set
            {
                Si55xxUtils.Run_Without_Resetting_Unadjustables(this.Design, () => base.Frequency_User = value);
            }
        }
        
        public override ClockConfigMode Mode 
        { 
            get
            {
                return base.Mode;
            }
            
            // As with Frequency_User, the base Mode assignment runs inside
            // Run_Without_Resetting_Unadjustables. The base then raises the change that
            // OnPropertyChanged handles.
            set 
            {
                Si55xxUtils.Run_Without_Resetting_Unadjustables(this.Design, () => base.Mode = value);
            }
        }

        public Si55xxInputClockPLLConfig PLL_Config(Si55xxPLLID pll_id)
        {
            return this.Helper.PLL_Config(pll_id);
        }

        public A.MultiLineText PLLs_Assigned_To_Names()
        {
            return this.Helper.PLLs_Assigned_To_Names();
        }

        public List<Si55xxPLLConfig> PLLs_Assigned_To()
        {
            return this.Helper.PLLs_Assigned_To();
        }

        public Boolean Is_Assigned_To_PLL(Si55xxPLLID pll_id)
        {
            return this.Helper.Is_Assigned_To_PLL(pll_id);
        }

        public Boolean Is_Assigned_To_PLL()
        {
            return this.Helper.Is_Assigned_To_PLL();
        }

		#endregion
		
		#region Methods
		
        /// <summary>
        /// Appends the assigned PLL names only when the part has more than one PLL and Mode is PLL
        /// or Cascade_Slave. For example, a single-PLL part always gets the plain base string.
        /// </summary>
        public override String ToString(Ux frac_mode, Uv repeating_decimal_mode = Uv.PAF, Int32 max_decimal_places = 16)
        {
            var frac_string = base.ToString(frac_mode, repeating_decimal_mode, max_decimal_places);
            if (this.Design.Part.Num_PLLs == 1 || (this.Mode != ClockConfigMode.PLL && this.Mode != ClockConfigMode.Cascade_Slave))
            {
                return frac_string;
            }
            return frac_string + A.FNF.ZZ(22292) + ((Xz)this.PLLs_Assigned_To_Names()).AZ(A.FNF.ZZ(17811));
        }

        /// <summary>
        /// An unused input returns an empty result at once, so its monitors are not checked either.
        /// The checks that follow add to one result in a fixed order.
        /// </summary>
        public override DesignCheckResult Check(Boolean ignore_incomplete_data_entry)
        {
            var result = new Vv();

            if (this.Mode == ClockConfigMode.None)
            {
                return result;
            }
            
            // A ZDM input may follow only one PLL. An assignment to two or more PLLs is a plan
            // error.
            if (this.Is_ZDB == true)
            {
                if (this.PLLs_Assigned_To().Count > 1)
                {
                    result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22313));
                }
            }

            // A secondary input whose primary runs in PLL mode needs the primary's buffer set to
            // CMOS. Otherwise a plan error names both inputs.
            if (this.Is_Secondary_CMOS_Only)
            {
                if (this.Primary_Input.Mode == ClockConfigMode.PLL)
                {
                    if (this.Primary_Input.Is_Buffer_Mode_CMOS != true)
                    {
                        Vp pp0 = result.Add_Error(Vn.Plan, A.FNF.ZZ(22412) + this.Name + A.FNF.ZZ(22423) + this.Primary_Input.Name + A.FNF.ZZ(22450));
                    }
                }
            }

            if (this.Include_In_Freq_Plan)
            {
                if (ignore_incomplete_data_entry == false)
                {
                    // A missing buffer mode is an error, except for the REF input when the
                    // reference type is XTAL.
                    if (this.Buffer_Mode == null)
                    {
                        if ((this.Is_REF == true && this.Design.Config.Reference.Type == Si55xxRefType.XTAL) == false)
                        {
                            Vp pp3 = result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22521));
                        }
                    }

                    // The 8000 bound is checked only for differential buffers. The same value is
                    // the lower bound that Frequency_Ranges uses for non-REF inputs.
                    var f_min = 8000.0;
                    if (this.Buffer_Mode == Si55xxInputBufferMode.Differential)
                    {
                        if (RationalFraction.LA(this.Frequency, null) == true)
                        {
                            if (RationalFraction.WA(this.Frequency, f_min) == true)
                            {
                                Vp pp6 = result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22592) + Units.CZ(f_min) + A.FNF.ZZ(7276));
                            }
                        }
                    }

                    // Every included input except REF must be assigned to at least one PLL.
                    if (this.Is_Assigned_To_PLL() == false && this.Is_REF == false)
                    {
                        Vp pp1 = result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22724));
                    }                
                
                    // Captured before the holdover-type check, so a missing holdover type alone
                    // does not stop base.Check. Any earlier error in this block skips base.Check.
                    Boolean check_more = result.Has_Error == false;

                    if (this.Can_Be_Holdover_Reference)
                    {
                        if (this.Holdover_Reference_Type == null)
                        {
                            result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22791));
                        }
                    }

                    if (check_more == true)
                    {
                        result.Add(base.Check(ignore_incomplete_data_entry));
                    }
                }
            }

            // Holdover limits apply only to included inputs on PLL R. A holdover reference whose
            // frequency passes RationalFraction.FA against 10e6 adds an error.
            if (this.Include_In_Freq_Plan && this.Is_Assigned_To_PLL(Vd.R))
            {
                if (RationalFraction.LA(this.Frequency, null) == true)
                {
                    var fBW_max_holdover = RationalFraction.OA(0);
                    if (RationalFraction.LA(this.Frequency, fBW_max_holdover) == true)
                    {
                        var frdb_max_1 = 10e6;
                        if (this.Is_Holdover_Reference == true && RationalFraction.FA(this.Frequency, frdb_max_1) == true)
                        {
                            Vp pp3 = result.Add_Error(Vn.Plan, this.Name + A.FNF.ZZ(22874) + Units.CZ(frdb_max_1) + A.FNF.ZZ(22937));
                        }
                    }
                }    
            }

            // The CMOS warning is added only when no errors have been recorded so far. It fires
            // for an included CMOS input whose Frequency_Double is exactly 1.0.
            if (result.Num_Errors == 0)
            {
                if (this.Include_In_Freq_Plan == true)
                {
                    if (this.Is_Buffer_Mode_CMOS == true)
                    {
                        if (this.Frequency_Double == 1.0)
                        {
                            if (this.Buffer_Mode == Si55xxInputBufferMode.CMOS)
                            {
                                Vp pp6 = result.Add_Warning(Vn.Unknown, A.FNF.ZZ(22958));
                            }
                        }
                    }
                }
            }
            
            // The monitor checks run for every input whose Mode is not None, whatever the earlier
            // errors were.
            result.Add(this.LOS.Check(ignore_incomplete_data_entry));
            result.Add(this.STHO.Check(ignore_incomplete_data_entry));
            result.Add(this.OOF.Check(ignore_incomplete_data_entry));
            result.Add(this.PHMON.Check(ignore_incomplete_data_entry));

            return result;
        }

        /// <summary>
        /// Builds a flat list of bound values from buffer type and REF status. For a non-REF
        /// differential input assigned only to PLL A, the result is 0.5, 0.5, 1.0, 1.0, 8000, 1e9.
        /// A null Buffer_Mode takes the non-CMOS branch, and assignment to two PLLs adds nothing in
        /// front.
        /// </summary>
        public override A.FrequencyRangeList Frequency_Ranges()
        {
            var fMin = 8000.0;
            var list = new List<Double>();
            if (this.Buffer_Mode != Si55xxInputBufferMode.CMOS)
            {
                if (this.Is_REF)
                {
                    list.AddRange(new[] { 30.72e6, 983.04e6 });
                }
                else
                {
                    list.AddRange(new[] { fMin, 1.0e9 });
                }
            }
            else
            {
                if (this.Is_REF)
                {
                    list.AddRange(new[] { 30.72e6, 250e6 });
                }
                else
                {
                    list.AddRange(new[] { fMin, 250e6 });
                }
            }

            var pAssignedTo = this.PLLs_Assigned_To().ToList();
            if (pAssignedTo.Count == 1)
            {
                if (pAssignedTo[0].ID == Si55xxPLLID.A)
                {
                    list.InsertRange(0, new[] { 0.5, 0.5, 1.0, 1.0 });
                }
            }
            return A.FrequencyRangeList.OZ(list.ToArray());
        }

        /// <summary>
        /// Writes nothing for an input outside the frequency plan. Keys are formatted with the
        /// metadata channel, and the buffer value is 0 for Differential and 1 for any other value,
        /// including CMOS and null.
        /// </summary>
        public void Write(PyCBProDictionary vars)
        {
            if (this.Include_In_Freq_Plan)
            {
                vars.Set(String.Format(A.FNF.ZZ(23608), this.Info.Channel), this.Frequency);
                vars.Set(String.Format(A.FNF.ZZ(23621), this.Info.Channel), this.Buffer_Mode == Si55xxInputBufferMode.Differential ? 0 : 1);
                this.LOS.Write(vars);
                this.STHO.Write(vars);
                this.OOF.Write(vars);
                this.PHMON.Write(vars);
            }
        }

        /// <summary>
        /// Uses only the first assigned PLL and returns its first assigned input in PLL mode. ZDM
        /// inputs, including this one, are never picked, so a PLL with no PLL-mode input gives
        /// null.
        /// </summary>
        public Si55xxInputConfig ZDB_Input_To_Track()
        {
            Si55xxPLLConfig pll = this.PLLs_Assigned_To().FirstOrDefault();
            if (pll == null)
            {
                return null;
            }
            else
            {
                return pll.Assigned_Inputs(false).FirstOrDefault(input => input.Mode == ClockConfigMode.PLL);
            }
        }

        /// <summary>
        /// Collects the requested parts and joins them with A.QGL.LZ. The REF input is named by the
        /// reference's pin label rather than its own Name.
        /// </summary>
        public String Label(Si55xxInputConfig.LabelComponent components = Si55xxInputConfig.LabelComponent.All, Int32 frequency_max_decimal_places = 4, RationalFraction.HOL repeating_decimal_mode = RationalFraction.HOL.PAF)
        {
            var list = new List<String>();

            if (components.HasFlag(LabelComponent.Name))
            {
                if (this.Name == A.FNF.ZZ(7377))
                {
                    list.Add(this.Design.Config.Reference.Input_Pin_Label);
                }
                else
                {
                    list.Add(this.Name);
                }
            }

            // An unused input shows only its name and a marker, never a frequency. A frequency not
            // yet known, or a ZDB input with nothing to track, leaves the frequency out.
            if (this.Mode == ClockConfigMode.None)
            {
                list.Add(A.FNF.ZZ(23652));
            }
            else
            {
                if (components.HasFlag(LabelComponent.Frequency) && this.Frequency != null)
                {
                    list.Add(this.Frequency.ToFreqString(Ux.PA, repeating_decimal_mode, frequency_max_decimal_places));
                }

                if (components.HasFlag(LabelComponent.ZDM))
                {
                    if (this.Is_ZDB)
                    {
                        list.Add(A.FNF.ZZ(23669));
                    }
                }

                if (components.HasFlag(LabelComponent.HO))
                {
                    if (this.Is_Holdover_Reference)
                    {
                        list.Add(A.FNF.ZZ(23680) + Holdover_Reference_Type_Label + A.FNF.ZZ(7276));
                    }
                }
            }

            return A.QGL.LZ(list, A.FNF.ZZ(15621));
        }

        /// <summary>
        /// Bit flags: Name=1, ZDM=2, HO=4 and Frequency=8. All is therefore 15, and callers combine
        /// flags to choose which parts Label includes.
        /// </summary>
        [Flags]
        public enum LabelComponent
        {
            Name = 1 << 0,
            ZDM = 1 << 1,
            HO = 1 << 2,
            Frequency = 1 << 3,
            All = Name | ZDM | HO | Frequency,
        }
        #endregion
        #region Events

        protected internal override void Post_Deserialize(Si55xxDesign design, Int32 index)
        {
            this.Attach_To_Design(design, index);
        }
        
        /// <summary>
        /// Rebinds design and index, then builds a fresh Helper before touching the monitors.
        /// Monitors that were missing from storage are created. Stored ones are rebound, LOS and
        /// STHO through Associate_With_Clock and OOF and PHMON through Attach.
        /// </summary>
        internal void Attach_To_Design(Si55xxDesign design, Int32 index)
        {
            this.Design = design;
            this.Index = index;
            this.Helper = new Si55xxInputHelper(this);

            if (this.LOS == null)
            {
                this.LOS = new Si55xxInputClockLOSConfig(this);
            }
            else
            {
                this.LOS.Associate_With_Clock(this);
            }

            if (this.STHO == null)
            {
                this.STHO = new Si55xxInputClockSTHOConfig(this);
            }
            else
            {
                this.STHO.Associate_With_Clock(this);
            }

            if (this.OOF == null)
            {
                this.OOF = new Si55xxInputClockOOFConfig(this);
            }
            else
            {
                this.OOF.Attach(this);
            }

            if (this.PHMON == null)
            {
                this.PHMON = new Si55xxInputClockPHMONConfig(this);
            }
            else
            {
                this.PHMON.Attach(this);
            }
        }

        /// <summary>
        /// Only the REF input is exempt from the suffix match. Every other name requires it.
        /// </summary>
        protected override Boolean Require_Suffix_Match(String clock_name)
        {
            if (clock_name == A.FNF.ZZ(7377))
            {
                return false;
            }
            return true;
        }

        protected override Boolean Resend_NotifyPropertyChanged_To_Collection(String property_name)
        {
            return base.Resend_NotifyPropertyChanged_To_Collection(property_name) || property_name == Si55xxInputConfig.Buffer_Mode_Key;
        }

        void Item_PropertyChanged(Object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
        }

        /// <summary>
        /// Re-runs ZDB output assignment when a PLL config's assignment changes. A null design
        /// gives a null comparison rather than false, so it is skipped just like construction or
        /// deserialization.
        /// </summary>
        void PLL_Config_PropertyChanged(Object sender, PropertyChangedEventArgs e)
        {
            Si55xxDesign design_plan = this.Design;
            if (design_plan?.Is_Constructing_Or_Deserializing == false)
            {
                if (e.PropertyName == Si55xxInputClockPLLConfig.Assigned_Key)
                {
                    this.Assign_ZDB_Output();
                }
            }
        }

        /// <summary>
        /// The base notification is sent first. The follow-up work is then skipped when there is no
        /// design or while it is being built or loaded, so loading saved data does not switch
        /// monitors on or claim outputs.
        /// </summary>
        public override void OnPropertyChanged(String property)
        {
            base.OnPropertyChanged(property);
            var design = this.Design;
            if (design is null || design.Is_Constructing_Or_Deserializing == true)
            {
                return;
            }

            if (property == Vj.Mode_Key)
            {
                // Entering PLL or ZDM mode switches all four monitors on. Leaving those modes does
                // not switch them off.
                if (this.Mode == ClockConfigMode.PLL || this.Mode == ClockConfigMode.ZDM)
                {
                    this.LOS.Enable = true;
                    this.STHO.Enable = true;
                    this.OOF.Enable = true;
                    this.PHMON.Enable = true;
                }
            }

            if (property == Vj.Mode_Key || property == Bo.ClockFrequency.Frequency_Key)
            {
                this.Assign_ZDB_Output();
            }
        }

		/// <summary>
		/// Acts only for a ZDM input that passes the RationalFraction.LA test and has no errors
		/// from its own full Check. It also requires that no ZDB output already exists on its PLL.
		/// </summary>
		internal void Assign_ZDB_Output()
		{
			if (this.Is_ZDB)
			{
                if (RationalFraction.LA(this.Frequency, null) == true)
                {
                    if (this.Check(false).Has_Error == false)
                    {
                        var pll = this.PLLs_Assigned_To().FirstOrDefault();
                        var outp = this.ZDB_Output;
                        if (outp == null)
                        {
                            // Skips supply groups that already hold an included ZDB output. In the
                            // first other group with an unused output, that output is turned into
                            // the ZDB output, and the loop then stops, so at most one output is
                            // claimed per call.
                            foreach (var group in this.Design.Meta.Common_Supply_Groups())
                            {
                                var fg0 = group.Outputs.Any(output => output.Include_In_Freq_Plan == true && output.Is_ZDB == true);
                                if (fg0 == false)
                                {
                                    var h1 = group.Outputs.Where(output => output.Mode == ClockConfigMode.None);
                                    var h1f = h1.FirstOrDefault();
                                    if (h1f != null)
                                    {
                                        h1f.Mode = ClockConfigMode.ZDM;
                                        // The new output copies the input's buffer type: CMOS
                                        // input gives an LVCMOS output, and any other value,
                                        // including null, gives differential LVDS.
                                        h1f.Format.Mode = this.Buffer_Mode == Si55xxInputBufferMode.CMOS ? Si55xxOutputFormatModeID.LVCMOS : Si55xxOutputFormatModeID.LVDS;
                                        // The divider comes from the input's first assigned PLL. A
                                        // group whose supply is Off is switched to V3P30 so the
                                        // new output is powered.
                                        h1f.Divider = pll.Standard_Output_Divider;
                                        if (h1f.Supply_Group.Mode == Si55xxOutputGroupModeID.Off)
                                        {
                                            h1f.Supply_Group.Mode = Si55xxOutputGroupModeID.V3P30;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }
                }        
			}
        }

        /// <summary>
        /// Exposes the inherited Design through ISi55xxDesignComponent.
        /// </summary>
        Si55xxDesign ISi55xxDesignComponent.Design
        {
            get { return this.Design; }
        }

        #endregion
    }
}
