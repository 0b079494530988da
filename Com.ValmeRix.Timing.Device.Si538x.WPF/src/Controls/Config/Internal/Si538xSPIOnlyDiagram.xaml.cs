/*
 * Code-behind for a diagram UserControl. The constructor loads its XAML, and Customize hands the
 * design and this control to a shared helper that updates the diagram's device labels.
 */
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Si538x.Data;
using Com.ValmeRix.Timing.Device.WPF.Misc;

namespace Com.ValmeRix.Timing.Device.Si538x.WPF.Controls.Config.Internal
{
  using Design = Si538xDesign;

  public partial class Si538xSPIOnlyDiagram : UserControl
  {
    //===============================================
    public Si538xSPIOnlyDiagram()
    {
      InitializeComponent();
    }
    //===============================================
    public void Customize(Design design)
    {
      TimingUIUtils.Update_Diagram_Device_Labels(design, this);
    }// Customize
     //===============================================
  }
}
