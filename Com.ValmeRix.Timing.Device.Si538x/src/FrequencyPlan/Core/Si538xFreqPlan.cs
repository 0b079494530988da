/*
 * Base class for a device frequency plan. The constructor sizes divider, frequency and
 * loop-bandwidth lists from the design's configuration, and an XML-serializable layout stores
 * those plan values. A static constructor builds tables of tone fractions once per process, keyed
 * by score version and tone source, beside static switches that every plan instance shares. Other
 * members read the design's architecture and the plan's N dividers to flag a gain-calibration
 * case, and build report text for loop bandwidths and plan grades.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Numerics;
using System.Xml.Serialization;

using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using TextLog = global::A.MGL;
using OntologyClassAttribute = global::A.VTAttribute;
using LogLevel = Com.ValmeRix.Timing.Logging.LogLevel;



namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
   /*
    * -------------------------------------------------------------------------------
    * Class: Si538xFreqPlan
    * -------------------------------------------------------------------------------
    */
	[Serializable, OntologyClass]
	public abstract partial class Si538xFreqPlan :
		FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
	{
      // Global Tone Metric Configuration Parameters
      [XmlIgnore]
      public bool Mi_Tone_Affects_Output_Tone_Score                                   = true;
      /// <summary>
      /// The XML element name differs from the field name, so saved plans keep the "Out6_Mode"
      /// element; changing the attribute argument changes the stored format.
      /// </summary>
      [XmlElement("Out6_Mode")]
      public LowFreqOutputMode  One_Hertz_Output_Mode;
      /// <summary>
      /// Static, so this threshold and the flags below apply to every plan in the process at once;
      /// setting them on one plan changes all of them.
      /// </summary>
      public static double      Tone_Score_DRC_Threshold                              = 0.0;
      public static bool        DRC_Includes_Tone_Check                               = false;
      /// <summary>
      /// Has no initializer, so it holds the enum's default value until it is set or deserialized.
      /// </summary>
      public ToneScoreVersion   Tone_Score_Version;
      public static bool        Detailed_Tone_Logging                                 = false;

      /// <summary>
      /// The reference is readonly but the dictionary is not. The static constructor adds exactly
      /// four keys: Ver1 and Ver2, each with source Mi and Nx.
      /// </summary>
      public static readonly Dictionary<ToneFracsKey,OIDToneFrac[]> All_Tone_Fracs;

      /// <summary>
      /// Exact rational 2^31 (2147483648), built once in the static constructor and not rounded
      /// through a double.
      /// </summary>
      private static RationalFraction Two_Pow_31;

      internal bool             Is_Composition_Temp_Plan                              = false;  // No tone checks in composition temp
      internal TextLog          Detailed_Tone_Log                                     = null;

      private List<KeyValuePair<string, ulong>>
                                N_Baseline;

      /// <summary>
      /// Needed by XmlSerializer, which calls a parameterless constructor. It leaves Design, Meta
      /// and every list unset, so members that read them, such as Num_PLLs, fail until they are
      /// assigned.
      /// </summary>
      protected Si538xFreqPlan() { /* Required */ }

      protected Si538xFreqPlan(
         Si538xDesign design)
      {
         Design = design;

         // Divider lists are sized from the design: R per output, P per input, and Fpfd and
         // M_Outer per PLL. Design must be set first because the sizes are read from it.
         R = new DividerList(Design.Config.Outputs);
         // With no PLL list in the configuration, Fpfd and M_Outer get zero entries rather than
         // staying null.
         Fpfd = new RationalFractionList(Design.Config.PLLs?.Count ?? 0);
         M_Outer = new RationalFractionList(Design.Config.PLLs?.Count ?? 0);
         P = new DividerList(Design.Config.Inputs);
         Meta = new Si538xFreqPlanMeta(this);

         // The bandwidth lists are created only when PLLs exist; otherwise they stay null and
         // ToBandwidthString cannot index them.
         if(Design.Config.PLLs != null)
         {
            // Num_PLLs reads PLLs.Count directly, which is reached only because of the null check
            // above.
            Bandwidth_Nominal = new Si538xLoopBandwidthList(Num_PLLs);
            Bandwidth_Fastlock = new Si538xLoopBandwidthList(Num_PLLs);
            Bandwidth_Holdover = new Si538xLoopBandwidthList(Num_PLLs);
         }
      }

      /// <summary>
      /// Runs once, before the type is first used, so All_Tone_Fracs and Two_Pow_31 are filled
      /// before any instance or static member reads them.
      /// </summary>
      static Si538xFreqPlan()
      {
         DRC_Includes_Tone_Check = false;
         Detailed_Tone_Logging = false;
         Two_Pow_31 = RationalFraction.Pow(RationalFraction.From(2), new BigInteger(31));

         // Each entry pairs two integers with a double. The pairs are the reduced fractions p/q
         // for q from 1 to 8, plus 0/1 and 1/1, giving 23 entries.
         OIDToneFrac[] ver1_tone_fracs = new OIDToneFrac[] {
            new OIDToneFrac(0,1,2.4),
            new OIDToneFrac(1,1,2.4),
            new OIDToneFrac(1,2,2.1),
            new OIDToneFrac(1,3,1.7),
            new OIDToneFrac(2,3,1.7),
            new OIDToneFrac(1,4,1.4),
            new OIDToneFrac(3,4,1.4),
            new OIDToneFrac(1,5,1.0),
            new OIDToneFrac(2,5,1.0),
            new OIDToneFrac(3,5,1.0),
            new OIDToneFrac(4,5,1.0),
            new OIDToneFrac(1,6,0.65),
            new OIDToneFrac(5,6,0.65),
            new OIDToneFrac(1,7,0.45),
            new OIDToneFrac(2,7,0.45),
            new OIDToneFrac(3,7,0.45),
            new OIDToneFrac(4,7,0.45),
            new OIDToneFrac(5,7,0.45),
            new OIDToneFrac(6,7,0.45),
            new OIDToneFrac(1,8,0.25),
            new OIDToneFrac(3,8,0.25),
            new OIDToneFrac(5,8,0.25),
            new OIDToneFrac(7,8,0.25)
         };

         All_Tone_Fracs = new Dictionary<ToneFracsKey, OIDToneFrac[]>();
         // Both Ver1 keys point to the same array instance. Changing an element through the Mi key
         // also changes what the Nx key returns.
         All_Tone_Fracs[new ToneFracsKey(ToneScoreVersion.Ver1, ToneSource.Mi)] = ver1_tone_fracs;
         All_Tone_Fracs[new ToneFracsKey(ToneScoreVersion.Ver1, ToneSource.Nx)] = ver1_tone_fracs;

         // Ver2 uses separate arrays for Nx and Mi. They list the same 23 pairs in the same order
         // as Ver1, with different doubles.
         All_Tone_Fracs[new ToneFracsKey(ToneScoreVersion.Ver2, ToneSource.Nx)] = new OIDToneFrac[] {
            new OIDToneFrac(0,1,1.48),
            new OIDToneFrac(1,1,1.48),
            new OIDToneFrac(1,2,1.33),
            new OIDToneFrac(1,3,1.28),
            new OIDToneFrac(2,3,1.28),
            new OIDToneFrac(1,4,0.75),
            new OIDToneFrac(3,4,0.75),
            new OIDToneFrac(1,5,0.43),
            new OIDToneFrac(2,5,0.43),
            new OIDToneFrac(3,5,0.43),
            new OIDToneFrac(4,5,0.43),
            new OIDToneFrac(1,6,0.7),
            new OIDToneFrac(5,6,0.7),
            new OIDToneFrac(1,7,0.4),
            new OIDToneFrac(2,7,0.4),
            new OIDToneFrac(3,7,0.4),
            new OIDToneFrac(4,7,0.4),
            new OIDToneFrac(5,7,0.4),
            new OIDToneFrac(6,7,0.4),
            new OIDToneFrac(1,8,0.71),
            new OIDToneFrac(3,8,0.71),
            new OIDToneFrac(5,8,0.71),
            new OIDToneFrac(7,8,0.71)
         };

         All_Tone_Fracs[new ToneFracsKey(ToneScoreVersion.Ver2, ToneSource.Mi)] = new OIDToneFrac[] {
            new OIDToneFrac(0,1,0.64),
            new OIDToneFrac(1,1,0.64),
            new OIDToneFrac(1,2,0.39),
            new OIDToneFrac(1,3,0.39),
            new OIDToneFrac(2,3,0.39),
            new OIDToneFrac(1,4,0.39),
            new OIDToneFrac(3,4,0.39),
            new OIDToneFrac(1,5,0.37),
            new OIDToneFrac(2,5,0.37),
            new OIDToneFrac(3,5,0.37),
            new OIDToneFrac(4,5,0.37),
            new OIDToneFrac(1,6,0.37),
            new OIDToneFrac(5,6,0.37),
            new OIDToneFrac(1,7,0.36),
            new OIDToneFrac(2,7,0.36),
            new OIDToneFrac(3,7,0.36),
            new OIDToneFrac(4,7,0.36),
            new OIDToneFrac(5,7,0.36),
            new OIDToneFrac(6,7,0.36),
            new OIDToneFrac(1,8,0.36),
            new OIDToneFrac(3,8,0.36),
            new OIDToneFrac(5,8,0.36),
            new OIDToneFrac(7,8,0.36)
         };
      }

      /// <summary>
      /// Unlike the constructor, this does not guard against a null PLL list and throws if the
      /// configuration has none.
      /// </summary>
      public int Num_PLLs => Design.Config.PLLs.Count;

      public int Pxo { get; set; }

      public RationalFraction Fpfdi { get; set; }

      /// <summary>
      /// IsNullable writes null entries as nil elements instead of skipping them, so each list
      /// keeps its positions across serialization; the other list attributes below do the same.
      /// </summary>
      [XmlArrayItem(ElementName = "Div", IsNullable = true)]
      public DividerList R { get; set; }

      [XmlArrayItem(ElementName = "Freq", IsNullable = true)]
      public RationalFractionList Fpfd { get; set; }

      public RationalFraction Fvco { get; set; }

      [XmlArrayItem(ElementName = "Bandwidth", IsNullable = true)]
      public Si538xLoopBandwidthList Bandwidth_Nominal { get; set; }
      
      [XmlArrayItem(ElementName = "Bandwidth", IsNullable = true)]
      public Si538xLoopBandwidthList Bandwidth_Fastlock { get; set; }

      [XmlArrayItem(ElementName = "Bandwidth", IsNullable = true)]
      public Si538xLoopBandwidthList Bandwidth_Holdover { get; set; }

      [XmlArrayItem(ElementName = "Div", IsNullable = true)]
      public RationalFractionList M_Outer { get; set; }

      public RationalFraction M_Inner { get; set; }

      [XmlArrayItem(ElementName = "Div", IsNullable = true)]
      public DividerList P { get; set; }

      [XmlArrayItem(ElementName = "Div", IsNullable = true)]
      public NDividerList N { get; set; }

      [XmlArrayItem(ElementName = "Freq", IsNullable = true)]
      public RationalFractionList Fdco { get; set; }

      /// <summary>
      /// Not serialized and not set by the parameterless constructor, so after deserialization it
      /// stays null until internal code assigns it.
      /// </summary>
      [XmlIgnore]
      public Si538xFreqPlanMeta Meta { get; internal set; }

      public override int Planner_Version => Si538xFreqPlanSolver.Version;

      /// <summary>
      /// Si538xArchID.Si5380 and Si5348 give false and Si5347 gives true. For other architectures,
      /// the result is true if any non-null, used N divider has a fractional part other than 0,
      /// 0.25, 0.5 or 0.75. For example, N = 40.5 is not flagged but N = 40.3 is.
      /// </summary>
      public bool Is_Susceptible_To_Early_Test_Program_Gain_Cal_Issue
      {
         get
         {
            if (Design.Arch_ID == Si538xArchID.Si5380) { return false; }
            else if(Design.Arch_ID == Si538xArchID.Si5347) { return true; }
            else if (Design.Arch_ID == Si538xArchID.Si5348) { return false; }
            else
            {
               // N must be non-null here; an empty list, or one with only null or unused dividers,
               // yields false.
               foreach (NDivider nd in N)
               {
                  if (nd != null)
                  {
                     if(nd.Is_Used)
                     {
                        // Only the fraction is compared, so 12.75 and 100.75 behave the same: 0.75
                        // matches the last check and is not flagged.
                        RationalFraction fin = nd.Value.FractionalPart();

                        if(RationalFraction.NotEqual(fin,RationalFraction.From(0)))
                        {
                           if (RationalFraction.NotEqual(fin, RationalFraction.From(0.25)))
                           {
                              if (RationalFraction.NotEqual(fin, RationalFraction.From(0.50)))
                              {
                                 if (RationalFraction.NotEqual(fin, RationalFraction.From(0.75)))
                                 {
                                    return true;
                                 }
                              }
                           }
                        }
                     }
                  }
               }
               return false;
            }
         }
      }

		/// <summary>
		/// Uses the Info level, so ToString() and the obsolete ToDetailedString() give identical
		/// text.
		/// </summary>
		public override string ToString() { return ToString(LogLevel.Info); }
      [Obsolete("This is equivalent to ToString() now")]
      public string ToDetailedString() { return ToString(); }

      /// <summary>
      /// pll_i must be a valid index into Design.Config.PLLs and into the bandwidth lists, which
      /// exist only when the design has PLLs. Each sub-table is indented three spaces deeper than
      /// its heading.
      /// </summary>
      public string ToBandwidthString(int pll_i, string indent)
      {
         TextLog sb = new TextLog();
         Si538xPLLConfig pllc = Design.Config.PLLs[pll_i];

         if (Design.Meta.Enable_Advanced_Wireless)
         {
            sb.AppendLine("{0}Wireless Unlock Mode: {1}", indent, Design.Config.Wireless_Unlock_Mode.ToDisplayString());
         }

         // OLPD_Gain_Actual is printed when debug logging is on, when advanced wireless is
         // enabled, or when an explicit OLPD_Gain is set on the PLL.
         if (LogSettings.Is_Enabled(LogLevel.Debug) || Design.Meta.Enable_Advanced_Wireless || pllc.OLPD_Gain != null)
         {
            sb.AppendLine("{0}OLPD_Gain: {1}", indent, pllc.OLPD_Gain_Actual);
         }

         if (Design.Meta.Enable_Advanced_Wireless)
         {
            sb.AppendLine("{0}Fzero_Scale: {1}", indent, pllc.Fzero_Scale_Actual);
         }

         sb.AppendLine("{0}Nominal:",indent);
         Add_Bandwidth_TOS(Bandwidth_Nominal[pll_i], pll_i, sb, "   " + indent);

         sb.AppendLine("{0}Fastlock:",indent);
         Add_Bandwidth_TOS(Bandwidth_Fastlock[pll_i], pll_i, sb, "   " + indent);

         // The Holdover heading appears only when the PLL supports a holdover bandwidth. Whether a
         // table or the core-buffer note follows it depends on Is_Holdover_Bandwidth_Used.
         if (pllc.Is_Feature_Available(Si538xPLLFeature.HoldoverBandwidth))
         {
            sb.AppendLine("{0}Holdover:",indent);

            if (pllc.Is_Holdover_Bandwidth_Used)
            {
               Add_Bandwidth_TOS(Bandwidth_Holdover[pll_i], pll_i, sb, "   " + indent);
            }
            else
            {
               // Append rather than AppendLine, so the holdover_diag suffix below is written on
               // the same line.
               sb.Append("{0}     -N/A- Core buffer used instead",indent);  // Core buffer is used for holdover => no sub table

               // The suffix is skipped only for the PLL at index 1 on Si538xArchID.Si5348; every
               // other architecture and PLL gets it.
               if(Design.Arch_ID != Si538xArchID.Si5348 || pll_i != 1)
               {
                  sb.AppendLine("  (holdover_diag = 3'h0)");
               }
            }
         }

         return sb.ToString();
      }

      /// <summary>
      /// Static and driven only by the given design. Si538xArchID.Si5380 prints just the OPN grade;
      /// the others print a grade table for their family, followed by a shared note.
      /// </summary>
      public static string Base_Part_Grade_String(Si538xDesign design)
      {
         TextLog sb = new TextLog();

         if (design.Arch_ID != Si538xArchID.Si5380)
         {
            sb.AppendLine();
            // The cast gives ToFrequencyString a nullable double. PadRight(9) keeps the text after
            // the {1} placeholder aligned across rows.
            string fout = ((double?)design.Meta.Max_Fout_No_Overrides).ToFrequencyString().PadRight(9);

            if (design.Arch_ID == Si538xArchID.Si5381)
            {
               sb.AppendLine("  Plan Grade   Part Definition                 Density   Family Suffixes  Low Fout*");
               sb.AppendLine("  =================================================================================");
               sb.AppendLine("   B            Si5381 base density (1PLL 10OUT) all multipliers/muxes to 1st divider    no:  1 MHz");
               // {0} receives the parts that Parts_For_Plan_Grade returns for the grade, and {1}
               // the padded maximum Fout.
               sb.AppendLine("   C            Si5381 grade 'A'+                {0};  yes:{1};  SDC, SDC-DI, SDCG, SCDG  no:  1 MHz", Parts_For_Plan_Grade(design, PlanGrade.HighFout), fout);
               sb.AppendLine("   D            Si5381 grade 'B'+                {0}              SD, SD-DI, SDG, SGD      no:  1 MHz", Parts_For_Plan_Grade(design, PlanGrade.Basic));
            }
            else if (design.Arch_ID == Si538xArchID.Si5347 || design.Arch_ID == Si538xArchID.Si5348)
            {
               sb.AppendLine("  Plan Grade   Part Definition                  Density   Family Suffixes  Low Fout*");
               sb.AppendLine("  ==================================================================================");
               sb.AppendLine("   S            Si5347 base grade (4PLL 10OUT)   all 4 normal bandwidth                  no:  1 MHz");
               sb.AppendLine("   D            Si5347 grade 'B'+                {0};  yes:{1};  SD, SD-DI, SDG, SGD      yes: 10 Hz", Parts_For_Plan_Grade(design, PlanGrade.HighFout), fout);
               sb.AppendLine("   U            Si5347 grade 'A'+                {0}              U, UD, U-DI, UGD        no:  1 MHz", Parts_For_Plan_Grade(design, PlanGrade.Basic));
            }
            else
            {
               sb.AppendLine("  Plan Grade   Part Definition                 Density   Family Suffixes    Low Fout*");
               sb.AppendLine("  ====================================================================================");
               sb.AppendLine("   E            Si5340 base grade (1PLL 12OUT)  #1|2 normal BW; others fastlock          no:  1 MHz");
               sb.AppendLine("   F            Si5342 base grade (2PLL 12OUT)  {0};  yes:{1};  #1|2 normal BW         no:  1 MHz", Parts_For_Plan_Grade(design, PlanGrade.HighFout), fout);
               sb.AppendLine("                                                {0}", Parts_For_Plan_Grade(design, PlanGrade.Basic));
               sb.AppendLine("   A            Si5344 base density (5OUT)      {0};  yes:{1};  #1|2 normal BW         no:  1 MHz", Parts_For_Plan_Grade(design, PlanGrade.Intermediate), fout);
               sb.AppendLine("                                                {0}", Parts_For_Plan_Grade(design, PlanGrade.Advanced));
            }

            sb.AppendLine();
            // Printed after every family table but not for Si538xArchID.Si5380, which takes the
            // else branch.
            sb.AppendLine("  *NOTE: Fout as listed OR 1 MHz/1.9333 MHz (whichever's higher). On 3GHz parts, rounds up to 3 MHz/4 MHz respectively. On 2.5GHz parts that don't have a 2nd divider, Fout that requires it (or can't use an alternative) may take affect at a higher limit (e.g. 5 MHz/9.667 MHz).");
         }
         else
         {
            sb.AppendLine("  OPN Grade: {0}", design.OPN_Grade);
         }

         return sb.ToString();
      }
   }
}
