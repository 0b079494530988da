/*
 * Reads 1PPS-related firmware settings from the design's metadata, chip variant and frequency
 * plan.
 */
using System;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Misc;
using System.Linq;

namespace Com.ValmeRix.Timing.Device.Si538x.Data
{
	public abstract class Si538xFirmware1ppsDesignHelper : Si538xFirmwareDesignHelper
	{
		public bool PPS_Mode
		{
			get
            {
                System.Collections.Generic.IEnumerable<ISi538xRefOrInputConfig> inputs =
                    this.Design.Meta.Assigned_Inputs(3, false);
                // True if any of the inputs returned by Assigned_Inputs(3, false) passes
                // RationalFraction.KA against OA(1).
                return inputs
                    .Any(input => RationalFraction.KA(((IClockFrequency)input).Frequency, RationalFraction.OA(1)));
			}
		}

		public bool Supports_PPS_General_Purpose_DCO
		{
			get
			{
				// Holds only when the design has an Si5383 part.
				return base.Design.Si5383 != null;
			}
		}

		public byte DCO_Scale_N3
		{
			get
			{
				// This is floor(log2(N[3] / 10)), capped at 7; for example, 160 gives 16, then 4.
				return (byte)Math.Min(Math.Floor(Math.Log(RationalFraction.GA(base.Design.Plan.N[3].Value) / 10.0, 2.0)), 7.0);
			}
		}

        public Si538xFirmware1ppsDesignHelper(Si538xDesign design) : base(design)
		{
		}
	}
}
