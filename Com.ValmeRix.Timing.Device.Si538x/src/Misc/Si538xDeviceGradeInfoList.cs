/*
 * A list of grade entries whose Clone returns the list type itself by casting the base clone, and
 * whose Grouped passes the list to Si538xUtils.Group_Grades to form grade groups.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x;
using System.Collections.Generic;
using A;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.Misc
{
	#region Si538xDeviceGradeInfoList

	public class Si538xDeviceGradeInfoList : PelsaRel<Si538xDeviceGradeInfo>
	{
		public new Si538xDeviceGradeInfoList Clone() { return (Si538xDeviceGradeInfoList)base.Clone(); }

		public IList<Si538xDeviceGradeInfo.Group>Grouped() { return Si538xUtils.Group_Grades(this); }
	}
	#endregion
}
