/*
 * Holds shared static data and lookups for the Si538x part family: part and revision catalogues,
 * divider limits, fixed frequency tables, pre-lock mode texts, a list of bundled example projects,
 * and register-map lookup. Static field initializers run first. The static constructor then fills
 * Bundled_Projects, which reads Parts, and after that Divider_Limits, so every member is ready on
 * first access. Each Reg_Map overload normalises its arguments and hands off to Reg_Map(PartID,
 * Si538xRegmapRevision). That method gets a map from Reg_Map_Internal, which caches maps by file
 * name. If that fails, it builds a fallback map and caches it under the requested part and
 * revision. Several public fields have no initializer here and keep their type defaults until
 * something assigns them.
 */
using StringList = A.MultiLineText;
using EZNumerics = Com.ValmeRix.Timing.Misc.NumberUtils;
using System; 
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.Device.API;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.IO;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;


namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
   /// <summary>
   /// Every member is static. Type initialization (field initializers, then the static constructor)
   /// runs once before first use. If it throws, each later access to the class raises
   /// TypeInitializationException.
   /// </summary>
   public static class Si538xGlobals
   {
      #region Parts

      /// <summary>
      /// Contains a list of all available Si538x part variants
      /// </summary>
      public static readonly Si538xPartDictionary Parts = new Si538xPartDictionary();

      /// <summary>
      /// The parts that the design importer brings older parts' designs to.
      /// </summary>
      public static readonly PartID PartID_Si5380x5 = PartID.Si5380x5;
      /// <summary>
      /// Each of these fields copies the PartID member with the same suffix during type
      /// initialization and cannot be reassigned afterwards.
      /// </summary>
      public static readonly PartID PartID_Si5380x6 = PartID.Si5380x6;
      public static readonly PartID PartID_Si5380x7 = PartID.Si5380x7;
      public static readonly PartID PartID_Si5380x8 = PartID.Si5380x8;
      public static readonly PartID PartID_Si5380x9 = PartID.Si5380x9;
      public static readonly PartID PartID_Si5380xA = PartID.Si5380xA;
      public static readonly PartID PartID_Si5380xB = PartID.Si5380xB;
      public static readonly PartID PartID_Si5380xC = PartID.Si5380xC;
      public static readonly PartID PartID_Si5384B = PartID.Si5384B;
      public static readonly PartID PartID_Si5384D = PartID.Si5384D;

      #endregion

      #region Revisions

      /// <summary>
      /// Contains a mapping between the device revision code, the die revision and the supported registermap
      /// </summary>
      public static readonly Si538xRevisions Revisions = new Si538xRevisions();

      #endregion       

      #region Globals

      #region Series 5 Specific
      /// <summary>
      /// Minimum date code of 'version' field in the project baseline
      /// allowed for project write to the DUT.
      /// </summary>
      public static int Min_PTE_Software_Version_For_Project_Write;

      /// <summary>
      /// There is no initializer, so this reads 0 until assigned.
      /// Min_PTE_Software_Version_For_Project_Write above likewise reads 0 until assigned.
      /// </summary>
      public static byte Min_Die_Rev_For_N_5_For_Project_Write;

      #endregion

      #region DUT Dump project load info
      /// <summary>
      /// The value includes the leading dot. The field is writable, so its value can be replaced at
      /// run time.
      /// </summary>
      public static string DUT_Dump_File_Extenstion = ".txt";
      /// <summary>
      /// Reads 0 until assigned; nothing in this class sets it.
      /// </summary>
      public static int Num_User_NVM_Banks;
      #endregion

      #region RevB FracPM app note

      /// <summary>
      /// Both strings start as null; nothing in this class gives them a value.
      /// </summary>
      public static string RevB_FracPM_Bug_App_Note_Url;
      public static string RevB_FracPM_Bug_App_Note_Name;

      #endregion
      
      #region Divider Limits

      /// <summary>
      /// The static constructor fills this with exactly five categories: MInner, MOuter, N, R and
      /// P. Reading any other category through the indexer throws KeyNotFoundException.
      /// </summary>
      public static readonly Dictionary<Si538xDividerCategory, FractionalDividerLimits> Divider_Limits = new Dictionary<Si538xDividerCategory, FractionalDividerLimits>();

      #endregion

      #region Latest Production Regmap Revision
      
      /// <summary>
      /// There is no initializer, so this holds default(Si538xRegmapRevision) until assigned.
      /// </summary>
      public static Si538xRegmapRevision Latest_Production_Regmap_Revision;

      #endregion

      #region OPN Only Devices Derivative Design Information

      /// <summary>
      /// Null until assigned; nothing in this class gives it text.
      /// </summary>
      public static string NA_In_Free_Run;
      /// <summary>
      /// Created as the last step of the static constructor, so it is not null after type
      /// initialization unless it is reassigned.
      /// </summary>
      public static OPNOnlyDerivativeDesignInfoList OPN_Only_Derivative_Designs;

      /// <summary>
      /// Reads 0 until assigned.
      /// </summary>
      public static int Si5383_DUT_Startup_Time;

      #endregion

      #region DRC Checks

      /// <summary>
      /// Null until assigned; nothing in this class sets the message.
      /// </summary>
      public static string ZDB_With_IO_Delay_On_N0_DRC_Msg;

      #endregion

      /// <summary>
      /// Starts as true and is writable, so its value can change at run time.
      /// </summary>
      public static bool Enable_Planner_Priority = true;

      /// <summary>
      /// Holds three entries in a fixed order: None, InputsAndDomain3, Everything. Each pairs a
      /// Si539xPUnlockMode with a short label and a longer explanation. The array is built once,
      /// during type initialization.
      /// </summary>
      public static  Data.Si539xPUnlockModeInfo[] Si539xP_Unlock_Info = { new Data.Si539xPUnlockModeInfo(Si539xPUnlockMode.None, "Disable pre-locking of inputs", "Prelocking will be disabled for all inputs and domains."),
                                                                                         new Data.Si539xPUnlockModeInfo(Si539xPUnlockMode.InputsAndDomain3, "Enable pre-locking of inputs", "Prelocking will be enabled for all inputs. Domain 3 (Input N5) must remain locked at all times while prelocking is active."),
                                                                                         new Data.Si539xPUnlockModeInfo(Si539xPUnlockMode.Everything, "Enable pre-locking of inputs and domains", "Prelocking will be enabled for inputs and all frequency domains. This must only be used if the intended input frequency to lock to is always present at bootup.") };

      /// <summary>
      /// Holds 42 values in ascending order, written as multiples of e3. For example, 480e3 is
      /// 480,000 and the last entry, 1474560e3, is 1,474,560,000. Each value goes through
      /// RationalFraction.From_Double. Both the array reference and its elements are writable.
      /// </summary>
      public static RationalFraction[] Si5380_Output_Frequencies = new RationalFraction[]
      {
         RationalFraction.From_Double(480e3),     RationalFraction.From_Double(600e3),
         RationalFraction.From_Double(720e3),     RationalFraction.From_Double(960e3),    
         RationalFraction.From_Double(1200e3),    RationalFraction.From_Double(1440e3),    RationalFraction.From_Double(1920e3), 
         RationalFraction.From_Double(2400e3),    RationalFraction.From_Double(2880e3),  
         RationalFraction.From_Double(3840e3),    RationalFraction.From_Double(4800e3),    RationalFraction.From_Double(5760e3),  
         RationalFraction.From_Double(7680e3),    RationalFraction.From_Double(9600e3),    RationalFraction.From_Double(11520e3),   RationalFraction.From_Double(15360e3),
         RationalFraction.From_Double(19200e3),   RationalFraction.From_Double(23040e3),   RationalFraction.From_Double(24576e3),   RationalFraction.From_Double(30720e3),   RationalFraction.From_Double(38400e3),
         RationalFraction.From_Double(46080e3),   RationalFraction.From_Double(49152e3),   RationalFraction.From_Double(61440e3),   RationalFraction.From_Double(76800e3),   RationalFraction.From_Double(92160e3),
         RationalFraction.From_Double(115200e3),  RationalFraction.From_Double(122880e3),  RationalFraction.From_Double(153600e3),  RationalFraction.From_Double(184320e3),
         RationalFraction.From_Double(230400e3),  RationalFraction.From_Double(245760e3),  RationalFraction.From_Double(307200e3),  RationalFraction.From_Double(368640e3),
         RationalFraction.From_Double(460800e3),  RationalFraction.From_Double(491520e3),  RationalFraction.From_Double(614400e3),  RationalFraction.From_Double(737280e3),
         RationalFraction.From_Double(921600e3),  RationalFraction.From_Double(983040e3),  RationalFraction.From_Double(1228800e3), RationalFraction.From_Double(1474560e3)
      };


      /// <summary>
      /// Holds 21 ascending values from 11520e3 to 737280e3. Every one of them also appears in
      /// Si5380_Output_Frequencies. The output table adds lower values and some in-between ones
      /// such as 115200e3.
      /// </summary>
      public static RationalFraction[] Si5380_Input_Frequencies = new RationalFraction[]
      {
         RationalFraction.From_Double(11520e3),  RationalFraction.From_Double(15360e3),  RationalFraction.From_Double(19200e3),  RationalFraction.From_Double(23040e3),  RationalFraction.From_Double(24576e3),
         RationalFraction.From_Double(30720e3),  RationalFraction.From_Double(38400e3),  RationalFraction.From_Double(46080e3),  RationalFraction.From_Double(49152e3),  RationalFraction.From_Double(61440e3),
         RationalFraction.From_Double(76800e3),  RationalFraction.From_Double(92160e3),  RationalFraction.From_Double(122880e3), RationalFraction.From_Double(153600e3), RationalFraction.From_Double(184320e3),
         RationalFraction.From_Double(245760e3), RationalFraction.From_Double(307200e3), RationalFraction.From_Double(368640e3), RationalFraction.From_Double(491520e3), RationalFraction.From_Double(614400e3),
         RationalFraction.From_Double(737280e3)
      };

      #endregion

      #region Static methods

      public static Si538xPartFamilyService Service
      {
         // The result is not cached. Each read asks PartFamilyServices for the Si538x_4x family
         // and applies an explicit cast, which throws InvalidCastException if the registered
         // service is of another type.
         get { return (Si538xPartFamilyService)PartFamilyServices.Service(PartFamilyID.Si538x_4x); }
      }

      /// <summary>
      /// Maps keyed by file name (for example Si5380REVB.scsim), filled only by Reg_Map_Internal.
      /// Parts that resolve to the same file share one Si538xRegisterMap instance.
      /// </summary>
      private static readonly Dictionary<string, Si538xRegisterMap> s_regmaps = new Dictionary<string, Si538xRegisterMap>();
      /// <summary>
      /// Keyed by "part~revision" and written only on Reg_Map's failure path. It therefore holds
      /// fallback maps, including null when no fallback could be built.
      /// </summary>
      private static Dictionary<string, Si538xRegisterMap> s_compatible_regmaps = new Dictionary<string, Si538xRegisterMap>();

      /// <summary>
      /// Assigned once by init_array_of_bundled_projects from the static constructor. The private
      /// setter means only this class can replace the list.
      /// </summary>
      public static BundledProjectList Bundled_Projects
      {
         get;
         private set;
      }
      /// <summary>
      /// This body runs after all static field initializers, so Parts, Revisions, Divider_Limits
      /// and both caches already exist. The bundled project list can therefore read Parts before
      /// the divider limits are added.
      /// </summary>
      static Si538xGlobals()
      {
         init_array_of_bundled_projects();

         // Add each pair manually               
         Divider_Limits[Si538xDividerCategory.MInner] = new NFractionalDividerLimits(44,
            32,
            10u,
            10,
            EZNumerics.UInt64_Max_Value_For_Bit_Width(12));

         // MInner (just above) and N use NFractionalDividerLimits. MOuter and P use
         // PxMxFractionalDividerLimits with 32 and 1 as the second and third arguments. Each
         // category is set through the indexer, so assigning a category twice would overwrite the
         // earlier entry without error.
         Divider_Limits[Si538xDividerCategory.MOuter] = new PxMxFractionalDividerLimits(56, 32,
            1,
            EZNumerics.UInt64_Max_Value_For_Bit_Width(24));
            

         // Uses the same first four arguments as MInner. The last argument is the literal 4095,
         // not the bit-width helper call that MInner uses.
         Divider_Limits[Si538xDividerCategory.N] = new NFractionalDividerLimits(44,
            32,
            10u,
            10,
            4095);

         // Math.Pow(2, 25) returns the double 33554432.0, which converts exactly to the ulong
         // 33554432. The first argument, 25, is the width noted inline.
         Divider_Limits[Si538xDividerCategory.R] = new RDividerLimits(25,  // Width
            1,
            2,
            (ulong)Math.Pow(2, 25));

         // P differs from MOuter only in its first argument (48 against 56) and in the bit width
         // given to the helper for the last argument (16 against 24).
         Divider_Limits[Si538xDividerCategory.P] = new PxMxFractionalDividerLimits(48, 32,
            1,
            EZNumerics.UInt64_Max_Value_For_Bit_Width(16));

         // Done last, so every earlier step in this constructor sees OPN_Only_Derivative_Designs
         // still at its default of null.
         OPN_Only_Derivative_Designs = new OPNOnlyDerivativeDesignInfoList();
      }

      #endregion Static methods

      #region register map accessors

      /// <summary>
      /// Returns the registermap for the given rev. If that rev is not supported, the registermap
      /// of device revision D is used as a fallback and cached for the given rev.
      /// </summary>
      /// <param name="part_id"></param>
      /// <param name="rev"></param>
      /// <returns></returns>
      public static Si538xRegisterMap Reg_Map(PartID part_id,  Si538xRegmapRevision rev)
      {
         #region  Si5383 Production Chips Programmer and OEM Mode Chips

         // Si5383_In_OEM_Mode is replaced by Si5383 before anything else, so both share cache
         // keys, register-map files and the Gen_ID used for the fallback.
         if (part_id == PartID.Si5383_In_OEM_Mode)
            part_id = PartID.Si5383; // OEM Mode Chips can be in full control mode using digitial loading

         #endregion

         // The part entry is fetched before the cache check; it is used only for its Gen_ID on the
         // fallback path.
         var part = Parts[part_id];
         // For part Si5383 with regmap revision B, the key is "Si5383~B".
         var regmap_id = part_id.ToString() + "~" + rev.ToString();

         // Only fallback results are stored here; successful Reg_Map_Internal results live in
         // s_regmaps instead. A stored null is returned as is. So a pair whose primary and
         // fallback lookups both failed keeps returning null without trying again.
         if (s_compatible_regmaps.ContainsKey(regmap_id))
            return s_compatible_regmaps[regmap_id];

         // An exception from building the requested map, of any type, leads into the fallback
         // below.
         try
         {
            return Reg_Map_Internal(part_id, rev);

         }
         catch (Exception ex)
         {
            Logger.Error(ex, "'Reg_Map_Internal' with rev=[{0}] and part=[{1}] not supported, will try to find fallback", part_id, rev);

            // The fallback uses device revision D regardless of the revision that was requested.
            var max_device_rev = Si538xDeviceRevision.D;

            // This call is outside the inner try. If Regmap_Rev throws, the exception leaves
            // Reg_Map from inside this catch block and nothing is cached for regmap_id.
            var fallback_regmap_rev = Revisions.Regmap_Rev(part.Gen_ID, max_device_rev);

            Si538xRegisterMap fallback_rmap = null;
            try
            {
               // On success the map is also cached in s_regmaps under its own file name. A later
               // direct request for the fallback revision then gets the same instance.
               fallback_rmap = Reg_Map_Internal(part_id, fallback_regmap_rev);
               Logger.Debug("Found fallback regmap with revision=[{0}] and baseline data from {1}", rev, fallback_regmap_rev);
            }
            catch
            {
               // A failed fallback is logged at debug level and turns into a null result rather
               // than an exception.
               Logger.Debug("Could not find a support regmap revision");
               fallback_rmap = null;
            }
            // Stored under the originally requested key, not the fallback revision. The next call
            // with the same part and rev returns it at the check above, without logging or
            // building anything.
            s_compatible_regmaps[regmap_id] = fallback_rmap;

            return fallback_rmap;

         }
      }



      /// <summary>
      /// Returns the registermap for the given rev
      /// </summary>
      /// <param name="part_id"></param>
      /// <param name="rev"></param>
      /// <returns></returns>
      static Si538xRegisterMap Reg_Map_Internal(PartID part_id, Si538xRegmapRevision rev)
      {
         string regmap_name;
         // The file name depends only on the part group and the revision. Si53340/Si53341 share
         // one base name and Si53001/Si53010 another. Every other part, Si5383 included, uses the
         // Si5380 base; for example, Si5383 with rev B gives Si5380REVB.scsim.
         switch (part_id)
         {
            case PartID.Si53340:
            case PartID.Si53341:
               regmap_name = "Si53340REV" + rev.ToString() + ".scsim";
               break;
            case PartID.Si53001: // Programmer images
            case PartID.Si53010:
               regmap_name = "Si53001REV" + rev.ToString() + ".scsim";
               break;
            default:
               regmap_name = "Si5380REV" + rev.ToString() + ".scsim";
               break;
         }

         // Because the key is the file name, Si5380 and Si5383 with the same revision get the same
         // cached instance.
         if (s_regmaps.ContainsKey(regmap_name))
            return s_regmaps[regmap_name];

         // The map is stored only after construction succeeds. A constructor exception therefore
         // leaves no entry, and the next call tries again.
         var regmap = new Si538xRegisterMap(regmap_name, rev);
         s_regmaps[regmap_name] = regmap;
         return regmap;
      }


      /// <summary>
      /// Gets the regisetr map of the default revision. It should never be used unless the revision is not yet known.
      /// This allows the program to compile when only a partID is know. Which is the case only during initial start up.
      /// </summary>
      /// <returns></returns>
      public static Si538xRegisterMap Reg_Map()
      {
         // returns the latest map when no regmap revision is given
         return Reg_Map(PartID.Si5383, Si538xRegmapRevision.B);
      }

      /// <summary>
      /// Returns the regiser map of the production revision
      /// </summary>
      /// <param name="part_id"></param>
      /// <param name="device_rev"></param>
      /// <returns></returns>
      public static Si538xRegisterMap Reg_Map(PartID part_id, Si538xDeviceRevision device_rev)
      {
         #region  Si5383 Production Chips Programmer and OEM Mode Chips

         // Same OEM-mode normalisation as the regmap-revision overload, done here so that the
         // Parts lookup below uses Si5383.
         if (part_id == PartID.Si5383_In_OEM_Mode)
            part_id = PartID.Si5383; // OEM Mode Chips can be in full control mode using digitial loading

         #endregion

         // Unknown becomes E before translation; every other device revision passes through
         // unchanged.
         if (device_rev == Si538xDeviceRevision.Unknown)
            device_rev = Si538xDeviceRevision.E; // Use the latest supported Device Revision

         // The device revision is turned into a regmap revision using this part's Gen_ID. The main
         // overload then handles caching and the fallback.
         return Reg_Map(part_id, Revisions.Regmap_Rev(Parts[part_id].Gen_ID, device_rev));

      }

      /// <summary>
      /// Returns the regiser map of the production revision
      /// </summary>
      /// <param name="part_id"></param>
      /// <param name="die_rev"></param>
      /// <returns></returns>
      public static Si538xRegisterMap Reg_Map(PartID part_id, Si538xDieRevision die_rev)
      {
         #region  Si5383 Production Chips Programmer and OEM Mode Chips
         if (part_id == PartID.Si5383_In_OEM_Mode)
            part_id = PartID.Si5383; // OEM Mode Chips can be in full control mode using digitial loading
         #endregion

         // Unknown becomes C0. Other die revisions pass through unchanged.
         if (die_rev == Si538xDieRevision.Unknown)
            die_rev = Si538xDieRevision.C0; // Use the latest supported Die Revision

         // The die-revision translation takes no Gen_ID, so the regmap revision depends on the die
         // revision alone. Part-specific handling happens only inside the main overload.
         return Reg_Map(part_id, Revisions.Regmap_Rev(die_rev));
      }


      #endregion register map accessors

      #region revision info access functions

      /// <summary>
      /// Returns the newest die revision
      /// </summary>
      public static Si538xDieRevision Newest_Die
      {
         get
         {
            // Max compares enum members by their underlying numeric value. The result therefore
            // follows the numeric order of Si538xDieRevision's members, not their declaration
            // order or names.
            return EnumUtils.Values<Si538xDieRevision>().Max();
         }
      }


      /// <summary>
      /// Returns the ID of the latest production baseline for the given regmap revision
      /// </summary>
      /// <returns></returns>
      public static int Latest_Production_Baseline_ID(Si538xArchID variant_id, Si538xRegmapRevision regmap_rev)
      {
         // A gives 24, B gives 19 and C gives 4. Any other regmap revision throws a plain
         // Exception.
         switch (regmap_rev)
         {
            case Si538xRegmapRevision.A: return 24;
            case Si538xRegmapRevision.B: return 19;
            case Si538xRegmapRevision.C: return 4;
            default: throw new Exception("not yet   implemented revision");
         }
      }


      /// <summary>
      /// Returns the ID of the latest production baseline for the given part rev
      /// </summary>
      /// <returns></returns>
      public static int Latest_Production_Baseline_ID(PartID part_id, Si538xRegmapRevision regmap_rev)
      {
         // Maps the part to its architecture with Si538xUtils.Architecture and defers to the
         // overload above, so it throws for the same revisions.
         return Latest_Production_Baseline_ID(Si538xUtils.Architecture(part_id), regmap_rev);
      }


      /// <summary>
      /// Returns the minimal baseline to accept project files, e.g. projects saved earlier than that used for PTE test
      /// will not be accepted with PTE.
      /// </summary>
      /// <param name="regmap_rev"></param>
      /// <returns></returns>
      public static int Min_Baseline_ID_For_Project_Write(Si538xRegmapRevision regmap_rev)
      {
         // A requires baseline 8, while B and C both require 1. Any other revision throws a plain
         // Exception.
         switch (regmap_rev)
         {
            case Si538xRegmapRevision.A: return 8;
            case Si538xRegmapRevision.B: return 1;
            case Si538xRegmapRevision.C: return 1;
            default: throw new Exception("not yet   implemented regmap revision");
         }
      }

      #endregion


      #region Initialize bundled project list

      /// <summary>
      /// Projects are stored in the order they are added here. Several entries take their
      /// Typical_Applications from the part catalogue; a part missing from Parts (the part data is
      /// not shipped) gives none.
      /// </summary>
      private static void init_array_of_bundled_projects()
      {
         // Each call replaces Bundled_Projects with a new list. The static constructor is its only
         // caller in this class.
         Bundled_Projects = new BundledProjectList();

         // This entry gives Typical_Applications as a literal list rather than reading it from
         // Parts.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5380, 
                           Basename = "si538AEB",  
                           Short_Descr = "Wireless Basestation",                                              
                           Long_Descr = "Ethernet BaseT/XFI/SFI Basestation PHY, Analog M/N dividers, Internal fanout buffer",      
                           Typical_Applications = new StringList(new [] { "Wireline/Cable", "Wireless", "Broadband Access", "Common Public Radio Interface", "Optical Transport Networks"}), 
                           Sample_Frequencies = new StringList(new [] {"30.72 MHz", "156.25 MHz", "10 MHz", "12.5 MHz"})
                        });

         // First entry that copies Applications from the part catalogue. The ?. gives null instead
         // of throwing when the indexer returns null.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5381, 
                           Basename = "si538BEB",  
                           Short_Descr = "BaseT Basestation",                                                           
                           Long_Descr = "BaseT Ethernet Basestation PHY clock (SGMII)",      
                           Typical_Applications  = Parts[PartID.Si5381]?.Applications, 
                           Sample_Frequencies    = new StringList(new [] { "125 MHz", "155.52 MHz", "30.72 MHz", "156.25 MHz", "644.53125 MHz", "96 MHz", "12.5 MHz", "622.08 MHz", "161.13 MHz" })
                        });
                        
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5382,   
                           Basename = "si538CEB",     
                           Short_Descr = "Optical UELR",                                                           
                           Long_Descr = "OC-48 Optical UELR Timing Applications,  XFI Optical Networks(10G Ethernet,  10G Infiniband, 10 Gbs XAUI), 10G Active Copper Cable (ACC) and Active Optical Cable (AOC)",      
                           Typical_Applications = new StringList(new [] { "Wireline/Cable", "Wireless", "Broadband Access", "10 Gbs XAUI", "Common Public Radio Interface", "OC-48"}), 
                           Sample_Frequencies = new StringList(new [] {"30.72 MHz", "161.13 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5382A, 
                           Basename = "si538DEB",  
                           Short_Descr = "Optical FEC",                                                           
                           Long_Descr = "OTU2 and OTU4 Optical Transport Networks, 40G/100G Optical Interconnect (XLPPI/CAUI)",      
                           Typical_Applications = new StringList(new [] { "Generalized Timing: 50 parts per million", "Rb Oscillator Programming"}), 
                           Sample_Frequencies = new StringList(new [] { "166.64 MHz", "30.72 MHz"})
                        });

         // The only entry aimed at Si538xRevD_RD324K; every other entry except the next one
         // targets Si538xEVB.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xRevD_RD324K, 
                           Part_ID = PartID.Si5382B, 
                           Basename = "si538cas",  
                           Short_Descr = "REVD2 Optical UELR 312500  kHz",                                                           
                           Long_Descr = "REVD2 OC-48 Optical UELR Timing Applications. XFI Optical Networks(10G Ethernet, 10G Infiniband, 10 Gbs XAUI), 10G Active Copper Cable (ACC) and Active Optical Cable (AOC)",
                           Typical_Applications = Parts[PartID.Si5382B]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"30.72 MHz", "368.64 MHz"})
                        });

         // Sets only board, part, basename and Show_In_Samples = false. Descriptions, applications
         // and sample frequencies keep whatever defaults Si538xBundledProject gives them. It
         // shares Part_ID Si5382B with the entry above.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si5338gen,
                           Part_ID = PartID.Si5382B, 
                           Basename = "si538cas_oem",  
                           Show_In_Samples = false,
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5382C, 
                           Basename = "si538EEB",  
                           Short_Descr = "Flex PLL",                                                           
                           Long_Descr = "Flexible PLL with output dividers that support clock rates from 19.53 kHz to 644.53125 MHz with 9 have fractional dividers",
                           Typical_Applications = new StringList(new [] { "Generalized Timing: 50 parts per million", "Rb Oscillator Programming"}), 
                           Sample_Frequencies = new StringList(new [] {"155.52 MHz", "30.72 MHz", "111.81 MHz", "368.64 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,  
                           Part_ID = PartID.Si5383, 
                           Basename = "si538eeal_P",  
                           Short_Descr = "REVE FlexPLL AL 312500 kHz",                                                           
                           Long_Descr = "REVE Flexible PLL with output dividers that support clock rates from 19.53 kHz to 644.53125 MHz with 9 have fractional dividers",
                           Typical_Applications = Parts[PartID.Si5383]?.Applications, 
                           Sample_Frequencies = new StringList(new [] { "155.52 MHz", "30.72 MHz", "156.25 MHz", "644.53125 MHz", "312.5 MHz", "12.5 MHz", "622.08 MHz", "161.13 MHz"})
                        });

         // Sample frequencies are stored as text and are not parsed here. Entries mix values with
         // a " MHz" suffix and bare numbers such as "466.56".
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si5384,   
                           Basename = "si538FEB",  
                           Short_Descr = "3:1 Doppler",                                                           
                           Long_Descr  = "Stratum3/4E Timing Applications that supports inputs up to 750 MHz",
                           Typical_Applications = Parts[PartID.Si5384]?.Applications, 
                           Sample_Frequencies = new StringList(new [] { "322.265625 MHz", "375 MHz", "30.72 MHz", "466.56", "475.2475"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si5385,
                           Basename = "si538GEB",
                           Short_Descr = "VCXO PLL Frequency Multiplier",                                                           
                           Long_Descr = "Dual Output, VCXO PLL with internal fanout buffer and output dividers that support clock rates from 19.53 kHz to 809.25 MHz with 9 have fractional dividers with ability to lock to low input frequency",
                           Typical_Applications = new StringList(new [] { "Wireline/Cable", "Wireless", "Broadband Access", "10 Gbs XAUI", "Common Public Radio Interface", "OC-48"}), 
                           Sample_Frequencies = new StringList(new [] {"156.25 MHz", "644.53125 MHz", "567", "161.13 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si5386,
                           Basename = "si538HEB", 
                           Short_Descr = "Gen. Acq. Timing",
                           Long_Descr = "Clock Multiplier for Hitless Generation Acquisition Timing that supports historically noisy Rubidium and high accuracy references up to 848 MHz",
                           Typical_Applications = Parts[PartID.Si5386]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"622.08", "666.67", "155.52 MHz", "156.25 MHz", "644.53125 MHz", "12.5 MHz", "567", "161.13 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si5388,
                           Basename = "si538HHB", 
                           Short_Descr = "Gen. Acq. Timing",
                           Long_Descr = "Clock Multiplier for Hitless Generation Acquisition Timing that supports historically noisy Rubidium and high accuracy references up to 848 MHz with ability to lock to low input frequency",
                           Typical_Applications = new StringList(new [] { "10G Active Copper Cable (ACC)", "10G Active Optical Cable (AOC)", "10G Ethernet", "10G Infiniband"}), 
                           Sample_Frequencies = new StringList(new [] {"681", "933.12", "125 MHz", "1000", "155.52 MHz", "30.72 MHz", "12.5 MHz", "622.08 MHz"})
                        });
               
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets    = BoardTypeID.Si538xEVB,
                           Part_ID          = PartID.Si5389,
                           Basename         = "si538LEB",
                           Short_Descr      = "Ultra Low Jitter",
                           Long_Descr       = "Ultra Low Jitter",
                           Typical_Applications  = Parts[PartID.Si5389]?.Applications, 
                           Sample_Frequencies    = new StringList(new [] {"166.64 MHz", "30.72 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si5390,    
                           Basename = "si538MEB",
                           Short_Descr = "Ultra Low Jitter Core Clock",                                                           
                           Long_Descr = "Ultra low jitter Core Clock for 100G/200G/400G, Analog Divider, Mutli-output PLL Clock Selection Multiplexer (MUX)",                                 
                           Typical_Applications  = Parts[PartID.Si5390]?.Applications, 
                           Sample_Frequencies    = new StringList(new [] {"155.52 MHz", "30.72 MHz", "111.81 MHz", "368.64 MHz"})
                        });
         
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,  
                           Part_ID = PartID.Si5391,                    
                           Basename = "si538NEB", 
                           Short_Descr = "Ultra Low Jitter Core Clock",
                           Long_Descr = "Ultra low jitter Core Clock for 100G/200G/400G, Analog Divider, Mutli-output PLL Clock Selection Multiplexer (MUX) with ability to lock to low input frequency",                                 
                           Typical_Applications  = new StringList(new [] { "100G/200G/400G", "Data Center"}), 
                           Sample_Frequencies    = new StringList(new [] {"625 MHz", "375 MHz", "466.56", "475.2475", "751 MHz", "313.28125", "311.04"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,                               
                           Part_ID = PartID.Si5392,                    
                           Basename = "si538PEB",  
                           Short_Descr = "Ultra Low Jitter Remapper",                                                           
                           Long_Descr = "Ultra low jitter frequency Multiplier on Clock and Data Remapper (DSPLNere) that supports up to 875 MHz",                                 
                           Typical_Applications = Parts[PartID.Si5392]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"312.25 MHz", "375 MHz", "155.52 MHz", "30.72 MHz", "466.56", "475.2475", "751 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si5394,                    
                           Basename = "si538QEB",
                           Short_Descr = "Ultra Low Jitter Remapper",
                           Long_Descr = "Ultra low jitter frequency Multiplier on Clock and Data Remapper (DSPLNere) that supports up to 875 MHz with ability to lock to low input frequency",                                 
                           Typical_Applications = Parts[PartID.Si5394]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"733.3333333 MHz", "515.625 MHz", "375 MHz", "155.52 MHz", "30.72 MHz", "466.56", "311.04"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,
                           Part_ID = PartID.Si53340,
                           Basename = "si538REB",
                           Short_Descr = "WaferLevel Default",
                           Long_Descr = "Prototyping fanout buffer for various frequencies",                                                           
                           Typical_Applications = new StringList(new [] { "Prototyping", "10G Active Optical Cable (AOC)", "Optical networking", "Clock distribution", "Synchronization"}), 
                           Sample_Frequencies = new StringList(new [] {"681", "125 MHz", "1000", "30.72 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,    
                           Part_ID = PartID.Si53341,
                           Basename = "si538WEB",
                           Short_Descr = "WaferLevel FEC",
                           Long_Descr = "WaferLevel FEC",
                           Typical_Applications = new StringList(new [] { "Prototyping", "10G Active Optical Cable (AOC)", "Optical networking", "Clock distribution", "Synchronization"}),
                           Sample_Frequencies = new StringList(new [] {"681", "125 MHz", "1000", "30.72 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,    
                           Part_ID       = PartID.Si53342,
                           Basename      = "si538YEB",
                           Short_Descr   = "ClockBuilder Clock Default",
                           Long_Descr    = "ClockBuilder clock",
                           Typical_Applications = Parts[PartID.Si53342]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"1000", "155.52 MHz", "30.72 MHz", "751 MHz", "313.28125", "645.3125 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB,  
                           Part_ID       = PartID.Si53010,   
                           Basename      = "si538SEB",  
                           Short_Descr   = "Ultra Low Jitter 4 Port Fanout Buffer",                                                           
                           Long_Descr    = "Ultra low jitter 4 port fanout buffer and divider that supports rates up to  644.53125 MHz",
                           Typical_Applications = new StringList(new [] { "Prototyping", "10G Active Optical Cable (AOC)", "Optical networking", "Clock distribution", "Synchronization"}), 
                           Sample_Frequencies = new StringList(new [] {"681", "30.72 MHz", "161.1328125 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53036,  
                           Basename = "Si53038EB",  
                           Short_Descr   = "Ultra Low Jitter 8 Port Fanout Buffer",                                                           
                           Long_Descr    = "Ultra low jitter 8 port fanout buffer and divider that supports rates up to 644.53125 MHz",
                           Typical_Applications = Parts[PartID.Si53036]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"125 MHz", "250 MHz", "66.666667", "155.52 MHz", "30.72 MHz", "156.25 MHz", "644.53125 MHz", "96 MHz", "12.5 MHz", "622.08 MHz", "161.13 MHz"})
                        });

         // Same Part_ID and Basename as the entry above; the two differ in Long_Descr,
         // applications and sample frequencies, and both are added to the list.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53036, 
                           Basename = "Si53038EB",  
                           Short_Descr   = "Ultra Low Jitter 8 Port Fanout Buffer",                                                           
                           Long_Descr    = "Ultra low jitter 8 port fanout buffer and divider that supports rates up to 644.53125 MHz with ability to lock to low input frequency",
                           Typical_Applications = new StringList(new [] { "Fanout Buffer" }), 
                           Sample_Frequencies = new StringList(new [] {"133.3333333", "212.499999"})
                        });

         // From here on, several parts appear in consecutive pairs of entries with different
         // basenames, for example Si53038, Si53040 and Si53042.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53038,  
                           Basename = "Si53040EB",  
                           Short_Descr   = "16 Output Clock Generator",                                                           
                           Long_Descr    = "16 output clock generator with dual PLLs with FlexPLL technology for different input and output clock frequency pairs",
                           Typical_Applications  = new StringList(new [] {"Wireline/Cable", "Wireless", 
                                                            "Broadband Access", "10 Gbs XAUI", 
                                                            "Common Public Radio Interface", "OC-48" }),
                           Sample_Frequencies    = new StringList(new [] { "30.72 MHz", "161.13 MHz" })
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53038,  
                           Basename = "Si53042EB",  
                           Short_Descr   = "Ultra Low Jitter 12 Port Fanout  Buffer",                                                           
                           Long_Descr    = "Ultra-low jitter 12 port Fanout Buffer with FlexPLL technology and optional divider for synchronizing multiple clock outputs to a reference input",
                           Typical_Applications = new StringList(new [] { "Fanout Buffer" }), 
                           Sample_Frequencies = new StringList(new [] {"30.72 MHz", "425" })
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53040,  
                           Basename      = "Si53044EB",  
                           Short_Descr   = "Ultra Low Jitter 12 Port Frequency Multiplying Clock Generator",                                                           
                           Long_Descr    = "Ultra-low jitter 12 port frequency multiplying clock generator with dual PLLs with flexPLL and optional divider for synchronizing to reference input",
                           Typical_Applications  = Parts[PartID.Si53040]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"30.72 MHz", "312.5 MHz", "622.08 MHz", "161.13 MHz"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53040,  
                           Basename = "Si539xEFP",  
                           Short_Descr = "Ultra Low Jitter 12 Port Fanout Buffer",                                                           
                           Long_Descr = "Ultra-low jitter 12 port Fanout Buffer with FlexPLL technology and optional divider for synchronizing multiple clock outputs to a reference input",
                           Typical_Applications = new StringList(new [] { "Fanout Buffer" }), 
                           Sample_Frequencies = new StringList(new [] {"125 MHz", "30.72 MHz", "425"})
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53042,  
                           Basename = "Si53050EB",  
                           Short_Descr   = "Ultra low jitter",                                                           
                           Long_Descr    = "Ultra-low jitter free run, use case 2 is being described in project, Analog Divider, Multi-output PLL Clock Selection Multiplexer (MUX)",
                           Typical_Applications  = Parts[PartID.Si53042]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"155.52 MHz", "30.72 MHz", "156.25 MHz", "644.53125 MHz", "312.5 MHz", "12.5 MHz", "622.08 MHz", "161.13 MHz" })
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53042,  
                           Basename = "Si53051EB",  
                           Short_Descr   = "Ultra Low Jitter 20 Port Fanout  Buffer",                                                           
                           Long_Descr    = "Ultra-low jitter 20 port Fanout Buffer with FlexPLL technology and optional divider for synchronizing multiple clock outputs to a reference input",
                           Typical_Applications  = new StringList(new [] { "Fanout Buffer" }), 
                           Sample_Frequencies = new StringList(new [] {"133.3333333", "212.499999" })
                        });

         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53044,  
                           Basename = "Si53052EB",  
                           Short_Descr   = "Ultra Low Jitter 20 Port Fanout Buffer",                                                           
                           Long_Descr    = "Ultra-low jitter 20 port Fanout Buffer with FlexPLL technology and optional divider for synchronizing multiple clock outputs to a reference input",
                           Typical_Applications  = Parts[PartID.Si53044]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"156.25 MHz", "644.53125 MHz", "567", "161.13 MHz" })
                        });

         // The last entry added, so it is the last project in Bundled_Projects' order.
         Bundled_Projects.Add(new Si538xBundledProject
                        {
                           Board_Targets = BoardTypeID.Si538xEVB, 
                           Part_ID = PartID.Si53049,   
                           Basename = "Si53054EB",  
                           Short_Descr   = "Ultra Low Jitter 20 Port Frequency Multiplying Clock Generator",                                                           
                           Long_Descr    = "Ultra-low jitter 20 port frequency multiplying clock generator with dual PLLs with flexPLL and optional divider for synchronizing to reference input",
                           Typical_Applications  = Parts[PartID.Si53049]?.Applications, 
                           Sample_Frequencies = new StringList(new [] {"622.08", "666.67", "155.52 MHz", "156.25 MHz", "644.53125 MHz", "12.5 MHz", "567", "161.13 MHz"})
                        });
      }

      #endregion Initialize bundled project list

   }
}
