/*
 * Binds the generic DesignProfile to Si5332Design and Si5332DesignProfiles, adding nothing else.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.FrequencyPlan;
using Com.ValmeRix.Timing.Device.Si5332.Data.Multiprofile;
using System;

namespace Com.ValmeRix.Timing.Device.Si5332.Data
{
	[Serializable]
	public class Si5332DesignProfile : DesignProfile<Si5332Design, Si5332DesignProfiles>
	{
	}
}
