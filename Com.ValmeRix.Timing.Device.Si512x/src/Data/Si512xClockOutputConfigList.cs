/*
 * Holds a design's Si512x clock outputs. Checks go straight to the base list, device writes go to
 * each item in turn, and a new item bound to the list's design is built whenever the base asks for
 * a default.
 */
using System;
using System.Text;
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si512x.IO;
using AntiDebugging;

namespace Com.ValmeRix.Timing.Device.Si512x.Data
{
	[Serializable]
	[Design]
	public class Si512xClockOutputConfigList: DesignClockOutputConfigList<Si512xClockOutputConfig, Si512xDesign>
	{
		public Si512xClockOutputConfigList() :
			base()
		{
		}

		public Si512xClockOutputConfigList(Si512xDesign design) :
			base(design)
        {
		}

        public override DesignCheckResult Check(bool ignore_incomplete_data_entry)
        {
            return base.Check(ignore_incomplete_data_entry);
        }

        public void Write(Si512xEasyDUT edut)
        {
            edut.Debug(StringDecoder.GetString(15609));
            // Each output is written in list order after the debug line.
            foreach (Si512xClockOutputConfig output in Items)
                output.Write(edut);
        }
        protected override Si512xClockOutputConfig Default(int index, string clock_name)
		{
			return new Si512xClockOutputConfig(Design, index, clock_name);
		}
	}
}
