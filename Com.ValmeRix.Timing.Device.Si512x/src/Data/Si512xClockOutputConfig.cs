/*
 * Si512x clock output settings built on the crosstalk-aware design output base; each output is
 * kept out of the parent list's checks and is never treated as LVCMOS when crosstalk is checked.
 */
using AntiDebugging;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si512x.Data;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using System;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	[Serializable]
	[Design]
	public class Si512xClockOutputConfig : DesignCrosstalkativeClockOutputConfig<Si512xDesign, Si512xClockOutputFormat, FixedPLLID>
	{
		/// <summary>
		/// Chains to the main constructor with no design, index 0 and no name.
		/// </summary>
		public Si512xClockOutputConfig(): 
			this((Si512xDesign)null, 0, null)
		{
		}
		public Si512xClockOutputConfig(Si512xDesign design, int index, string name):
            base(design, index, name)
		{
		}

        public override bool Include_In_Parent_List_Checks => false;

        public void Write(Si512xEasyDUT edut)
        {
        }

        protected override bool Is_LVCMOS_For_Crosstalk_Check()
        {
            return false;
        }
    }
}
