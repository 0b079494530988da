/*
 * Holds process-wide settings and cached lookup tables for the Si55xx part family, along with
 * small data classes for GPIO functions, GPIO pins, output supply groups, input buffers and
 * bundled projects. C# runs the static field initializers in text order before the static
 * constructor. So the date, the tables, Revisions and both cache dictionaries are ready before
 * Parts and Bundled_Projects are assigned. Register maps and status maps are built on first
 * request and then reused from dictionaries. A GPIO function decides whether it fits a pin by
 * checking the pin's direction flags first and then an optional per-function callback.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Si55xx.IO;
using System.Text.RegularExpressions;
using System.IO;
using Com.ValmeRix.Timing.Device.Si55xx.Data;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.PyDesign;
using MultiLineText = A.MultiLineText;
using Utils = Com.ValmeRix.Timing.Misc.Utils;

namespace Com.ValmeRix.Timing.Device.Si55xx.Misc
{
    /// <summary>
    /// This class (static because there is one top-level object)
    /// holds global parameters and cached configuration data.
    /// </summary>
    public static class Si55xxGlobals
    {
        /// <summary>
        /// Has no initializer, so it reads 0 until some code assigns it.
        /// </summary>
        public static int Planner_SVN_Version;

        // The version date string may end in a timezone suffix (+nnnn),
        // which The_Date removes before parsing the DateTime.
        public static readonly DateTime Planner_SVN_Date =
            The_Date("$WCDATE$"); // this line must be first

        // Part Dictionary ------------------------------------------------------
        public static Si55xxPartDictionary Parts { get; private set; }

        // Bundle List -----------------------------------------------------------
        public static BundledProjectList Bundled_Projects { get; private set; }

        /// <summary>
        /// Has no initializer, so it holds 0 until assigned.
        /// </summary>
        public static int Min_Baseline_ID_For_Project_Write;

        // Total PLL list -----------------

        public static IEnumerable<Si55xxPLLID> PLL_IDs { get { return Utils.Enum_Values<Si55xxPLLID>(); } }



        // Implementation for Get_Class_Instance ----------------

        public static Si55xxPartFamilyService Service
        {
            // The service is looked up again on every get and is not cached here.
            get
            {
                // The explicit cast throws InvalidCastException if the service registered for
                // Si55xx is not a Si55xxPartFamilyService.
                return (Si55xxPartFamilyService)PartFamilyServices.Service(PartFamilyID.Si55xx);
            }
        }

        /// <summary>
        /// Reads and writes the Si55xx entry of a per-family table owned by PyCBProEngine, so a
        /// write here is visible to every reader of that entry.
        /// </summary>
        public static string FPlan_Builder_Custom_Dir
        {
            get => PyCBProEngine.Custom_Source_Dir[PartFamilyID.Si55xx];
            set => PyCBProEngine.Custom_Source_Dir[PartFamilyID.Si55xx] = value;
        }

        /// <summary>
        /// Ignores both arguments and returns 1 for every part and revision.
        /// </summary>
        public static int Latest_Production_Baseline_ID(PartID part_id, Si55xxDeviceRevision revision)
        {
            return 1;
        }

        /// <summary>
        /// Only three clock types have entries, so reading another key with the indexer throws
        /// KeyNotFoundException. Each array element becomes one line of the MultiLineText.
        /// </summary>
        public static Dictionary<ClockType, MultiLineText> Sample_Expressions = new Dictionary<ClockType, MultiLineText>()
        {
            {
                ClockType.Free_Run, new MultiLineText(new string[] {
                    "To use this option, your local voltage supply (V_DDx) must equal a group bias", 
                    "voltage that is supported by this device",
                    "When you first open this tool, all the V_DDx are set to 3.3 V, which is an invalid setting.",
                    "You must edit them, either here or on the Output Supplies & Clocks Tab.",
                    "To accommodate high speeds, you must also use Expert Options to specify a multisynth index",
                    "and CML loads located close to the source (LS pins on the output buffer or equivalent)." })
            },
            {
                ClockType.Specified_Phase, new MultiLineText(new string[] {
                    "To use this option, your local voltage supply (V_DDx) must equal a group bias",
                    "voltage that is supported by this device",
                    "You must edit them, either here or on the Output Supplies & Clocks Tab.",
                    "When you first open this tool, all the V_DDx are set to 3.3 V, which is an invalid setting.",
                    "To accommodate high speeds, you must also use Expert Options to specify a multisynth index",
                    "<mouse line up with next line here>",
                    "and CML loads located close to the source (LS pins on the output buffer or equivalent)." })
            },
            {
                ClockType.External_Feedback_Input, new MultiLineText(new string[] {
                   "The output clock period is determined by the supplying feedback clock.",
                    "Only specify a frequency range to reserve one of the Friendly (multisynth) dividers for sourcing this clock.",
                    "When you first open this tool, all the V_DDx are set to 3.3 V, which is an invalid setting.",
                    "You must edit them, either here or on the Output Supplies & Clocks Tab.",
                    "To accommodate high speeds, you must also use Expert Options to specify a multisynth index",
                    "and CML loads located close to the source (LS pins on the output buffer or equivalent)." })
            }
        };

        /// <summary>
        /// This field and the next two have no initializers, so they hold 0 (0.0 for the error)
        /// until assigned.
        /// </summary>
        public static int Frac_Divider_Scaler;

        public static int Frac_Divider_Min;

        public static double Acceptable_Frquency_Error;

        /// <summary>
        /// The seven ranges are contiguous and cover 0x00000 to 0x1FFFF with no gaps. For the
        /// ZalvoLix and SOC lock levels, each 4 KB block is split at 0xC00: the lower 3 KB gets
        /// false and the upper 1 KB gets true. The first User block is all false and the second is
        /// all true.
        /// </summary>
        public static  readonly Si55xxAddressRange[] Addresses = new Si55xxAddressRange[]
        {
            new Si55xxAddressRange (0x00000, 0x00FFF, Si55xxRegisterLockLevel.User,    false),  
		    new Si55xxAddressRange (0x01000, 0x01FFF, Si55xxRegisterLockLevel.User,    true ),  
		    new Si55xxAddressRange (0x02000, 0x02BFF, Si55xxRegisterLockLevel.ZalvoLix,   false),  
		    new Si55xxAddressRange (0x02C00, 0x02FFF, Si55xxRegisterLockLevel.ZalvoLix,   true ),
            new Si55xxAddressRange (0x03000, 0x03BFF, Si55xxRegisterLockLevel.SOC,     false),
            new Si55xxAddressRange (0x03C00, 0x03FFF, Si55xxRegisterLockLevel.SOC,     true ),
            new Si55xxAddressRange (0x04000, 0x1FFFF, Si55xxRegisterLockLevel.Memory,  false)  
        };

        // Buffer Definitions --------------------------------------------------
        // Buffer index and numbers of its inputs. Index 0 -> not assigned to a buffer
        // Can be used to translate from an input name to the associated buffer.
        public static readonly Si55xxInputBufferInfo[] Buffers = new Si55xxInputBufferInfo[]
        {
            new Si55xxInputBufferInfo (0, 0),  // Unassigned
            new Si55xxInputBufferInfo (1, 1),  // Input 1
            new Si55xxInputBufferInfo (2, 2), 
            new Si55xxInputBufferInfo (3, 3),
            new Si55xxInputBufferInfo (4, 4, 5),
            new Si55xxInputBufferInfo (5, 6, 7)
        };
        // Programming Files -----------------------------------------

		public static readonly Si55xxProgrammingFileInfo[] Progfiles = new Si55xxProgrammingFileInfo[]
		{
			new Si55xxProgrammingFileInfo () 
			{  
                // Progfile looks entries up by ID, and the five IDs here are distinct. The first
                // three are supported for every device. The two patches are supported only when
                // the write die revision casts to 0 or 1. Application is the only entry with a
                // length position of 16; the others use 8.
                ID = Si55xxProgrammingFileID.ZalvolixPlan, 
				Basename = "Si55xxPlan", 
				Description = "Zalvolix Provided Plan", 
				Description_For_PTE_File = "",    
				Embedded = false, 
				Factory_Only = true,
				Length_Position_In_Burnfile = 8, 
				Supported = x => true
			},

			new Si55xxProgrammingFileInfo () 
			{  
				ID = Si55xxProgrammingFileID.UserPlan, 
				Basename = "Si55xxPlan_<DIE_REV>", 

				Description = "User Plan For <DIE_REV>",
				Description_For_PTE_File = "User Plan",    
				Embedded = false,
				Factory_Only = false,
				Length_Position_In_Burnfile = 8, 
				Supported = x => true
			},
			new Si55xxProgrammingFileInfo () 
			{  
				ID = Si55xxProgrammingFileID.Application, 
				Basename = "Si55xxApp_<DIE_REV>", 
				Description = "Application Firmware For <DIE_REV>", 
				Description_For_PTE_File = "Application Firmware",    
				Embedded = true, 
				Factory_Only = false, 
				Length_Position_In_Burnfile = 16, 
				Supported = x => true
			},
			new Si55xxProgrammingFileInfo ()
			{
				ID = Si55xxProgrammingFileID.Bootloader001Patch, 
				Basename = "Si5535PatchBootloader001_<DIE_REV>", 
				Description = "Si5535 Patch To Set Pointers In Configuration Block", 
				Description_For_PTE_File = "Bootloader 001 Patch",    
				Embedded = true, 
				Factory_Only = false, 
				Length_Position_In_Burnfile = 8, 
				Supported = x => (int)x.Die_Revision_For_Write <= 1
			},
			new Si55xxProgrammingFileInfo () 
			{  
				ID = Si55xxProgrammingFileID.Bootloader1588Patch, 
				Basename = "Si5535PatchLowerGNVM_<DIE_REV>", 
				Description = "Si5535 Patch Lower GNVM And Apply DSPLL Workarounds", 
				Description_For_PTE_File = "Bootloader 1588 Patch",    
				Embedded = true, 
				Factory_Only = false, 
				Length_Position_In_Burnfile = 8, 
				Supported = x => (int)x.Die_Revision_For_Write <= 1
			}
		};

		/// <summary>
		/// Byte field with no initializer, so it is 0 until assigned.
		/// </summary>
		public static byte Default_I2C_Base_Address;

        /// <summary>
        /// Null until assigned, like the report text below.
        /// </summary>
        public static string REF_Clock_Key;
        // REPORTS ----------------------------------

        public static string No_Plan_Restricts_Feature_Report_Explain;



        // Quick Start ---------------------------------------

        public static readonly Si55xxTopologyMode[] Topology_Modes = new Si55xxTopologyMode[]
        {
            new Si55xxTopologyMode ()
            {
                // IDs are not unique in this array. Dual_Ref_DSPLLA_Q_NA_NB and
                // Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB each appear twice, once with Dual_Reference true
                // and once with false, so a lookup by ID alone finds only the first entry. The
                // Custom entry leaves Dual_Reference unset, so it is false.
                ID = Si55xxTopologyModeID.Dual_Ref_DSPLLA_Q_NA_NB,
                Dual_Reference = true,
                Caption = "DSPLLA Q:<REF>, DSPLLB Free Run:NA, NB:<XTAL>",
                Applications = new string [] { "Market 2 \"JESD204B Serializer/Deserializer Device Clocking\"", "Market 3 \"JESD204B Analog-To-Digital Converter\"" },
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB,
                Dual_Reference = true,
                Caption = "DSPLLA Q:<REF>, DSPLLB N:<XTAL>, NB:USER",
                Applications = new string [] { "Market 1 \"10 GBASE-R / WAN Optics\"" , "Market 3 \"JESD204B Analog-To-Digital Converter\"" },
                 
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Dual_Ref_DSPLLA_Q_DSPLLB_NA_NB,
                Dual_Reference = true,
                Caption = "DSPLLA Q:<REF>, DSPLLB Q:<REF A>, NA:USER, NB:<XTAL>",
                Applications = new string [] { "Market 1 \"10 GBASE-R / WAN Optics\"",  
                    "Market 2 \"JESD204B Serializer/Deserializer Device Clocking\"" ,
                    "Market 5",
                    "Market 3 \"JESD204B Analog-To-Digital Converter\""  },
               
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Dual_Ref_DSPLLA_Q_NA_NB,
                Dual_Reference = false,
                Caption = "DSPLLA Free Run:NA, NB: <REF>",
                Applications = new string [] { "Market 4 \"Synchronous Ethernet Option\"" }
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Single_Ref_RFPLL_Q_DSPLL_NA_DSPLLB_NB,
                Dual_Reference = false,
                Caption = "RFPLL Q:<XTAL>, DSPLLA Free Run:NA, NB:<REF>",
                Applications = new string [] {"Market 6 \"SD-SDI / HD-SDI / 3G-SDI Reclocking\""}
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Single_Ref_RFPLL_Q_DSPLLB_NA_NB,
                Dual_Reference = false,
                Caption = "RFPLL Q:<XTAL>, DSPLLB Free_Run:NA, NB:<REF>",
                Applications = new string [] { "Market 7 \"OTN Line Optics\"" },
               
            },
             new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Dual_Ref_DSPLLA_Q_NA_DSPLLB_NB,
                Dual_Reference = false,
                Caption = "DSPLLA Q: <XTAL>, DSPLLB N: <XTAL>, NB: <REF>",
                Applications = new string [] { "Market 8 \"OTN Client System Line Card\""},
              
            },
            new Si55xxTopologyMode ()
            {
                ID = Si55xxTopologyModeID.Custom,
                Caption = "SUGGEST CUSTOM",
                Applications = new string [] { "Customs, BenchTPGi and Si555xx" },
               
             }
        };


        /// <summary>
        /// Public and writable, so any code can switch it on.
        /// </summary>
        public static bool Show_Topology = false;

        /// <summary>
        /// Created by a field initializer before the static constructor runs, so the die-revision
        /// overloads of Reg_Map and Status_Map can always use it.
        /// </summary>
        public static readonly Si55xxRevisions Revisions = new Si55xxRevisions();

        /// <summary>
        /// Runs once, before the first use of any static member. Parts and Bundled_Projects have
        /// private setters, so only this class assigns them. If an initializer or this constructor
        /// throws, every later use of the class fails with TypeInitializationException.
        /// </summary>
        static Si55xxGlobals()
        {
            Parts = new Si55xxPartDictionary();
            Bundle_All();
        }

        // Register Map ---------------------------------

        public static Si55xxRegisterMap Reg_Map(Si55xxRegmapVariant variant, Si55xxRegmapRevision regmap_rev)
        {
			// The key joins the two enum names with an underscore; for example, names "X" and "R1"
			// give "X_R1".
			string key = string.Format("{0}_{1}", variant, regmap_rev);
            // Builds a map only on the first request for a key. Later calls return that same
            // instance, so changes made to it are seen by every caller.
            if (!m_reg_maps.ContainsKey(key))
            {
                m_reg_maps[key] = new Si55xxRegisterMap(variant, regmap_rev);
            }
            return m_reg_maps[key];
        }

        /// <summary>
        /// Translates the die revision to a register-map revision first, so dies that share a
        /// regmap revision share one cached map.
        /// </summary>
        public static Si55xxRegisterMap Reg_Map(Si55xxRegmapVariant variant, Si55xxDieRevision die_rev)
        {
            return Reg_Map(variant, Revisions.Regmap_Rev(die_rev));
        }

        /// <summary>
        /// Declared after the methods, but field initializers still run before the static
        /// constructor, so the cache exists before any Reg_Map call.
        /// </summary>
        private static Dictionary<string, Si55xxRegisterMap> m_reg_maps = new Dictionary<string, Si55xxRegisterMap>();

        // Status Map ----------------------------------

        public static Si55xxStatusMap Status_Map(Si55xxRegmapRevision regmap_rev)
        {
            // Same lazy caching as Reg_Map, but keyed directly by the enum value instead of a
            // string.
            if (!m_status_maps.ContainsKey(regmap_rev))
            {
                m_status_maps[regmap_rev] = new Si55xxStatusMap(regmap_rev);
            }
            return m_status_maps[regmap_rev];
        }


        /// <summary>
        /// Dies that map to the same regmap revision get the same cached status map.
        /// </summary>
        public static Si55xxStatusMap Status_Map(Si55xxDieRevision die_rev)
        {
            return Status_Map(Revisions.Regmap_Rev(die_rev));
        }
        /// <summary>
        /// Filled only by Status_Map, one entry per regmap revision requested.
        /// </summary>
        private static Dictionary<Si55xxRegmapRevision, Si55xxStatusMap> m_status_maps = new Dictionary<Si55xxRegmapRevision, Si55xxStatusMap>();

        // Programming files -------

        public static Si55xxProgrammingFileInfo Progfile(Si55xxProgrammingFileID id)
        {
            // Returns null when no entry has the ID. Because the IDs in Progfiles are distinct, at
            // most one entry can match.
            return Progfiles.FirstOrDefault(_ => _.ID == id);
        }

        // Helpers ------------------

        // The Value is in git log --date parse format
        private static DateTime The_Date(string s)
        {
            // Strips trailing whitespace followed by a plus sign and four digits, so a string
            // ending in " +0200" loses that suffix. Offsets with a minus sign are left in place.
            s = Regex.Replace(s, "\\s+\\+\\d{4}$", "");
            // DateTime.Parse uses the current culture and throws FormatException if the remaining
            // text is not a date. Because Planner_SVN_Date is set through this method, that
            // failure would make the whole class fail to initialize.
            return DateTime.Parse(s);
        }


        
        // Bundle List -----------------------------------
        private static void Bundle_All()
        {
            // Called only from the static constructor. Each call replaces the list with a new
            // instance.
            Bundled_Projects = new BundledProjectList();
        }
    }

    /// <summary>
    /// Describes one function that can be put on a GPIO pin. It derives its IDs, labels and tooltip
    /// text from Cust_ID, Design_ID, Index and Inverted.
    /// </summary>
    public class Si55xxGPIOFunction
    {
        public Si55xxGPIOFunctionGroup Group;

        public IODirection Direction;

        /// <summary>
        /// Base text for Label, Cust_ID_Indexed and, when Design_ID is empty, Py_ID.
        /// </summary>
        public string Cust_ID;

        /// <summary>
        /// When non-empty, it replaces the Py_ID that would otherwise be derived.
        /// </summary>
        public string Design_ID;

        public bool Inverted;

        // HTML description
        public string Descr_Short;

        // It is defined on only some function objects
        public Si55xxPLLConfig PLL;

        // If not null, decides whether this function may be assigned to a pin
        internal Func<Si55xxGPIOPinInfo, bool> m_special;

        // The function list sets the pin test under this name.
        public Func<Si55xxGPIOPinInfo, bool> IsEnabled_Check_Callback { get { return m_special; } set { m_special = value; } }

        // Indexed functions indicate which element of group...
        // (Index < 0: Not indexed.)
        public int Index = -1;


        /// <summary>
        /// Every Direction value other than Input gives "GPO".
        /// </summary>
        public string Direction_Label
        {
            get
            {
                if (Direction == IODirection.Input)
                {
                    return "GPI";
                }
                else
                {
                    return "GPO";
                }
            }
        }


        // Adds _n for indexed functions
        public string Cust_ID_Indexed
        {
            get
            {
                if (!Indexed)
                {
                    return Cust_ID;
                }
                else
                {
                    // For example, Cust_ID "CLK" with Index 2 gives "CLK_2".
                    return $"{Cust_ID}_{Index}";
                }
            }
        }

        // Use existing Design ID or build one from Cust_ID_Indexed
        public string Py_ID
        {
            // With no Design_ID, Cust_ID "IN_SEL" and Index 1 give "IN_SEL_1", and then "INSEL1".
            // string.Replace matches literally, so the second call removes the two-character
            // sequence backslash-dollar, not a single dollar sign.
            get
            {
                if (!string.IsNullOrEmpty(Design_ID))
                {
                    return Design_ID;
                }
                else
                {
                    return Cust_ID_Indexed.
                        Replace("_", "").
                        Replace("\\$", "");
                }
            }
        }

        /// <summary>
        /// The inversion slash comes before the index suffix; for example, Cust_ID "LOL", inverted,
        /// with Index 0 gives "LOL/_0".
        /// </summary>
        public string Label
        {
            get
            {
                string suffix = Cust_ID;
                if (Inverted)
                {
                    suffix += "/";
                }
                if (Indexed)
                {
                    suffix += $"_{Index}";
                }

                return suffix;

            }
        }

        /// <summary>
        /// Index starts at -1, so a function counts as indexed only once Index is set to 0 or
        /// higher; 0 itself counts as indexed.
        /// </summary>
        public bool Indexed => Index >= 0;

        // Used for tool tip...
        public string Descr_Long
        {
            // An inverted function with short text "Loss of lock" gives "Loss of lock (Inverted)".
            get
            {
                if (!Inverted)
                {
                    return Descr_Short;
                }
                else
                {
                    return $"{Descr_Short} (Inverted)";
                }
            }
        }

        /// <summary>
        /// The direction checks run first, so the callback is consulted only for pins that support
        /// this function's direction. With no callback, every pin that passes those checks is
        /// accepted.
        /// </summary>
        public bool Is_Assignable_To(Si55xxGPIOPinInfo pin)
        {
            // If pin type Direction supports requested Direction GPIO, then
            // continue, otherwise return false.
            if (!pin.Supports_GPI && this.Direction == IODirection.Input)
            {
                return false;
            }
            if (!pin.Supports_GPO && this.Direction == IODirection.Output)
            {
                return false;
            }

            // "Special" restricts (if any):
            var restricted_method = m_special;
            if (restricted_method != null)
            {
                // The callback returns a plain bool, so the nullable always has a value, and the
                // callback's answer becomes the result.
                bool? is_restricted = restricted_method(pin);
                if (is_restricted.HasValue)
                {
                    return is_restricted.Value;
                }
            }

            // Not restricted
            return true;
        }

        /// <summary>
        /// For example, an inverted input function gives "GPI LOL/ Loss of lock (Inverted)".
        /// </summary>
        public override string ToString()
        {
            return $"{Direction_Label} {Label} {Descr_Long}";
        }

        /// <summary>
        /// The prefix starts with an underscore, and a derived Py_ID has every underscore removed.
        /// So this can match only when Design_ID supplies the ID. The PLL ID is inserted by its
        /// enum name.
        /// </summary>
        public bool Is_Input_Select(Si55xxPLLID pll_id)
        {
            return this.Py_ID.StartsWith($"_Input_Frequency_Select_{pll_id}");
        }

    }

    /// <summary>
    /// Describes one physical GPIO-capable pin: its type, its direction abilities, any output clock
    /// tied to it, and any fixed function.
    /// </summary>
    public class Si55xxGPIOPinInfo
    {
        public Si55xxGPIOPinType Type { get; set; }

        public bool Is_OD => (Type == Si55xxGPIOPinType.OD);

        public bool Is_DIGPAD => (Type == Si55xxGPIOPinType.DIGPAD);

        // Can this pin support GPIO input?
        public bool Supports_GPI;

        // Can this pin support GPIO output?
        public bool Supports_GPO;

        /// <summary>
        /// A pin with a fixed function shows "N/A" whatever its flags are. Otherwise the two
        /// direction flags choose one of "GPI/GPO", "GPO", "GPI" or "None".
        /// </summary>
        public string Supports_Label
        {
            get
            {
                if (!Is_Fixed_Function)
                {
                    if (Supports_GPI && Supports_GPO)
                    {
                        return "GPI/GPO";
                    }

                    else if (!Supports_GPI)
                    {
                        if (!Supports_GPO)
                        {
                            return "None"; // Should never happen
                        }
                        return "GPO";
                    }
                    return "GPI";

                }
                return "N/A";
            }
        }


        public string Name;

        /// <summary>
        /// Adds the supply group index of the tied output, for example "[V_DD3]", and falls back to
        /// Name when there is no output.
        /// </summary>
        public string Name_Long
        {
            get
            {
                if (Output != null)
                {
                    return $"{Name} [V_DD{Output.Supply_Group.Index}]";
                }
                return Name;

            }
        }

        public int Index;

        /// <summary>
        /// Open-drain pins get "RDO_OD" plus Index; every other pin type gets "RDO_GPIO" plus
        /// Index.
        /// </summary>
        public string Py_ID
        {
            get
            {
                if (Type == Si55xxGPIOPinType.OD)
                {
                    return $"RDO_OD{Index}";
                }
                else
                {
                    return $"RDO_GPIO{Index}";
                }
            }
        }

        // If the pin is assigned to an active output clock, returns the output name;
        // otherwise the fixed function, if any.
        public string Fixed_Function
        {
            // An output clock whose mode is not None takes priority. Otherwise the fixed-function
            // callback is called, and a missing callback gives null.
            get
            {
                if (Output != null)
                {
                    if (((ClockConfig)Output).Mode != ClockConfigMode.None)
                    {
                        return ((ClockConfig)Output).Name;
                    }
                }

                return m_fixed?.Invoke();
            }
        }

        /// <summary>
        /// Recomputes Fixed_Function on each read, so it calls the callback each time; a null or
        /// empty result means false.
        /// </summary>
        public bool Is_Fixed_Function => !string.IsNullOrEmpty(this.Fixed_Function);

        /// <summary>
        /// The same delegate that Label_Suffix_Callback reads and writes.
        /// </summary>
        internal Func<string> m_fixed;

        // The pin list sets the fixed function under this name.
        public Func<string> Label_Suffix_Callback { get { return m_fixed; } set { m_fixed = value; } }

        /// <summary>
        /// Null when the pin is not tied to an output. Name_Long and Fixed_Function then skip the
        /// output part.
        /// </summary>
        public Si55xxOutputConfig Output;

        /// <summary>
        /// Null means no pin ID is recorded; the same holds for EEVB_Pin_ID.
        /// </summary>
        public Si55xxPinID? CEVB_Pin_ID;

        public Si55xxPinID? EEVB_Pin_ID;

        /// <summary>
        /// Separates the pin type from the long name with a tab.
        /// </summary>
        public override string ToString()
        {
            return $"{Type}\t{Name_Long}";
        }


    }


    // Used to bundle the labels and outputs for the output clock assignment.
    public class Si55xxOutputGroupSupplyInfo
    {
        /// <summary>
        /// The outputs are stored as the array passed in, so an empty params list gives an empty
        /// array.
        /// </summary>
        public Si55xxOutputGroupSupplyInfo (string name, int number, params string[] outputs)
        {
            Name = name;
            Number = number;
            Outputs = outputs;
        }

        // Name is built from the number
        public Si55xxOutputGroupSupplyInfo(int number, params string[] outputs) :
            this($"{number}", number, outputs) { }

        /// <summary>
        /// Set only by the constructors. When the number-only constructor is used, Name is the
        /// number as text; for example, 3 gives "3".
        /// </summary>
        public readonly int Number;
        public readonly string[] Outputs;
        public readonly string Name;
    }

    // Used to bundle the information for the input buffers.
    public class Si55xxInputBufferInfo
    {
        /// <summary>
        /// Buffer is the buffer number. Inputs lists the input numbers that share it, in suffix
        /// order.
        /// </summary>
        public Si55xxInputBufferInfo(int buffer, params int[] inputs)
        {
            Buffer = buffer;
            Inputs = inputs;
        }

        public readonly int Buffer;
        public readonly int[] Inputs;

        public string Name => $"Buffer {Buffer}";

        /// <summary>
        /// Finds the input's position in Inputs and turns it into a letter. For buffer 4 with
        /// inputs 4 and 5, input 4 gives "" and input 5 is at position 1, giving 0x61 + 1, which is
        /// 'b'. An input that is not listed throws ArgumentException.
        /// </summary>
        public string Suffix(int input_i)
        {
            int i = Array.IndexOf(Inputs, input_i);
            if (i == -1)
            {
                throw new ArgumentException(
                    $"Input {input_i} is not part of {Name}");
            }
            if (i==0) { return ""; } // first input is not suffixed
            return ((char)(0x61 + i)).ToString();
         
        }
    }

    /// <summary>
    /// A bundled project that loads through the Si55xx design types and resolves its file under the
    /// repository tree.
    /// </summary>
    public class Si55xxBundledProject: BundledProject
    {
        /// <summary>
        /// Loads the bundled design by Basename through the Si55xx instantiation of the generic
        /// single-device design.
        /// </summary>
        public override ISingleDeviceDesignWithPlan Design() => SingleDeviceDesign<Si55xxPartFamilyService, Si55xxDesign, Si55xxConfig, Si55xxDesignMeta, Si55xxRegisterMap, Si55xxRegmapRevision, Si55xxDeviceRevision,
            Si5500Field, Si55xxPart, Si55xxRegmapSetting, Si55xxRegmapRegister>.Bundled(Basename);

        /// <summary>
        /// Joins the repository top directory, a fixed folder segment and Filename into one path.
        /// </summary>
        public override string Repo_Pathname
             => Path.Combine(Utils.Repo_Top_Dir, "$S5547B", Filename);

    }
}
