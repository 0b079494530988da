/*
 * Hosts a single child control that is chosen from the design's part ID, then forwards each design
 * to it through ISi538xBindDesign. When the required type differs from the current one, the
 * children are cleared and a new instance is created with Activator. Otherwise the existing child
 * is kept and rebound. At design time, the constructor binds a sample design so the designer shows
 * content.
 */
namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls
{
using System;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using Data;
using WPF.Controls.Internal;
using PartID = Com.ValmeRix.Timing.Device.Misc.PartID;

/// <summary>
/// Selects and contains a sub-control which supports the current device part / design.
/// </summary>
public class Si538xClockInputsAnyControl
:Grid
{
    #region Constructor
    public Si538xClockInputsAnyControl()
    {
        if (UIUtils.Is_Design_Time(this))
        {
            Bind(Si538xDesign.Sample());
        }
    }
    #endregion

    #region Bind()
    public void Bind(Si538xDesign design)
    {
        Type new_type = Get_Control_Type(design);
        // _type starts null, so the first Bind always creates a control.
        if (_type != new_type)
        {
            UIUtils.Clear_Children(this);
            _bind_design_control = (Misc.ISi538xBindDesign) Activator.CreateInstance(new_type);
            Control control = (Control) _bind_design_control;
            // NaN width and height let the child size itself within the grid instead of using a
            // fixed size.
            control.Width  = double.NaN;
            control.Height = double.NaN;
            int index = Children.Add(control);
            _type = new_type;
        }

        // Runs on every call, including when the type is unchanged, so the kept control receives
        // the new design.
        _bind_design_control.Bind(design);
    }

    Type Get_Control_Type(Si538xDesign design)
    {
        switch (design.Part.ID)
        {
        case PartID.Si5347B:
        case PartID.Si5347A:
        case PartID.Si5347B_IMR:
        case PartID.Si5347A_IMR:
        case PartID.Si5347C_IMR:
        case PartID.Si5341B:
        case PartID.Si5345B:
        case PartID.Si5341A:
        case PartID.Si5345A:
        case PartID.Si5383A:
        case PartID.Si5384A:
        case PartID.Si5386A:
        case PartID.Si5387A:
            return typeof(Si5347ClockInputsControl);
        case PartID.Si5348A:
        case PartID.Si5348A_IMR:
        case PartID.Si5348B_IMR:
        case PartID.Si5340A_IMR:
        case PartID.Si5346A_IMR:
            return typeof(Si5348ClockInputsControl);
        case PartID.Si5342A:
        case PartID.Si5342B:
            return typeof(Controls.Si5342HClockInputsControl);
        // Any part ID not listed above falls back to the generic control.
        default:
            return typeof(Si538xClockInputsControl);
        }
    }
    #endregion

    #region Data
    Type _type;
    Misc.ISi538xBindDesign _bind_design_control;
    #endregion
}
}
