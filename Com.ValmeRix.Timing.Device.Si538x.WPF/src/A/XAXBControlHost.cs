/*
 * Hosts the XAXB control for a design inside a grid. It creates the child by its type and reuses
 * it while that type stays the same. In the designer it binds a sample design.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Com.ValmeRix.Timing.Device.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal;

namespace A
{
	[System.ComponentModel.DesignTimeVisible(false)]
	internal class XAXBControlHost : Grid
	{
		private Type current_Type;
		private ISi538xBindDesign bound_Control;

		public XAXBControlHost()
		{
			if (UIUtils.Is_Design_Time(this))
				Bind(Si538xDesign.Sample());
		}

		public void Bind(Si538xDesign design)
		{
			// Control_Type returns the same type for every design, so the child is created on the
			// first Bind and only rebound on later calls.
			Type type = Control_Type(design);
			if (this.current_Type != type)
			{
				UIUtils.Clear_Children(this);
				bound_Control = (ISi538xBindDesign)Activator.CreateInstance(type);
				Children.Add((UIElement)bound_Control);
				this.current_Type = type;
			}
			bound_Control.Bind(design);
		}

		private Type Control_Type(Si538xDesign design)
		{
			return typeof(Si538xXAXBOnlyControl);
		}
	}
}
