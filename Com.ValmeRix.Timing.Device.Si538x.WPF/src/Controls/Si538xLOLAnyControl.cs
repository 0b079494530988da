/*
 * Picks one of three LOLAny controls to suit a design, hosts it as its only child, and binds the
 * design to it. A control of the same type is reused instead of being rebuilt.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
	public class Si538xLOLAnyControl : Grid
	{
		private Type Current_Type = null;
		private ISi538xBindDesign Current_Control = null;

		public Si538xLOLAnyControl()
		{
			if ((UIUtils.Is_Design_Time(this)))
				Bind(Si538xDesign.Sample());
		}

		public void Bind(
			Si538xDesign design)
		{
			Type class_type = Determine_Class_Type(design);

			// The child is recreated only when the chosen type changes, so binding another design
			// of the same kind keeps the existing control.
			if (Current_Type != class_type)
			{
				this.Clear_Children();

				Current_Control = (ISi538xBindDesign)Activator.CreateInstance(class_type);

				this.Children.Add((Control)Current_Control);

				Current_Type = class_type;
			}

			Current_Control.Bind(design);
		}

		private Type Determine_Class_Type(
			Si538xDesign design)
		{
			// Order matters: a design with FW1pps gets the 1pps control even when it has several
			// PLLs.
			if (null != design.FW1pps)
				return typeof(Si538xLOLAny1ppsControl);

			if (design.Part.Num_PLLs > 1)
				return typeof(Si538xLOLAnyMultiPLLControl);

			return typeof(Si538xLOLAnySinglePLLControl);
		}
	}
}
