/*
 * Binds the per-output and divider sub-controls to a design and device API, and applies or cancels
 * pending divider frequency edits. Set_Design must run before the buttons are used, since they act
 * on the bound divider controls.
 */
using System;
using System.Windows;
using System.Windows.Controls;

using Com.ValmeRix.Timing.Device.WPF.EngGUI.Misc;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.Device.Si5332.Misc;


namespace A
{
  partial class Si5332OutputsControl : UserControl
  {
    #region constructors

    public Si5332OutputsControl()
    {
      InitializeComponent();
    }

    #endregion

    #region public functions

    /// <summary>
    /// Each call gives a sub-control its output or divider name, a numeric index and a tab label
    /// key. Output indices skip 2 and 5, while the dividers reuse 0 and 1.
    /// </summary>
    public void Set_Design(Si5332Design design, Si5332API api)
    {
      OUT0_Control.Bind(design, api, "OUTA", 0, "GL_TabItem_OUT0");
      OUT1_Control.Bind(design, api, "OUTB", 1, "GL_TabItem_OUT1");
      OUT2_Control.Bind(design, api, "OUTC", 3, "GL_TabItem_OUT2");
      OUT3_Control.Bind(design, api, "OUTD", 4, "GL_TabItem_OUT3");
      OUT4_Control.Bind(design, api, "OUTE", 6, "GL_TabItem_OUT4");
      OUT5_Control.Bind(design, api, "OUTF", 7, "GL_TabItem_OUT5");
      DIV0_Control.Bind(design, api, "DIV4", 0, "GL_TabItem_DIV0");
      DIV1_Control.Bind(design, api, "DIV5", 1, "GL_TabItem_DIV1");
    }

    #endregion

    #region private functions

    /// <summary>
    /// Only the two divider controls take pending frequencies; output controls are not touched
    /// here.
    /// </summary>
    private void Apply_Button_OnClick(object sender, EventArgs e)
    {
      DIV0_Control.ApplyFrequency();
      DIV1_Control.ApplyFrequency();
    }

    /// <summary>
    /// Discards the pending frequency edits on both dividers.
    /// </summary>
    private void Reset_Button_OnClick(object sender, EventArgs e)
    {
      DIV0_Control.CancelFrequency();
      DIV1_Control.CancelFrequency();
    }

    #endregion
  }
}
