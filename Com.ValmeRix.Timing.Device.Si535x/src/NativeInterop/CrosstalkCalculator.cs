/*
 * Estimates clock crosstalk between Si535x clock outputs. RollupCrosstalk takes one output as the
 * aggressor and each other eligible output as a victim, then gets a descriptor for each pair from
 * ModellingDesc. It sums the scores and ORs the states of the pairs that scored above zero.
 * ModellingDesc sets a profile flag for each pairing of main or FS frequencies whose
 * RationalFraction.HZ result has neither a numerator nor a denominator of 1. Any flag makes the
 * pair PROBABLE with score 1. ClockCrosstalkDescriptor keeps the typed outputs so its ToString can
 * write one report line per flag.
 */
using System;
using Com.ValmeRix.Timing.Device.Si535x.Data;
using static Com.ValmeRix.Timing.Device.Data.Crosstalk;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si535x.IO;
using Com.ValmeRix.Timing.Misc;
using System.Collections.Generic;
using Com.ValmeRix.Timing.Device.Misc;

namespace NativeInterop
{
   #region Analytics

   internal static class CrosstalkCalculator
   {
      #region Static

      /// <summary>
      /// Returns state None and score 0 when either argument is null, or when the aggressor is
      /// excluded from the plan, has an invalid frequency or is unsupported. When a descriptors
      /// list is passed, every scoring descriptor is also added to it. Example: three victims
      /// scoring 1, 0 and 1 give a score of 2 and a state holding PROBABLE.
      /// </summary>
      public static CrosstalkRollup RollupCrosstalk(Si535xClockOutputConfig aggressor, IEnumerable<Si535xClockOutputConfig> outputs, List<CrosstalkDescriptor> descriptors)
      {
         var list = new List<CrosstalkDescriptor>();

         var state = CrosstalkState.None;
         var score = 0d;

         if ((outputs != null) && (aggressor != null))
         {
            if (aggressor.Include_In_Freq_Plan && aggressor.Is_Freq_Valid && aggressor.Is_Supported)
            {
               var victims = ClockOutputSelector.Except(outputs, aggressor);

               foreach (var victim in victims)
               {
                  var package = victim.Design.Config.Package_Type;

                  // Victims with a driver index above 2 on MSOP_10, or above 3 on QFN_16, are
                  // skipped and add no score. Other package types keep every victim.
                  if ((package == Si535xPackageType.MSOP_10) && (victim.Driver_Index > 2))
                  {
                     continue;
                  }

                  if ((package == Si535xPackageType.QFN_16) && (victim.Driver_Index > 3))
                  {
                     continue;
                  }

                  var desc = ModellingDesc(aggressor, victim);

                  // ModellingDesc returns a score of either 0 or 1, so only flagged pairs get past
                  // this test.
                  if (desc.Score > 0)
                  {
                     descriptors?.Add(desc);

                     list.Add(desc);
                     score += desc.Score;
                     state |= desc.Crosstalk_State;
                  }
               }
            }
         }

         return new CrosstalkRollup(aggressor, state, score);
      }

      /// <summary>
      /// Returns state None, score 0 and profile None when either output is null, excluded from the
      /// frequency plan or has an invalid frequency.
      /// </summary>
      private static CrosstalkDescriptor ModellingDesc(Si535xClockOutputConfig aggressor, Si535xClockOutputConfig victim)
      {
         var state = CrosstalkState.None;
         var profile = CrosstalkProfile.None;
         var score = 0.0;

         if (aggressor != null)
         {
            if (victim != null)
            {
               if (aggressor.Include_In_Freq_Plan && aggressor.Is_Freq_Valid)
               {
                  if (victim.Include_In_Freq_Plan && victim.Is_Freq_Valid)
                  {
                     if (!aggressor.Is_Fsel || aggressor.Is_Freq_Valid)
                     {
                        if (!victim.Is_Fsel || victim.Is_Freq_Valid)
                        {
                           // Example: a ratio of 5/2 has neither part equal to 1, so Fractional is
                           // set. A ratio of 4/1 or 1/3 sets nothing. The later checks apply the
                           // same test to the FS frequencies.
                           var ratio = RationalFraction.HZ(aggressor.Frequency, victim.Frequency);

                           if ((ratio.N != 1) && (ratio.D != 1))
                              profile |= CrosstalkProfile.Fractional;

                           //aggressor has valid alt freq

                           if (aggressor.Is_Fsel)
                           {
                              if (aggressor.Clock_Config_FS.Is_Freq_Valid)
                              {
                                 ratio = RationalFraction.HZ(aggressor.Clock_Config_FS.Frequency, victim.Frequency);

                                 if ((ratio.N != 1) && (ratio.D != 1))
                                    profile |= CrosstalkProfile.AggressorFsel;
                              }
                           }

                           //victim has valid alt freq

                           if (victim.Is_Fsel)
                           {
                              if (victim.Clock_Config_FS.Is_Freq_Valid)
                              {
                                 ratio = RationalFraction.HZ(aggressor.Frequency, victim.Clock_Config_FS.Frequency);

                                 if ((ratio.N != 1) && (ratio.D != 1))
                                    profile |= CrosstalkProfile.VictimFsel;
                              }
                           }

                           //both aggressor and victim have valid alt freq

                           if (aggressor.Is_Fsel)
                           {
                              if (aggressor.Clock_Config_FS.Is_Freq_Valid)
                              {
                                 if (victim.Is_Fsel)
                                 {
                                    if (victim.Clock_Config_FS.Is_Freq_Valid)
                                    {
                                       ratio = RationalFraction.HZ(aggressor.Clock_Config_FS.Frequency, victim.Clock_Config_FS.Frequency);

                                       if ((ratio.N != 1) && (ratio.D != 1))
                                          profile |= CrosstalkProfile.BothFsel;
                                    }
                                 }
                              }
                           }

                           // With no flag set, the pair comes back with state None and score 0,
                           // which RollupCrosstalk then drops.
                           if (profile == CrosstalkProfile.None)
                           {
                              return new ClockCrosstalkDescriptor(aggressor, victim, state, score) { Crosstalk_Profile = profile };
                           }

                           // One flag or several give the same PROBABLE state and score 1. The
                           // flags only shape the report text.
                           state = CrosstalkState.PROBABLE;
                           score = 1;
                        }
                     }
                  }
               }
            }
         }

         return new ClockCrosstalkDescriptor(aggressor, victim, state, score) { Crosstalk_Profile = profile };
      }


