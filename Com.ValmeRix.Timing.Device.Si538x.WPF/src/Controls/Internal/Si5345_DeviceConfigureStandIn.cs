/*
 * Hosts one design-binding child control inside a Grid and creates it by reflection from the
 * design. The child is rebuilt only when the design's part changes, and it is bound to the design
 * on every call. At design time it loads a new Si5345 design so the designer has something to
 * render.
 */
using System;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Internal
{
    /// <summary>
    /// Stand-in control, instantiates control based on device type, and binds
    /// any DependencyProperties after instantiation.
    /// </summary>
    [DesignTimeVisible(false)]
    class Si5345_DeviceConfigureStandIn : Grid
    {
        /// <summary>
        /// Part ID of the design the current child was built for. Each Internal_Set_Design call
        /// compares against it to decide whether to rebuild.
        /// </summary>
        Com.ValmeRix.Timing.Device.Misc.PartID Current_Part_ID;
        ISi538xBindDesign Control;

        public Si5345_DeviceConfigureStandIn()
        {
            if (UIUtils.Is_Design_Time(this))
                Internal_Set_Design(new Si538xDesign(Com.ValmeRix.Timing.Device.Misc.PartID.Si5345));
        }

        public void Internal_Set_Design (Si538xDesign design)
        {
            var type = Get_Type_For_Design(design);

            // With an unchanged part the existing child is kept and only re-bound below. With a
            // new part the old children are removed first, so the Grid holds one child.
            if (Current_Part_ID != design.Part_ID)
            {
                UIUtils.Clear_Children(this);
                Control = (ISi538xBindDesign) Activator.CreateInstance(type);
                Children.Add((UIElement) Control);
                Current_Part_ID = design.Part_ID;
            }

            Control.Bind(design);
        }

        /// <summary>
        /// Every design maps to the Si5345 configure control, whatever its part.
        /// </summary>
        Type Get_Type_For_Design(Si538xDesign design)
        {
            return typeof (Si5345_DeviceConfigureControl);
        }
    }
}
