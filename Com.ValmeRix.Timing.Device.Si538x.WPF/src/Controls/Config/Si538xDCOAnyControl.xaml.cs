/*
 * Hosts a single DCO configuration control whose type depends on the design's DCO scheme. The
 * first Bind call builds that control and adds it as the grid's child. Every Bind call, including
 * the first, then passes the design on to it, so the same child is reused across rebinds.
 */
using Com.ValmeRix.Timing.Device.Data;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.Si538x.Misc;
using Com.ValmeRix.Timing.Device.Si538x.WPF.Misc;
using Com.ValmeRix.Timing.WPF.Misc;
using System;
using System.Windows.Controls;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config
{
  public class Si538xDCOAnyControl : Grid
  {
    //=============================================================
    // DATA
    //=============================================================
    private ISi538xBindDesign Bound_Control;

    //=============================================================
    // CONSTRUCTORS
    //=============================================================
    public Si538xDCOAnyControl()
    {
      // At design time a sample design is bound so the designer shows a populated control.
      if (this.Is_Design_Time())
        Bind(Si538xDesign.Sample());
    }

    //=============================================================
    // METHODS
    //=============================================================
    public void Bind(Si538xDesign design)
    {
      // The child is built only once, so the first design's scheme fixes the control type; later
      // designs are bound to that same child whatever their scheme.
      if (Bound_Control == null) // Do once only
      {
        this.Clear_Children();

        // Schemes 1 and 2 share the FEC-digit control and scheme 3 uses the XAXB control; any
        // other value throws before the grid's children are touched.
        Bound_Control = design.Meta.DCO_Scheme switch
        {
          Si538xDCOScheme.Scheme_1 or Si538xDCOScheme.Scheme_2_FEC_Digits_Up_Down => new Si538xDCOControl(),
          Si538xDCOScheme.Scheme_3_FINC_FDEC_Pin => new Si538xDCOViaXAXBControl(),
          _ => throw new Exception("Si538xDCOAnyControl: '" + design.Meta.DCO_Scheme.ToString() + "': Unsupported value!"),
        };
        // The cast requires the chosen bind implementation to be a UserControl.
        UserControl control = (UserControl)Bound_Control;
        // NaN width and height mean automatic size, so the child sizes to the grid instead of
        // keeping a fixed size.
        control.Width = double.NaN;
        control.Height = double.NaN;
        Children.Add(control);
      }

      Bound_Control.Bind(design);
    }
  }
}
