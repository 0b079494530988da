/*
 * Configures a WPF panel for the design's crystal inputs. Configure stores the design, calls DZ on
 * the two input controls, then rewrites the caption according to the part ID.
 */
using DevExpress.Xpf.Bars;
using DevExpress.Xpf.Core;
using DevExpress.Xpf.Docking;
using Com.ValmeRix.Timing.Misc;
using Com.ValmeRix.Timing.WPF.Controls;
using Com.ValmeRix.Timing.WPF.Misc;
using System.Windows;
using System.Windows.Controls;
using Com.ValmeRix.Timing.Device.Misc;
using Com.ValmeRix.Timing.Device.WPF.Controls;
using Com.ValmeRix.Timing.Device.Si5332.Data;
using Com.ValmeRix.Timing.WPF.DepProp.Element;

namespace A
{
  /// <summary>
  /// Interaction logic for EOA_XGA.xaml
  /// </summary>
  internal partial class XtalInputPanel : UserControl
  {
    Si5332Design m_design;

    public XtalInputPanel()
    {
      InitializeComponent();
    }

    public void Configure(Si5332Design design)
    {
      // m_design must be set before Actualize_Caption_Info, which reads Part_ID from it.
      this.m_design = design;

      inputXaControl.DZ(design, SIA.ZZ(9767));
      inputXbControl.DZ(design, SIA.ZZ(9772));

      Actualize_Caption_Info();
    }

    private void Actualize_Caption_Info()
    {
      // Replace changes the caption only while the <XB> token is still present, so repeated
      // Configure calls leave it unchanged.
      if (this.m_design.Part_ID == PartID.Si5332A)
      {
        captionInfoRun.Text = captionInfoRun.Text.Replace("<XB>", "<XA>");
      }
      else
      {
        captionInfoRun.Text = captionInfoRun.Text.Replace("<XB>", SIA.ZZ(1529));
      }
    }
  }
}
