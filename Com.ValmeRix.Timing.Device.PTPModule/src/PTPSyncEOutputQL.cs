/*
 * Holds two nested enums of SyncE output quality levels and turns any enum member into its
 * command-line argument form.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Com.ValmeRix.Timing.Device.PTPModule.Data
{
    public class PTPSyncEOutputQL
    {
        public enum OPT1
        {
            Auto,
            PRC,
            [Display(Name = "SSU A")]
            SSU_A,
            [Display(Name = "SSU B")]
            SSU_B,
            SEC,
            DNU
        }
        
        public enum OPT2
        {
            Auto,
            PRS,
            STU,
            ST2,
            TNC,
            ST3E,
            ST3,
            SMC,
            DUS
        }

        public PTPSyncEOutputQL() { }

        /// <summary>
        /// Takes the member name, turns underscores into hyphens and lowercases it, so SSU_A
        /// becomes "ssu-a" and ST3E becomes "st3e".
        /// </summary>
        public static string To_Arg(Enum opt)
        {
            return opt.ToString().Replace('_', '-').ToLowerInvariant();
        }

    }
}
