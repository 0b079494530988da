/*
 * Picks out, from a design's configured outputs, those marked for the frequency plan, sorted by
 * their pairing role. Two kinds of pairs are handled: JESD204 DCLK/SYSREF and One_PPS
 * SYSCLK/OnePPS. The SYSREF and OnePPS selectors can narrow the result to outputs that name one
 * given partner. Related_Clocks finds the other members of the group that a pair config belongs
 * to, ordered by Index. JESD204_Dividers gathers the divider names used by the DCLK and SYSREF
 * outputs. Every query is deferred LINQ, so it reads design.Config.Outputs when it is enumerated,
 * not when it is called.
 */
using A;
using Com.ValmeRix.Timing.Device.Misc;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Data
{
    public static class ClockPairUtil
    {
        public static IEnumerable<IDesignClockOutputConfig> DCLKs(ISingleDeviceDesign design)
        {
            // An output with no JESD204 config gives null from the null-conditional, which never
            // equals DCLK, so that output is dropped.
            return from CLOCK in design.Config.Outputs
                   where CLOCK.Include_In_Freq_Plan
                        && CLOCK.JESD204?.Mode == ClockPairMode.DCLK
                   select CLOCK;
        }

        public static IEnumerable<IDesignClockOutputConfig> SYSREFs(ISingleDeviceDesign design, string dclk_name = "")
        {
            var retVal = from CLOCK in design.Config.Outputs
                         where CLOCK.Include_In_Freq_Plan
                              && CLOCK.JESD204?.Mode == ClockPairMode.SYSREF
                         select CLOCK;
            // A null or empty dclk_name means no partner filter, so every included SYSREF is
            // returned.
            if (!string.IsNullOrEmpty(dclk_name))
            {
                // This matches the partner by its DCLK_Name string, while Related_Clocks compares
                // the DCLK property itself.
                retVal = from CLOCK in retVal where CLOCK.JESD204?.DCLK_Name == dclk_name select CLOCK;
            }
            return retVal;
        }

        public static IEnumerable<IDesignClockOutputConfig> SYSCLKs(ISingleDeviceDesign design)
        {
            return from CLOCK in design.Config.Outputs
                   where CLOCK.Include_In_Freq_Plan
                        && CLOCK.One_PPS?.Mode == ClockPairMode.SYSCLK
                   select CLOCK;
        }

        public static IEnumerable<IDesignClockOutputConfig> OnePPSs(ISingleDeviceDesign design, string sysclk_name = "")
        {
            var retVal = from CLOCK in design.Config.Outputs
                         where CLOCK.Include_In_Freq_Plan
                              && CLOCK.One_PPS?.Mode == ClockPairMode.OnePPS
                         select CLOCK;
            // A null or empty sysclk_name returns every included OnePPS output.
            if (!string.IsNullOrEmpty(sysclk_name))
            {
                retVal = from CLOCK in retVal where CLOCK.One_PPS?.SYSCLK_Name == sysclk_name select CLOCK;
            }
            return retVal;
        }

        /// <summary>
        /// Returns an empty sequence for a null pair or a pair in mode None. Example: pair.Clock is
        /// SYSREF S1, whose DCLK is D, and S2 is another SYSREF on D. The result is D and S2, plus
        /// S1 when include_argument is true, ordered by Index.
        /// </summary>
        public static IEnumerable<IDesignClockOutputConfig> Related_Clocks(ISingleDeviceDesignWithPlan design, IClockPairConfig pair, bool include_argument)
        {
            if (pair is null)
            {
                return Enumerable.Empty<IDesignClockOutputConfig>();
            }
            // Only outputs included in the frequency plan are candidates, so an associated DCLK or
            // SYSCLK that is not included is left out of the result.
            IEnumerable<IDesignClockOutputConfig> included_outputs =  from CLOCK in design.Config.Outputs
                               where CLOCK.Include_In_Freq_Plan
                               select CLOCK;
            IEnumerable<IDesignClockOutputConfig> retVal;
            switch (pair.Mode)
            {
                case ClockPairMode.None:
                    return Enumerable.Empty<IDesignClockOutputConfig>();
                case ClockPairMode.DCLK:
                    // For a DCLK, only the SYSREFs that point at it are selected; the DCLK itself
                    // appears only through include_argument.
                    retVal = from CLOCK in included_outputs
                                 where CLOCK.JESD204?.Mode == ClockPairMode.SYSREF
                                 && CLOCK.JESD204?.DCLK == pair.Clock
                                 select CLOCK;
                    break;
                case ClockPairMode.SYSREF:
                    var associated_dclk = pair.DCLK;
                    // For a SYSREF, this selects its siblings on the same DCLK, skipping itself,
                    // together with that DCLK.
                    retVal = from CLOCK in included_outputs
                             where (CLOCK.JESD204?.Mode == ClockPairMode.SYSREF && CLOCK != pair.Clock
                                  && CLOCK.JESD204?.DCLK == associated_dclk)
                                  || CLOCK == associated_dclk
                             select CLOCK;
                    break;
                case ClockPairMode.SYSCLK:
                    retVal = from CLOCK in included_outputs
                                 where CLOCK.One_PPS?.Mode == ClockPairMode.OnePPS
                                 && CLOCK.One_PPS?.SYSCLK == pair.Clock
                                 select CLOCK;
                    break;
                case ClockPairMode.OnePPS:
                    var associated_sysclk = pair.SYSCLK;
                    // This mirrors the SYSREF case for the One_PPS pairing: sibling OnePPS outputs
                    // on the same SYSCLK, plus that SYSCLK.
                    retVal = from CLOCK in included_outputs
                             where (CLOCK.One_PPS?.Mode == ClockPairMode.OnePPS && CLOCK != pair.Clock
                                  && CLOCK.One_PPS?.SYSCLK == associated_sysclk)
                                  || CLOCK == associated_sysclk
                             select CLOCK;
                    break;
                default:
                    throw new NotImplementedException();
            }
            // pair.Clock is appended whether or not it is included in the frequency plan.
            if (include_argument) { retVal = retVal.Append(pair.Clock); }
            return retVal.OrderBy(CLOCK => CLOCK.Index);
        }

        public static string[] JESD204_Dividers(ISingleDeviceDesign design)
        {
            // JESD204 is dereferenced without a null check because DCLKs only yields outputs whose
            // JESD204 mode matched, which requires it to be non-null.
            var DCLKs = ClockPairUtil.DCLKs(design).Select(CLOCK => CLOCK.JESD204.Divider_Name);
            var SYSREFs = ClockPairUtil.SYSREFs(design).Select(CLOCK => CLOCK.JESD204.Divider_Name);
            // Union drops repeated names, so a divider shared by a DCLK and a SYSREF is listed
            // once; the list is then sorted with the default string ordering.
            return DCLKs.Union(SYSREFs).OrderBy(div => div).ToArray();
        }
    }
}
