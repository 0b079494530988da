/*
 * Fills a drop-down with the grade strings a device design offers, after a leading none entry, and
 * reports the chosen grade. Init stores the design and picks the grade list. It uses the supported
 * grades when the design's multiprofile mode is Grid_Simple, or when it has a plan without an
 * error. Otherwise it uses the no-plan grade list. A null design leaves only the none entry.
 */
namespace Com.ValmeRix.Timing.Device.WPF.Controls
{
	using Com.ValmeRix.Timing.Device.Data;
	using Com.ValmeRix.Timing.Device.WPF.Service;
	using Com.ValmeRix.Timing.WPF.Controls;
	using System.Collections.Generic;

	public class DeviceGradeComboEdit : EnumComboEditControl<string>
	{
		//////////////////////////////////////////////////////////////////
		// Members
		
		// Referenced records
		ISingleDeviceDesignWithPlan mDesign;

		//////////////////////////////////////////////////////////////////
		// Construction and Destruction

		public DeviceGradeComboEdit()
		{
		}

		//////////////////////////////////////////////////////////////////
		// Public properties

		public string Grade_Letter
		{
			get
			{
				return (Selection.Has_Selection ? Selection.Item : "");
			}
		}

		//////////////////////////////////////////////////////////////////
		// Public Methods

		public void Init (ISingleDeviceDesignWithPlan design)
		{
			mDesign = design;

			// Nothing available
			if (design == null)
			{
				Clear_Items();
				Add_None(null, Resource_Strings.Device_Grade);
				return;
			}

			IEnumerable<string> grade_set;
			
			// Only one possiblity
			if (design.Meta.Multiprofile_Mode == MultiprofileMode.Grid_Simple)
			{
				grade_set = design.Part_Grades_Supported;
			}
			else
				// We have a plan
			if (design.Plan != null && !design.Plan.Has_Error)
			{
				grade_set = design.Part_Grades_Supported;
			}
			else
			{
				// Reached when the mode is not Grid_Simple and the plan is missing or has an
				// error.
				grade_set = design.Part_Grades_No_Plan;
			}

			// Clearing first means repeated Init calls replace the list instead of appending to
			// it.
			Clear_Items();
			Add_None(null, Resource_Strings.Device_Grade);
			foreach (var grade in grade_set)
			{
				Add(grade);
			}
			Finished_Adding();

		}
	}

}