      /// <summary>
      /// Keeps the aggressor and victim as Si535xClockOutputConfig so ToString can read Is_Fsel and
      /// Name. ModellingDesc sets the profile through the initializer after the base constructor
      /// has run.
      /// </summary>
      internal class ClockCrosstalkDescriptor : CrosstalkDescriptor
      {
         #region Construction

         public ClockCrosstalkDescriptor(Si535xClockOutputConfig aggressor, Si535xClockOutputConfig victim, CrosstalkState state, double score)
            : base(aggressor, victim, state, score)
         {
            Aggressor2 = aggressor;
            Victim2 = victim;
         }
         #endregion


         #region Object

         /// <summary>
         /// When both ends are set and the state has any of its low four bits set, the base text is
         /// replaced by the profile lines. When both ends are set and none of those bits is set, it
         /// is replaced by a single string-table message naming the victim and then the aggressor.
         /// </summary>
         public override string ToString()
         {
            var retval = base.ToString();

            var builder = new IReportWriter();

            var aname = Aggressor2.Name;
            var vname = Victim2.Name;

            if ((Aggressor != null) && (Victim != null))
            {
               if ((((int)Crosstalk_State & 0x0E) != 0) || (((int)Crosstalk_State & 0x01) != 0))
               {
                  // The four branches only pass the two Is_Fsel values through to AppendProfile.
                  if (Aggressor2.Is_Fsel && Victim2.Is_Fsel)
                  {
                     AppendProfile(builder, Crosstalk_Profile, true, aname, true, vname);
                  }
                  else
                  {
                     if (Aggressor2.Is_Fsel && !Victim2.Is_Fsel)
                     {
                        AppendProfile(builder, Crosstalk_Profile, true, aname, false, vname);
                     }
                     else if (!Aggressor2.Is_Fsel && Victim2.Is_Fsel)
                     {
                        AppendProfile(builder, Crosstalk_Profile, false, aname, true, vname);
                     }
                     else
                     {
                        AppendProfile(builder, Crosstalk_Profile, false, aname, false, vname);
                     }
                  }

                  retval = builder.ToString();
               }
               else
               {
                  retval = string.Format(StringTable.GetString(21742), Victim.Name, Aggressor.Name);
               }
            }

            return retval;
         }


         /// <summary>
         /// magg and mvic hold one string-table marker, and saggg and svic hold another; each is
         /// empty for a side that does not use FS. Fractional uses the first markers on both sides.
         /// VictimFsel switches the victim to the second marker, AggressorFsel switches the
         /// aggressor, and BothFsel switches both. Lines are added in that order.
         /// </summary>
         string AppendProfile(IReportWriter builder, CrosstalkProfile profile, bool aggressor_fsel, string aggressor_name, bool victim_fsel, string victim_name)
         {
            var magg = aggressor_fsel ? StringTable.GetString(21827) : string.Empty;
            var saggg = aggressor_fsel ? StringTable.GetString(21854) : string.Empty;
            var mvic = victim_fsel ? StringTable.GetString(21827) : string.Empty;
            var svic = victim_fsel ? StringTable.GetString(21854) : string.Empty;

            if (EnumHelper.HasFlag(profile, CrosstalkProfile.Fractional))
            {
               builder.Add(StringTable.GetString(21881), magg, aggressor_name, mvic, victim_name);
            }

            if (EnumHelper.HasFlag(profile, CrosstalkProfile.VictimFsel))
            {
               builder.Add(StringTable.GetString(21881), magg, aggressor_name, svic, victim_name);
            }

            if (EnumHelper.HasFlag(profile, CrosstalkProfile.AggressorFsel))
            {
               builder.Add(StringTable.GetString(21881), saggg, aggressor_name, mvic, victim_name);
            }

            if (EnumHelper.HasFlag(profile, CrosstalkProfile.BothFsel))
            {
               builder.Add(StringTable.GetString(21881), saggg, aggressor_name, svic, victim_name);
            }

            return builder.ToString();
         }
         #endregion


         #region Property

         public CrosstalkProfile Crosstalk_Profile
         {
            get{ return _profile; }
            set{ _profile = value; }
         }
         #endregion

         #region Data
         CrosstalkProfile _profile;
         #endregion


         Si535xClockOutputConfig Aggressor2
         {
            get { return _aggressor; }
            set { _aggressor = value; }
         }
         
         
         Si535xClockOutputConfig Victim2
         {
            get { return _victim; }
            set { _victim = value; }
         }
         
         
         Si535xClockOutputConfig _aggressor, _victim;
      }


      /// <summary>
      /// Bit flags, so one descriptor can record several frequency pairings at once. Each set flag
      /// adds one report line.
      /// </summary>
      [Flags]
      internal enum CrosstalkProfile
      {
         None          = 0,
         Fractional    = 1,
         VictimFsel    = 2,
         AggressorFsel = 4,
         BothFsel      = 8
      }
      #endregion
   }
   #endregion
}
