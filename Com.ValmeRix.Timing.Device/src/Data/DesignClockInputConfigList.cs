/*
 * A base list of a design's input clock configs, one per input name of the part unless a subclass
 * passes its own names. Validate checks every entry against the part's input frequency range
 * through the base Validate, and Do_Validate turns any messages into one exception. The explicit
 * interface members forward to the typed indexers and enumerator, so callers holding only
 * IDesignClockInputConfigList see the same entries.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Data
{
    [Serializable]
    public abstract class DesignClockInputConfigList<TClock, TDesign> : DesignClockConfigList<TClock, TDesign>,
      IDesignClockInputConfigList where TClock : class, IDesignClockInputConfig
        where TDesign : class, ISingleDeviceDesignWithPlan
    {
        // For XML Serialization
        public DesignClockInputConfigList()
        {
        }

        /// <summary>
        /// This constructor takes the clock names from the part's inputs, so the design and its
        /// Part must already be set.
        /// </summary>
        public DesignClockInputConfigList(TDesign design)
            : base(design, design.Part.Inputs.Names)
        {
        }

        protected DesignClockInputConfigList(TDesign design,
                IEnumerable<string> clock_names)
            : base(design, clock_names)
        {
        }

        public StringList Validate()
        {
            var inp = Design.Part.Freq_In_Ranges;
            // Only the overall minimum and maximum of the part's input ranges are passed on.
            return Validate(inp.Min, inp.Max);
        }

        public void Do_Validate()
        {
            StringList errors = Validate();
            // All messages are joined with newlines into one exception, so a caller sees every
            // failure at once.
            if (errors.Length > 0)
                throw new Exception(errors.Join("\n"));
        }

        IDesignClockInputConfig IDesignClockInputConfigList.this[string clock_name]
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Globalization", "CA1304:SpecifyCultureInfo",
                MessageId = "System.String.ToUpper")]
            get
            {
                // This goes through the typed name indexer, so lookup rules and failure on an
                // unknown name are those of the base list.
                return this[clock_name];
            }
        }

        IDesignClockInputConfig IDesignClockInputConfigList.this[int i]
        {
            get
            {
                return this[i];
            }
        }

        IEnumerator<IDesignClockInputConfig> IEnumerable<IDesignClockInputConfig>.GetEnumerator()
        {
            return GetEnumerator();
        }

        IEnumerable<IDesignClockInputConfig> IDesignClockInputConfigList.Find_Included_In_Freq_Plan()
        {
            return Find_Included_In_Freq_Plan();
        }
    }
}
