/*
 * Declares the nested types used for tone search in the frequency plan. These include the scoring
 * options, a low-frequency output mode with custom XML names, and a key that pairs a score version
 * with a tone source. The last is a fraction record that carries its cost. The key inherits value
 * equality and hashing from Tuple, so it works as a dictionary key.
 */
using Com.ValmeRix.Timing.Core;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si538x.IO;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Misc;
using System;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

namespace Com.ValmeRix.Timing.Device.Si538x.FrequencyPlan.Core
{
    public abstract partial class Si538xFreqPlan : FreqPlan<Si538xDesign, Si538xEstimatedPowerSet, Si538xEasyDUT>
    {
        public enum MultipleToneScoringScheme
        {
            UseBiggestTone = 0,
            RSSAllTones = 1
        }

        [Serializable]
        public enum LowFreqOutputMode
        {
            Standard,

            /// <summary>
            /// XmlEnum makes XmlSerializer write and read this member under the given name instead
            /// of the member name, so renaming the member keeps serialized data compatible.
            /// </summary>
            [XmlEnum("OneHertzHasOut5")]
            OneHertzHasCascadeOut,

            [XmlEnum("OneHertzNoOut5")]
            OneHertzNoCascadeOut
        };

        #region Tone Search

        /// <summary>
        /// Identifies the version of tone scoring to use.
        /// </summary>
        [Serializable]
        public enum ToneScoreVersion
        {
            // ReSharper disable InconsistentNaming
            Ver1 = 0,
            Ver2,
            // ReSharper restore InconsistentNaming
        }

        public enum ToneSource
        {
            Mi,
            Nx,
        }

        /// <summary>
        /// Two keys built from the same version and source are equal and hash alike, because Tuple
        /// compares its items.
        /// </summary>
        public class ToneFracsKey : Tuple<ToneScoreVersion, ToneSource>
        {
            public ToneFracsKey(ToneScoreVersion ver, ToneSource source)
                : base(ver, source)
            {
            }

            public ToneScoreVersion Version => Item1;
            public ToneSource Source => Item2;
        }

        /// <summary>
        /// MXAXB cost and N cost for the fraction corresponding to N/D.
        /// </summary>
        public class OIDToneFrac
        {
            // ReSharper disable InconsistentNaming
            public readonly double Score_MXAXB;
            public readonly double Score_N;

            public readonly int N;

            public readonly int D;

            public readonly double Frac;

            // The fraction's name in the tone tables (N/D).
            public string OID => N + "/" + D;

            public OIDToneFrac(
                int n,
                int d,
                double score
            )
            {
                // Both costs start from the single score passed in, and being readonly they stay
                // fixed after construction.
                Score_MXAXB = Score_N = score;
                N = n; D = d;
                // The cast avoids integer division, so 1/3 gives 0.333… rather than 0. A d of zero
                // yields infinity or NaN, not an exception.
                Frac = (double)n / d;
            }
            // ReSharper restore InconsistentNaming
        };
        #endregion
    }
}
